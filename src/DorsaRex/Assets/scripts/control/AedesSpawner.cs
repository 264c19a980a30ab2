/*
 * A MonoBehaviour that only holds a public Bounds named Area.
 */
using UnityEngine;

public class AedesSpawner : MonoBehaviour
{
	public Bounds Area;
}

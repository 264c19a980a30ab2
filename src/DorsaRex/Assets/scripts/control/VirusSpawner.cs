/*
 * A MonoBehaviour that carries one public Bounds field named Area.
 */
using UnityEngine;

public class VirusSpawner : MonoBehaviour
{
	public Bounds Area;
}

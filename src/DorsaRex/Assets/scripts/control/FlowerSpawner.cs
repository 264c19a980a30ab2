/*
 * A MonoBehaviour with no behaviour, holding just one public Bounds, Area.
 */
using UnityEngine;

public class FlowerSpawner : MonoBehaviour
{
	public Bounds Area;
}

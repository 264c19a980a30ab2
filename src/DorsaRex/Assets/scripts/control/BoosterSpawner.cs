/*
 * A MonoBehaviour whose only member is a public Bounds field, Area.
 */
using UnityEngine;

public class BoosterSpawner : MonoBehaviour
{
	public Bounds Area;
}

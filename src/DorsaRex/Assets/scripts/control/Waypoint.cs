/*
 * A node of the walk graph, with a neighbor list and an area. TypeId is 0 here; House overrides it
 * to 1 and University to 2. The random choices avoid stepping back to the last waypoint unless it
 * is the only candidate, and return null when there are no candidates.
 */
using UnityEngine;
using System.Collections.Generic;

public class Waypoint : MonoBehaviour
{
	public Waypoint[] Neighbors;
	public Bounds Area;

	public virtual int TypeId
	{
		get { return 0; }
	}

	public Waypoint GetRandomNeighbor(Waypoint last)
	{
		return PickRandom(new List<Waypoint>(Neighbors), last);
	}

	public Waypoint GetRandomNeighborNoHouse(Waypoint last)
	{
		List<Waypoint> candidates = new List<Waypoint>();
		foreach (Waypoint neighbor in Neighbors)
		{
			if (neighbor.TypeId != 1)
			{
				candidates.Add(neighbor);
			}
		}
		return PickRandom(candidates, last);
	}

	public Waypoint GetRandomNeighborPrioritizeHousing(Waypoint last)
	{
		List<Waypoint> houses = new List<Waypoint>();
		foreach (Waypoint neighbor in Neighbors)
		{
			// The housing choice picks among house neighbors without regard to last, and falls
			// back to any neighbor when there is no house.
			if (neighbor.TypeId == 1)
			{
				houses.Add(neighbor);
			}
		}
		if (houses.Count > 0)
		{
			return houses[Random.Range(0, houses.Count)];
		}
		return GetRandomNeighbor(last);
	}

	private Waypoint PickRandom(List<Waypoint> candidates, Waypoint last)
	{
		// For example, a dead end whose one neighbor is last still returns last.
		if (candidates.Count > 1)
		{
			candidates.Remove(last);
		}
		if (candidates.Count == 0)
		{
			return null;
		}
		return candidates[Random.Range(0, candidates.Count)];
	}
}

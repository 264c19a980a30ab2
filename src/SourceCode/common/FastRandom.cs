/*
 * Chooses one item's Value at random, with each item's chance in proportion to its Weight.
 */
using UnityEngine;

public class FastRandom
{
	public class WeightValue
	{
		public int Weight;
		public int Value;

		public WeightValue(int weight, int value)
		{
			Weight = weight;
			Value = value;
		}
	}

	public int Roll(WeightValue[] items)
	{
		int total = 0;
		foreach (WeightValue item in items)
		{
			total += item.Weight;
		}

		int roll = Random.Range(0, total);
		foreach (WeightValue item in items)
		{
			// With weights 1 and 3, the draw runs from 0 to 3: a draw of 0 picks the first item,
			// and a draw of 1 to 3 picks the second.
			if (roll < item.Weight)
			{
				return item.Value;
			}
			roll -= item.Weight;
		}
		return items[items.Length - 1].Value;
	}
}

/*
 * Pairs a string with a weight, and picks a random list entry by passing the weights to
 * Mathr.WeightedChoice.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class WeightedString
{
	[SerializeField]
	public string value;
	[SerializeField]
	public float weight = 1.0f;

	public static WeightedString GetRandom(List<WeightedString> list)
	{
		// Weights are built in list order, so the returned index maps straight back into list.
		List<float> weights = GetListOfWeights(list);
		int choice = Mathr.WeightedChoice(weights);

		return list[choice];
	}

	public static WeightedString GetRandom(List<WeightedString> list, float weightReduction)
	{
		WeightedString item = GetRandom(list);
		// This changes the stored entry itself, e.g. 0.5 turns a weight of 1.0 into 0.5 for later
		// calls on the same list.
		item.weight *= weightReduction;
		return item;
	}

	private static List<float> GetListOfWeights(List<WeightedString> list)
	{
		List<float> weights = new List<float>();

		foreach(WeightedString word in list)
		{
			weights.Add(word.weight);
		}

		return weights;
	}
}

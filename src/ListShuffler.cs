/*
 * Shuffles a list in place with a Fisher–Yates loop, using either a given System.Random or
 * UnityEngine.Random; lists of zero or one item are left as they are.
 */
using UnityEngine;
using System.Collections;

using System;
using System.Collections.Generic;

public static class ListShuffler
{
	
	public static void Shuffle<T>(this IList<T> list, System.Random random)
	{
		int n = list.Count;
		while (n > 1)
		{
			n--;
			// k is drawn from 0..n inclusive, so with Count 3 the first pass swaps index 2 with
			// index 0, 1 or itself.
			int k = random.Next(n + 1);
			T value = list[k];
			list[k] = list[n];
			list[n] = value;
		}
	}
	
	public static void Shuffle<T>(this IList<T> list)
	{
		int n = list.Count;
		while (n > 1)
		{
			n--;
			int k = UnityEngine.Random.Range(0, n + 1);
			T value = list[k];
			list[k] = list[n];
			list[n] = value;
		}
	}
	
}

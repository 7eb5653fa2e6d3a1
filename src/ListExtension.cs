/*
 * Random-choice and last-element helpers for any IList, using Unity's random generator.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine;

public static class ListExtension
{
    public static void Shuffle<T>(this IList<T> list)  
    {  
        int n = list.Count;  
        while (n > 1) {  
            n--;
            // This is a Fisher–Yates shuffle. The integer Range excludes its max, so k falls in
            // 0..n and any remaining element can land at position n.
            int k = UnityEngine.Random.Range(0,n+1);
            T value = list[k];  
            list[k] = list[n];  
            list[n] = value;  
        }  
    }

	public static int GetRandomIndex<T>(this IList<T> list) {
		return UnityEngine.Random.Range(0, list.Count);
	}

	public static int GetLastIndex<T>(this IList<T> list) {
		return list.Count - 1;
	}

	/// <summary>
	/// On an empty list this indexes -1 and throws, while GetLastIndex returns -1 for the same
	/// list.
	/// </summary>
	public static T GetLast<T>(this IList<T> list) {
		return list[list.Count - 1];
	}

	public static T GetRandom<T>(this IList<T> list) {
		return list[UnityEngine.Random.Range(0, list.Count)];
	}
}

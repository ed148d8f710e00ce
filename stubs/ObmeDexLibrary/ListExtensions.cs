// Stand-in for the ObmeDexLibrary helper library: the List<T>.shuffle() extension that
// src/BubblesEventsController.cs calls (in-place Fisher-Yates shuffle).
using System.Collections.Generic;

namespace ObmeDexLibrary
{
	public static class ListExtensions
	{
		public static void shuffle<T>(this List<T> list)
		{
			for (int i = list.Count - 1; i > 0; i--)
			{
				int j = UnityEngine.Random.Range(0, i + 1);
				T tmp = list[i];
				list[i] = list[j];
				list[j] = tmp;
			}
		}
	}
}

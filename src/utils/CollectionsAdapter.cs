/*
 * List helpers that pop the first item or drop every item from an index on.
 */
using System.Collections.Generic;

namespace utils
{
	/// <summary>
	/// Flash-style array operations on lists.
	/// </summary>
	public static class CollectionsAdapter
	{
		public static T shift<T>(this List<T> list)
		{
			// An empty list throws here.
			T first = list[0];
			list.RemoveAt(0);
			return first;
		}

		public static void removeAllFrom<T>(List<T> list, int index)
		{
			list.RemoveRange(index, list.Count - index);
		}
	}
}

/*
 * Places list extension methods in System.Collections.Generic, so they are available wherever that
 * namespace is imported.
 */
namespace System.Collections.Generic {
    public static class ListUtils {
        /// <summary>
        /// Fisher–Yates: going from the last index down, each slot swaps with a random index from 0
        /// to itself.
        /// </summary>
        public static void Shuffle<T> (this IList<T> list) {
            Random rnd = new Random();
            int n = list.Count;
            while (n > 1) {
                n--;
                int k = rnd.Next(n + 1);
                T value = list[k];
                list[k] = list[n];
                list[n] = value;
            }
        }
		
		/// <summary>
		/// Trims from the end or pads with default(T) until Count equals newCount, so [a,b] resized
		/// to 4 becomes [a,b,default,default]. Zero or a negative count clears the list.
		/// </summary>
		public static void Resize<T>(this List<T> list, int newCount)
		{
			if (newCount <= 0){
				list.Clear();
				return;
			}
			
			while (list.Count > newCount)
				list.RemoveAt(list.Count - 1);
		
			while (list.Count < newCount)
				list.Add(default(T));
		}
    }
}

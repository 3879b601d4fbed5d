/*
 * Multiset kept as item-to-count pairs; Count totals every occurrence, Remove drops one occurrence
 * per call, and enumeration repeats each item by its count.
 */
using System.Collections.Generic;

public class MultiHashSet<T> {
	private readonly Dictionary<T, int> counts = new Dictionary<T, int>();

	public int Count { get; private set; }

	public void Add(T item) {
		int n;
		// A missing item leaves n at 0, so its first Add stores 1.
		counts.TryGetValue(item, out n);
		counts[item] = n + 1;
		Count++;
	}

	public bool Remove(T item) {
		int n;
		if (!counts.TryGetValue(item, out n)) return false;
		if (n > 1) counts[item] = n - 1;
		else counts.Remove(item);
		Count--;
		return true;
	}

	public bool Contains(T item) {
		return counts.ContainsKey(item);
	}

	public void Clear() {
		counts.Clear();
		Count = 0;
	}

	public IEnumerator<T> GetEnumerator() {
		foreach (KeyValuePair<T, int> pair in counts) {
			for (int i = 0; i < pair.Value; i++) yield return pair.Key;
		}
	}
}

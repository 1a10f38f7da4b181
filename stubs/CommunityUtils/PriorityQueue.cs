// Stands in for the community PriorityQueue<TPriority, TValue> that PuzzleBoard's path search
// uses (Add, Contains, Remove, Count, Dequeue). Declared in the global namespace so the game binds
// to it, not to .NET's System.Collections.Generic.PriorityQueue<TElement, TPriority>.

using System;
using System.Collections.Generic;

/// <summary>
/// Priority and value pairs, dequeued lowest priority first; pairs of equal priority come out
/// in the order they were added.
/// </summary>
public class PriorityQueue<TPriority, TValue>
{
	private readonly SortedDictionary<TPriority, List<TValue>> m_buckets = new SortedDictionary<TPriority, List<TValue>>();
	private int m_count;

	public int Count
	{
		get
		{
			return m_count;
		}
	}

	public void Add(KeyValuePair<TPriority, TValue> item)
	{
		List<TValue> bucket;
		if(!m_buckets.TryGetValue(item.Key, out bucket))
		{
			bucket = new List<TValue>();
			m_buckets.Add(item.Key, bucket);
		}
		bucket.Add(item.Value);
		m_count++;
	}

	public bool Contains(KeyValuePair<TPriority, TValue> item)
	{
		List<TValue> bucket;
		return m_buckets.TryGetValue(item.Key, out bucket) && bucket.Contains(item.Value);
	}

	public bool Remove(KeyValuePair<TPriority, TValue> item)
	{
		List<TValue> bucket;
		if(!m_buckets.TryGetValue(item.Key, out bucket) || !bucket.Remove(item.Value))
		{
			return false;
		}
		if(bucket.Count == 0)
		{
			m_buckets.Remove(item.Key);
		}
		m_count--;
		return true;
	}

	public KeyValuePair<TPriority, TValue> Dequeue()
	{
		if(m_count == 0)
		{
			throw new InvalidOperationException("The priority queue is empty.");
		}
		KeyValuePair<TPriority, TValue> first = default(KeyValuePair<TPriority, TValue>);
		foreach(KeyValuePair<TPriority, List<TValue>> bucket in m_buckets)
		{
			first = new KeyValuePair<TPriority, TValue>(bucket.Key, bucket.Value[0]);
			break;
		}
		Remove(first);
		return first;
	}
}

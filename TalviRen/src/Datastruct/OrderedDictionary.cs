/*
 * Pairs a Dictionary for lookups with a List that holds each key once in insertion order.
 * Enumeration, Keys and Values walk the list and fetch each value from the dictionary, so the two
 * collections must hold the same keys.
 */
using System.Collections;
using System.Collections.Generic;

namespace TalviRen.Datastruct
{
	/// <summary>
	/// A dictionary that keeps its keys in insertion order (a key set again keeps its place).
	/// </summary>
	public class OrderedDictionary<TKey, TValue> : IEnumerable<KeyValuePair<TKey, TValue>>
	{
		private readonly Dictionary<TKey, TValue> _values = new Dictionary<TKey, TValue>();
		private readonly List<TKey> _keys = new List<TKey>();

		public TValue this[TKey key]
		{
			get => _values[key];
			set
			{
				if (!_values.ContainsKey(key))
				{
					_keys.Add(key);
				}
				_values[key] = value;
			}
		}

		/// <summary>The keys in insertion order.</summary>
		public List<TKey> Keys => _keys;
		public IEnumerable<TValue> Values { get { foreach (var key in _keys) yield return _values[key]; } }
		public int Count => _keys.Count;

		public void Add(TKey key, TValue value)
		{
			// Dictionary.Add throws on a duplicate key before the list is touched, so both
			// collections stay in step.
			_values.Add(key, value);
			_keys.Add(key);
		}

		public bool ContainsKey(TKey key) => _values.ContainsKey(key);
		public bool TryGetValue(TKey key, out TValue value) => _values.TryGetValue(key, out value);

		/// <summary>
		/// The list search makes Remove linear in Count; a missing key returns false without
		/// touching the list.
		/// </summary>
		public bool Remove(TKey key) => _values.Remove(key) && _keys.Remove(key);

		public void Clear()
		{
			_values.Clear();
			_keys.Clear();
		}

		public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
		{
			foreach (var key in _keys)
			{
				yield return new KeyValuePair<TKey, TValue>(key, _values[key]);
			}
		}

		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}
}

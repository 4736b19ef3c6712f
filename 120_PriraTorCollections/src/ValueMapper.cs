/*
 * Keeps a two-way mapping in a pair of dictionaries, one from T1 to T2 and one back, which Add and
 * the indexer setter update together so each value maps to exactly one item. Lookups read
 * whichever direction matches the argument type.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.Collections
{
	// datatype for bi-directional mapping
	public class ValueMapper<T1, T2>
	{
		private readonly Dictionary<T1, T2> _mappingForwards;
		private readonly Dictionary<T2, T1> _mappingBackwards;

		public ValueMapper()
		{
			_mappingForwards = new Dictionary<T1, T2>();
			_mappingBackwards = new Dictionary<T2, T1>();
		}

		public ValueMapper(Dictionary<T1, T2> seed)
		{
			// The seed dictionary itself becomes the forward map, shared with the caller;
			// ToDictionary throws if two keys share a value.
			_mappingForwards = seed ?? throw new ArgumentNullException("seed");
			_mappingBackwards = seed.ToDictionary(kv => kv.Value, kv => kv.Key);
		}

		public ValueMapper<T1, T2> Add(T1 item, T2 map_to)
		{
			// A repeated item makes this Add throw before either map changes.
			_mappingForwards.Add(item, map_to);
			_mappingBackwards.Add(map_to, item);

			return this;
		}

		public T2 this[T1 item]
		{
			get => _mappingForwards[item];
			// With 1↔"a" and 2↔"b", setting this[1] = "b" drops "a" and 2, leaving only 1↔"b".
			set
			{
				// The indexer removes any old pairing of this item or of this value before
				// storing the new one, so both directions stay in step.
				if (_mappingForwards.TryGetValue(item, out var oldValue))
					_mappingBackwards.Remove(oldValue);
				if (_mappingBackwards.TryGetValue(value, out var oldItem))
					_mappingForwards.Remove(oldItem);
				_mappingForwards[item] = value;
				_mappingBackwards[value] = item;
			}
		}

		public T1 this[T2 item] => _mappingBackwards[item];

		/// <summary>
		/// Selection is lazy, so an unmapped item throws KeyNotFoundException only during
		/// enumeration.
		/// </summary>
		public IEnumerable<T2> Lookup(IEnumerable<T1> items) => items.Select(item => _mappingForwards[item]);
		public IEnumerable<T1> Lookup(IEnumerable<T2> items) => items.Select(item => _mappingBackwards[item]);

		public IEnumerable<T2> Lookup(params T1[] items) => items.Select(item => _mappingForwards[item]);
		public IEnumerable<T1> Lookup(params T2[] items) => items.Select(item => _mappingBackwards[item]);

		public bool Contains(T1 item) => _mappingForwards.ContainsKey(item);
		public bool Contains(T2 item) => _mappingBackwards.ContainsKey(item);
	}
}

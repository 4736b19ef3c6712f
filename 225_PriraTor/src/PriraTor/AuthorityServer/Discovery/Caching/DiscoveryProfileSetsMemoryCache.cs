using System;
using System.Collections.Generic;
using System.Linq;
using PriraTor.Configuration.Models;

namespace PriraTor.AuthorityServer.Discovery.Caching
{
	public class DiscoveryProfileSetsMemoryCache
	{
		private readonly TimeSpan _itemExpiryAge;
		private readonly object _syncLock = new object();
		private readonly Dictionary<Guid, DiscoveryProfileSetMemoryCache> _items;

		public DiscoveryProfileSetsMemoryCache(TimeSpan item_expiry_age)
		{
			_itemExpiryAge = item_expiry_age;
			_items = new Dictionary<Guid, DiscoveryProfileSetMemoryCache>();
		}

		/// <summary>
		/// Gets the list of items or creates a new one if the item doesn't exist, updating the expiry based on the current date and settings.
		/// </summary>
		/// <remarks>
		/// Any readers that aren't up to date or replacing the list with potentially new entries, risk having their enumerator throw an exception:
		///	``Collection was modified; enumeration operation may not execute``
		/// </remarks>
		public DiscoveryProfileSetMemoryCache AddOrGetExisting(Guid uid)
		{
			lock (_syncLock)
			{
				// Expired sets are purged on each lookup, so an expired set is replaced by a new
				// empty one.
				RemoveExpired();

				if (_items.TryGetValue(uid, out var set)) return set;

				// Expiry is set once when the set is created and is not renewed by later lookups,
				// e.g. a 5 minute age gives a set living 5 minutes from first access.
				var expiry = DateTimeOffset.Now + _itemExpiryAge;
				set = new DiscoveryProfileSetMemoryCache(uid, expiry);
				_items.Add(uid, set);

				return set;
			}
		}

		/// <summary>
		/// Remove all timed out cache items
		/// </summary>
		private void RemoveExpired()
		{
			// The lock is reentrant in the same thread, so calling this from AddOrGetExisting does
			// not deadlock.
			lock (_syncLock)
			{
				var now = DateTimeOffset.Now;

				// ToArray prevents InvalidOperationException while iterating whilst removing items in the an enumerator

				foreach (var item in _items.ToArray())
				{
					// An expiry equal to now counts as expired.
					if (item.Value.Expiry <= now) _items.Remove(item.Key);
				}
			}
		}
	}
}

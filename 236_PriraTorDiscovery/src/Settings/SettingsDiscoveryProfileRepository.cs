using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PriraTor.Configuration.Comparers;
using PriraTor.Configuration.Models;
using PriraTor.Discovery.Abstractions;
using Microsoft.Extensions.Logging.Abstractions;

namespace PriraTor.Discovery.Settings
{
	/// <summary>
	/// Works on deep clones of the settings list, so edits stay out of the source collection until
	/// SaveChanges writes them back in _profileOrder order.
	/// </summary>
	public class SettingsDiscoveryProfileRepository : IDiscoveryProfileRepository
	{
		readonly IStoreSettingsCommand _storeSettingsCommand;
		readonly IList<DiscoveryProfileConfiguration> _sourceCollection;
		/// <summary>
		/// _profileUidMap holds the profiles and _profileOrder holds their order. Every change has
		/// to keep the two in step, because enumeration and saving index the map by each uid in the
		/// order list.
		/// </summary>
		readonly Dictionary<Guid, DiscoveryProfileConfiguration> _profileUidMap;
		readonly List<Guid> _profileOrder;

		public SettingsDiscoveryProfileRepository(IStoreSettingsCommand store_settings_command, IList<DiscoveryProfileConfiguration> source_collection)
		{
			_storeSettingsCommand = store_settings_command;
			_sourceCollection = source_collection;

			// Clone profiles while generating uids for any profile with missing UID
			var profiles_local = _sourceCollection.Select(CloneProfileEnsuringUid).ToArray();

			// Store the profiles in their configured ordering
			_profileOrder = profiles_local.Select(p => p.Uid).ToList();

			// Making a UID map for fast lookup by UID while also keeping the order in the list
			_profileUidMap = profiles_local.ToDictionary(p => p.Uid, p => p);
		}

		static DiscoveryProfileConfiguration CloneProfileEnsuringUid(DiscoveryProfileConfiguration profile)
		{
			// Clone profiles to isolate changes until they are saved
			var profile_copy = profile.DeepClone();

			if (profile_copy.Uid == Guid.Empty)
			{
				// Generate a UID if one is missing so we can store in UID map
				profile_copy.Uid = Guid.NewGuid();
			}

			return profile_copy;
		}

		public void Add(DiscoveryProfileConfiguration profile)
		{
			// A duplicate Uid throws before the order list is touched. The profile is stored
			// without cloning, so the caller's instance stays live until saved.
			_profileUidMap.Add(profile.Uid, profile);
			_profileOrder.Add(profile.Uid);
		}

		public void Clear()
		{
			_profileUidMap.Clear();
			_profileOrder.Clear();
		}

		public bool ContainsUid(Guid uid)
		{
			return _profileUidMap.ContainsKey(uid);
		}

		public DiscoveryProfileConfiguration ItemByUid(Guid uid)
		{
			// Callers get clones, so changing a returned profile has no effect until Update is
			// called.
			return _profileUidMap.TryGetValue(uid, out var item) ? item.DeepClone() : default;
		}

		public DiscoveryProfileConfiguration ItemByName(string name)
		{
			return _profileOrder.Select(uid => _profileUidMap[uid])
				.FirstOrDefault(profile => string.Equals(profile.Name, name, StringComparison.CurrentCultureIgnoreCase))?.DeepClone();
		}

		public void Delete(Guid uid)
		{
			if (_profileUidMap.TryGetValue(uid, out var profile))
			{
				_profileUidMap.Remove(uid);
				_profileOrder.Remove(uid);
			}
		}

		public Task SaveChangesWithOrdering(IList<Guid> ordered_uids)
		{
			// The given uids replace the order as they are. Any uid that is not in the map makes
			// SaveChanges throw, and a profile whose uid is left out is not saved.
			_profileOrder.Clear();
			_profileOrder.AddRange(ordered_uids.ToList());

			return SaveChanges();
		}

		public void Update(DiscoveryProfileConfiguration profile)
		{
			if (_profileUidMap.ContainsKey(profile.Uid))
			{
				// Only update if profiles are different
				if (!DiscoveryProfileComparer.Default(NullLogger.Instance).AreEqual(_profileUidMap[profile.Uid], profile))
				{
					profile.SetModified();
					_profileUidMap[profile.Uid] = profile.DeepClone();
				}
			}
			else
			{
				throw new KeyNotFoundException($"Could not find discovery profile with uid '{profile.Uid}'");
			}
		}

		public Task SaveChanges()
		{
			// The source list is cleared before it is rebuilt, so a throw partway through leaves
			// it partly filled.
			_sourceCollection.Clear();

			// Preserve the ordering of the repository
			_profileOrder.ForEach(uid =>
			{
				var profile_copy = _profileUidMap[uid].DeepClone();

				_sourceCollection.Add(profile_copy);
			});

			_storeSettingsCommand.Execute();

			return Task.CompletedTask;
		}

		public Task Refresh()
		{
			// Nothing to refresh
			return Task.CompletedTask;
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		public IEnumerator<DiscoveryProfileConfiguration> GetEnumerator()
		{
			return _profileOrder.Select(uid => _profileUidMap[uid].DeepClone()).GetEnumerator();
		}
	}
}

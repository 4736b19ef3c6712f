/*
 * Keeps discovery profiles in step between a local settings repository and a remote server, using
 * one change tracker per profile uid to record pending adds, edits and deletes. Every read goes
 * through GetInternalList, which, when online, blocks on a full fetch if the cache was never
 * filled, or on an incremental fetch once the update interval has passed, and then returns the
 * settings repository. Add, Update and Delete write to the settings repository at once and mark
 * the tracker; SaveChanges later pushes each tracker to the server. Server results flow through
 * MergeProfiles into the trackers, the settings repository and the shared memory cache, which also
 * seeds the trackers at construction.
 */
using PriraTor.AuthorityServer.Client;
using PriraTor.AuthorityServer.Contracts.Discovery;
using PriraTor.AuthorityServer.Discovery.Caching;
using PriraTor.AuthorityServer.Discovery.ChangeTracking;
using PriraTor.Configuration.Comparers;
using PriraTor.Configuration.Models;
using PriraTor.Discovery.Abstractions;
using PriraTor.Discovery.Settings;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace PriraTor.AuthorityServer.Discovery
{
    public class AuthorityServerDiscoveryProfileRepository : IDiscoveryProfileRepository
    {
        private readonly DiscoveryProfileSetMemoryCache _cache;
        private readonly ConnectionManager _connectionManager;
        private readonly TimeSpan _cacheUpdateInterval;
        private readonly ILogger _logger;
        /// <summary>
        /// Change trackers keyed by profile uid; entries leave when an Added profile is deleted
        /// locally or a server delete succeeds.
        /// </summary>
        private readonly Dictionary<Guid, ChangeTracker> _profiles;
        private readonly DiscoveryRequestBuilder _requestBuilder;
        private readonly SettingsDiscoveryProfileRepository _settingsRepository;

        public AuthorityServerDiscoveryProfileRepository(ILogger logger, ConnectionManager connection_manager,
            SettingsDiscoveryProfileRepository settings_repository, DiscoveryProfileSetMemoryCache cache,
            DiscoveryRequestBuilder request_builder, TimeSpan cache_update_interval)
        {
            _logger = logger;
            _cache = cache;
            _connectionManager = connection_manager;
            _profiles = new Dictionary<Guid, ChangeTracker>();
            _requestBuilder = request_builder;

            _settingsRepository = settings_repository;
            _cacheUpdateInterval = cache_update_interval;

            // Restoring here lets reads after a restart use cached data; if the cache was never
            // filled, nothing is restored and the first read triggers a full fetch.
            RestoreCachedItems();
        }

        private void RestoreCachedItems()
        {
            if (_cache.LastUpdated.HasValue)
            {
                // The settings repository is cleared so that the cached profiles replace its
                // contents instead of being added alongside them.
                _settingsRepository.Clear();
                foreach (var cached_profile in _cache.Items.Values)
                {
                    // Initialise document repository with cached items
                    var profile = cached_profile.Profile.DeepClone();
                    // The tracker and the settings repository each receive their own DeepClone
                    // result, while ServerEntity keeps the cached instance as the baseline later
                    // compared against in CommitModifiedDocument.
                    _profiles[cached_profile.Uid] = new ChangeTracker(cached_profile.Uid, profile)
                    {
                        RowVersion = cached_profile.RowVersion,
                        ServerEntity = cached_profile.Profile,
                        State = EntityState.Unmodified
                    };
                    _settingsRepository.Add(profile.DeepClone());
                }
            }
        }

        public int Count
        {
            // Every member that calls GetInternalList, including this count, may block on a server
            // fetch.
            get { return GetInternalList().Count(); }
        }

        public DiscoveryProfileConfiguration ItemByName(string name)
        {
            // First throws InvalidOperationException when no name matches; matching ignores case
            // under the current culture.
            return GetInternalList().First(profile => string.Equals(profile.Name, name, StringComparison.CurrentCultureIgnoreCase));
        }

        public bool ContainsUid(Guid uid)
        {
            return GetInternalList().Any(profile => profile.Uid == uid);
        }

        public DiscoveryProfileConfiguration ItemByUid(Guid uid)
        {
            // Throws InvalidOperationException when the uid is absent, whereas ContainsUid returns
            // false.
            return GetInternalList().First(profile => profile.Uid == uid);
        }

        public IEnumerator<DiscoveryProfileConfiguration> GetEnumerator()
        {
            return GetInternalList().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetInternalList().GetEnumerator();
        }

        ///<summary>
        /// Get an up-to-date list from the configured server if not cached.
        /// If the cache expires (i.e. > interval) it will refresh from the server.
        ///</summary>
        private IEnumerable<DiscoveryProfileConfiguration> GetInternalList()
        {
            // When offline, no fetch is attempted and the settings repository is returned as it
            // stands.
            if (!_connectionManager.Offline)
            {
                // Initial refresh
                if (!_cache.LastUpdated.HasValue || _cache.Items == null)
                {
                    // The async fetch runs on the thread pool and the caller waits synchronously;
                    // blocking directly on it from a thread with a single-threaded synchronisation
                    // context could deadlock. Fetch errors are logged inside, so this returns even
                    // on failure.
                    Task.Run(() => TryFetchProfilesFromServer(true)).GetAwaiter().GetResult();
                }
                else if (HasCacheUpdateIntervalElapsed)
                {
                    // Incremental fetch: only profiles modified since the last successful fetch
                    // are requested.
                    Task.Run(() => TryFetchProfilesFromServer(false)).GetAwaiter().GetResult();
                }
            }
            // Fetched profiles reach the caller only through MergeProfiles writing into this
            // settings repository.
            return _settingsRepository;
        }

        private bool HasCacheUpdateIntervalElapsed
        {
            get
            {
                if (_cache.LastUpdated != null)
                {
                    // Example: LastUpdated 10:00 with a 5 minute interval counts as elapsed only
                    // after 10:05; at exactly 10:05 the strict comparison still returns false.
                    return _cache.LastUpdated.Value.Add(_cacheUpdateInterval) < DateTimeOffset.Now;
                }
                return false;
            }
        }

        private async Task TryFetchProfilesFromServer(bool refresh_all)
        {
            try
            {
                // The time is taken before the request, so a server change made while the request
                // is in flight is newer than LastUpdated and is picked up by the next incremental
                // fetch.
                var current_time = DateTimeOffset.Now;
                DateTimeOffset? modified_after = null;
                if (!refresh_all)
                {
                    modified_after = _cache.LastUpdated;
                }

                _logger.LogInformation($"Fetching profiles from server: ModifiedAfter={modified_after}");
                var result = await _connectionManager.GetDiscoveryProfilesAsync(null, modified_after);
                if (result.Success)
                {
                    if (refresh_all)
                    {
                        // A full refresh empties the cache, the settings repository and all
                        // trackers before merging, so unsaved local changes are discarded.
                        _cache.Items.Clear();
                        _settingsRepository.Clear();
                        _profiles.Clear();
                    }

                    // LastUpdated moves only after a successful response; after a failure the old
                    // value stays, so the next read tries again.
                    _cache.LastUpdated = current_time;
                    MergeProfiles(result.Value, refresh_all);
                }
                else
                {
                    _logger.LogWarning("Fetch discovery profiles from server failed - " + result.ErrorMessage);
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and swallowed, so Refresh and the blocking reads never see
                // a failure.
                _logger.LogError("{ex}", ex);
            }
        }

        public void Add(DiscoveryProfileConfiguration profile)
        {
            // The settings repository is written first, whatever happens to the tracker.
            _settingsRepository.Add(profile);

            ChangeTracker wrapper;
            // Adding a uid that is already tracked, for example one marked Deleted, turns it into
            // a Modified profile instead of a second entry.
            if (_profiles.TryGetValue(profile.Uid, out wrapper))
            {
                wrapper.LocalEntity = profile.DeepClone();
                wrapper.State = EntityState.Modified;
                return;
            }

            _profiles.Add(profile.Uid, wrapper = new ChangeTracker(profile.Uid, profile)
            {
                State = EntityState.Added
            });
        }

        public void Update(DiscoveryProfileConfiguration profile)
        {
            _settingsRepository.Update(profile);

            ChangeTracker wrapper;
            if (_profiles.TryGetValue(profile.Uid, out wrapper))
            {
                // Unmodified becomes Modified; Added stays Added so the save still creates it;
                // Deleted or Detached trackers cannot be updated and throw.
                switch (wrapper.State)
                {
                    case EntityState.Unmodified:
                        wrapper.LocalEntity = profile.DeepClone();
                        wrapper.State = EntityState.Modified;
                        break;
                    case EntityState.Added:
                    case EntityState.Modified:
                        wrapper.LocalEntity = profile.DeepClone();
                        break;
                    default:
                        throw new InvalidOperationException();
                }
            }
            else
            {
                // Thrown only after the settings repository has already been updated.
                throw new KeyNotFoundException($"Could not find discovery profile with uid {profile.Uid}");
            }
        }

        public void Delete(Guid uid)
        {
            _settingsRepository.Delete(uid);

            ChangeTracker wrapper;
            if (_profiles.TryGetValue(uid, out wrapper))
            {
                switch (wrapper.State)
                {
                    // An Added profile never reached the server, so it is dropped entirely rather
                    // than queued for deletion.
                    case EntityState.Added:
                        wrapper.State = EntityState.Detached;
                        _profiles.Remove(uid);
                        _cache.Items.Remove(uid);
                        break;
                    case EntityState.Unmodified:
                    case EntityState.Modified:
                    case EntityState.Deleted:
                        // The server delete is deferred to SaveChanges; a uid with no tracker is
                        // removed from the settings repository only.
                        wrapper.State = EntityState.Deleted;
                        break;
                    default:
                        throw new InvalidOperationException();
                }
            }
        }

        public async Task SaveChangesWithOrdering(IList<Guid> ordered_uids)
        {
            // Order matters: settings are saved with the new order, pending changes are committed,
            // the server reorders, then a full refresh replaces local state with the server's
            // result.
            await _settingsRepository.SaveChangesWithOrdering(ordered_uids);

            // Commit the pending changes first
            await SaveChanges();

            // Then re-order the existing items at the server
            await _connectionManager.ReOrderDiscoveryProfilesAsync(ordered_uids);

            // and refresh from the new order
            await Refresh();
        }

        public async Task SaveChanges()
        {
            if (!_connectionManager.Offline)
            {
                // A snapshot is iterated because a successful delete removes its tracker from
                // _profiles, which would break enumeration of the live dictionary.
                foreach (var change_tracker in _profiles.Values.ToArray())
                {
                    await CommitDocument(change_tracker);
                    // If the connection drops mid-loop the remaining trackers keep their state for
                    // a later save.
                    if (_connectionManager.Offline) break;
                }
            }
            // The settings repository is saved even when offline or when commits failed.
            await _settingsRepository.SaveChanges();
        }

        private async Task CommitDocument(ChangeTracker change_tracker)
        {
            try
            {
                // LocalEntity is used for every state, including deletes.
                var profile = change_tracker.LocalEntity;

                switch (change_tracker.State)
                {
                    // Detached trackers match no case and are skipped.
                    case EntityState.Unmodified:
                        break;
                    case EntityState.Added:
                        await CommitAddedDocument(profile, change_tracker);
                        break;
                    case EntityState.Modified:
                        await CommitModifiedDocument(profile, change_tracker);
                        break;
                    case EntityState.Deleted:
                        await CommitDeleteDocument(profile, change_tracker);
                        break;
                }
            }
            catch (Exception ex)
            {
                // A failing commit is logged and the loop in SaveChanges moves on to the next
                // tracker.
                _logger.LogError("{ex}", ex);
            }
        }

        private async Task CommitAddedDocument(DiscoveryProfileConfiguration profile, ChangeTracker document_tracker)
        {
            _logger.LogInformation($"Posting new discovery profile to server: Name='{profile.Name}' Uid='{profile.Uid}'");

            // New profiles are sent without a row version.
            var request = _requestBuilder.MakeDiscoveryProfileRequest(profile.Uid, profile, null);
            var result = await _connectionManager.CreateDiscoveryProfileAsync(request);
            if (result.Success)
            {
                var result_profile = _requestBuilder.DeserialiseDiscoveryProfileFromResult(result.Value);

                // On success the tracker is rebuilt from the server's response and the cache
                // stores that version; the settings repository is not changed here.
                document_tracker.ServerEntity = result_profile;
                document_tracker.RowVersion = result.Value.RowVersion;
                document_tracker.State = EntityState.Unmodified;
                document_tracker.LocalEntity = result_profile.DeepClone();

                _cache.Items[profile.Uid] = new DiscoveryProfileCacheItem(result_profile.Uid, result_profile, result.Value.RowVersion);
            }
            else
            {
                _logger.LogWarning("Create discovery profile on server failed - " + result.ErrorMessage);
            }
        }

        private async Task CommitModifiedDocument(DiscoveryProfileConfiguration profile, ChangeTracker document_tracker)
        {
            _logger.LogDebug("Checking if discovery profile '" + profile.Name + "' has any changes");

            // The comparison is against the last server copy; when equal, the method returns with
            // the state still Modified, so the profile is checked again on the next save.
            var comparer = DiscoveryProfileComparer.Default(NullLogger.Instance);
            if (comparer.AreEqual(document_tracker.ServerEntity, profile))
            {
                _logger.LogDebug("No changes detected");
                return;
            }

            _logger.LogInformation($"Posting discovery profile changes to server: Name='{profile.Name}' Uid='{profile.Uid}'");

            // The request carries the last row version received from the server for this profile.
            var request = _requestBuilder.MakeDiscoveryProfileRequest(profile.Uid, profile, document_tracker.RowVersion);
            var result = await _connectionManager.UpdateDiscoveryProfileAsync(request);
            if (result.Success)
            {
                var result_profile = _requestBuilder.DeserialiseDiscoveryProfileFromResult(result.Value);

                document_tracker.ServerEntity = result_profile;
                document_tracker.RowVersion = result.Value.RowVersion;
                document_tracker.State = EntityState.Unmodified;
                document_tracker.LocalEntity = result_profile.DeepClone();

                _cache.Items[profile.Uid] = new DiscoveryProfileCacheItem(result_profile.Uid, result_profile, result.Value.RowVersion);
            }
            else
            {
                _logger.LogWarning("Update discovery profile on server failed - " + result.ErrorMessage);
            }
        }

        private async Task CommitDeleteDocument(DiscoveryProfileConfiguration profile, ChangeTracker document_tracker)
        {
            _logger.LogInformation($"Deleting discovery profile on server: Name='{profile.Name}' Uid='{profile.Uid}'");

            var request = _requestBuilder.MakeDiscoveryProfileRequest(profile.Uid, profile, document_tracker.RowVersion);
            var result = await _connectionManager.DeleteDiscoveryProfileAsync(request);
            if (result.Success)
            {
                // On failure the tracker stays Deleted, so the next SaveChanges retries the
                // delete.
                document_tracker.State = EntityState.Detached;
                _profiles.Remove(profile.Uid);
                _cache.Items.Remove(profile.Uid);
            }
            else
            {
                _logger.LogWarning("Delete discovery profile on server failed - " + result.ErrorMessage);
            }
        }

        private void MergeProfiles(IEnumerable<DiscoveryProfile> fetch_results, bool refresh_all)
        {
            try
            {
                // A snapshot of local profiles taken before merging; duplicate uids make
                // ToDictionary throw, which the outer catch logs, skipping the whole merge.
                var settings_dictionary = _settingsRepository.ToDictionary(p => p.Uid, p => p);

                foreach (var document in fetch_results)
                {
                    Guid uid;
                    // Profiles with an unparsable uid or that fail to deserialise are skipped and
                    // never reach the cache.
                    if (!Guid.TryParse(document.Meta.Uid, out uid))
                    {
                        _logger.LogWarning("Discovery profile does not have a valid uid");
                        continue;
                    }
                    DiscoveryProfileConfiguration document_profile;
                    if (!_requestBuilder.TryDeserialiseDiscoveryProfileFromResult(document, out document_profile))
                    {
                        _logger.LogWarning($"Deserialise discovery profile failed '{document.Name}': Uid={uid}");
                        continue;
                    }

                    if (_profiles.ContainsKey(uid))
                    {
                        // If the discovery profile in the repository is already being tracked then just refresh it
                        ChangeTracker document_tracker = _profiles[uid];
                        document_tracker.ServerEntity = document_profile;
                        document_tracker.RowVersion = document.RowVersion;
                        // The server copy wins: the tracker is reset to Unmodified and its local
                        // entity replaced, discarding pending local edits to this profile.
                        document_tracker.State = EntityState.Unmodified;

                        _logger.LogDebug("Writing changes to discovery profile '" + document.Name + "' Uid=" + document.Meta.Uid);
                        document_tracker.LocalEntity = document_profile.DeepClone();
                        if (settings_dictionary.ContainsKey(uid))
                        {
                            // The settings repository is updated only if it held the uid when the
                            // snapshot was taken.
                            _settingsRepository.Update(document_profile.DeepClone());
                        }
                    }
                    else if (settings_dictionary.ContainsKey(uid))
                    {
                        // Merge with existing settings profile and add tracker
                        var settings_document = settings_dictionary[uid];
                        // The tracker starts with the settings instance but LocalEntity is
                        // replaced by a server clone below; the settings profile itself is left
                        // unchanged in this branch.
                        var document_tracker = new ChangeTracker(uid, settings_document);
                        document_tracker.ServerEntity = document_profile;
                        document_tracker.RowVersion = document.RowVersion;
                        document_tracker.State = EntityState.Unmodified;
                        _profiles[uid] = document_tracker;

                        _logger.LogDebug("Writing changes to discovery profile '" + document.Name + "' Uid=" + document.Meta.Uid);
                        document_tracker.LocalEntity = document_profile.DeepClone();
                    }
                    else
                    {
                        // Add the new discovery profile to the repository and track it
                        var cloned_profile = document_profile.DeepClone();
                        // The same cloned instance goes to the settings repository and to the
                        // tracker constructor, while ServerEntity keeps the uncloned server copy.
                        _settingsRepository.Add(cloned_profile);
                        var document_tracker = new ChangeTracker(uid, cloned_profile);
                        document_tracker.ServerEntity = document_profile;
                        document_tracker.RowVersion = document.RowVersion;
                        document_tracker.State = EntityState.Unmodified;
                        _profiles[uid] = document_tracker;
                    }

                    // Every merged profile, whichever branch ran, is recorded in the cache with
                    // the server's version and row version.
                    _cache.Items[uid] = new DiscoveryProfileCacheItem(uid, document_profile, document.RowVersion);
                }

                if (refresh_all)
                {
                    // Refresh all - Find any discovery profiles that have been removed from the server and remove any local
                    // changes too.
                    _profiles.Values.Where(profile => profile.State == EntityState.Detached).ToList()
                        .ForEach((profile) => _profiles.Remove(profile.Uid));

                    var profiles_to_remove = new List<DiscoveryProfileConfiguration>();
                    // This checks the snapshot taken before merging; after the clear in
                    // TryFetchProfilesFromServer that snapshot is empty.
                    foreach (var profile in settings_dictionary.Values)
                    {
                        // The three checks are independent, so one profile can be listed up to
                        // three times, e.g. an untracked profile with an empty uid and no name
                        // gives three Delete calls.
                        if (profile.Uid == Guid.Empty)
                        {
                            _logger.LogWarning($"Removing discovery profile with missing uid");
                            profiles_to_remove.Add(profile);
                        }
                        if (string.IsNullOrEmpty(profile.Name))
                        {
                            _logger.LogWarning($"Removing discovery profile with missing name");
                            profiles_to_remove.Add(profile);
                        }
                        if (!_profiles.ContainsKey(profile.Uid))
                        {
                            // We have a discovery profile in the repository not on the server an it's not a local change, so remove it
                            _logger.LogWarning($"Removing orphaned discovery profile '{profile.Name}' Uid={profile.Uid}");
                            profiles_to_remove.Add(profile);
                        }
                    }
                    // ForEach stops at the first Delete that throws; the remaining deletions are
                    // skipped and the error is logged.
                    try
                    {
                        profiles_to_remove.Reverse();
                        profiles_to_remove.ForEach(profile => _settingsRepository.Delete(profile.Uid));
                    }
                    catch (Exception ex)
                    {
                        _logger.LogError("{ex}", ex);
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        public Task Refresh()
        {
            _logger.LogInformation("Refreshing all discovery profiles");
            // Refresh always does a full fetch; failures are logged, not thrown.
            return TryFetchProfilesFromServer(true);
        }
    }
}

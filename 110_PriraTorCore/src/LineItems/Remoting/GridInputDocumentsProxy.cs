/*
 * Wraps a local IGridInputDocuments store and keeps it in step with a server through the
 * connection manager. Every read goes through GetInternalList. When online, it does a full fetch
 * if the memory cache has never been filled, or fetches only recently modified documents once the
 * last update is over 30 seconds old, and then returns the local store. Add, Update and Delete
 * write to the local store first and then create or adjust a per-Uid change tracker. SaveChanges
 * pushes each tracked document to the server according to its state. Server copies and row
 * versions land in the memory cache, and the constructor rebuilds trackers from that cache.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PriraTor.AuthorityServer.Contracts.LineItems;
using PriraTor.Configuration.Models;
using PriraTor.Core.LineItems.Remoting.Caching;
using PriraTor.Core.Settings.Models.Extensions;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.LineItems.Remoting
{
    public class GridInputDocumentsProxy : IGridInputDocuments
    {
        readonly GridProfileConnectionManager _connectionManager;
        readonly GridProfileRequestBuilder _requestBuilder;
        readonly GridInputDocumentsMemoryCache _cache;
        readonly IGridInputDocuments _fieldInputDocuments;
        /// <summary>
        /// Keyed by Uid, ignoring case. Each tracker pairs the local instance with the last known
        /// server copy, its row version and a state that decides what SaveChanges sends.
        /// </summary>
        readonly Dictionary<string, GridInputDocumentChangeTracker> _documents;
        readonly GridProfilesUtil _gridProfilesUtil;
        readonly ILogger _logger;

        public GridInputDocumentsProxy(GridProfileConnectionManager connection_manager, GridProfileRequestBuilder request_builder, GridInputDocumentsMemoryCache cache, IGridInputDocuments field_input_documents, GridProfilesUtil grid_profiles_util, ILogger logger)
        {
            _connectionManager = connection_manager;
            _requestBuilder = request_builder;
            _cache = cache;
            _fieldInputDocuments = field_input_documents;
            _gridProfilesUtil = grid_profiles_util;
            _logger = logger;

            _documents = new Dictionary<string, GridInputDocumentChangeTracker>(StringComparer.OrdinalIgnoreCase);

            // Must run after _documents is created, because the restore writes into it.
            RestoreCachedItems();
        }

        void RestoreCachedItems()
        {
            // A cache with no LastUpdated has never been filled, so nothing is restored. Restored
            // trackers start Unmodified: the local document is a DeepClone of the cached one,
            // while ServerDocument keeps the cached instance itself.
            if (_cache.LastUpdated.HasValue)
            {
                foreach (var cache_item in _cache.Items.Values)
                {
                    var document = cache_item.Document.DeepClone();
                    _documents[cache_item.Document.Uid] = new GridInputDocumentChangeTracker(cache_item.Document.Uid, document)
                    {
                        RowVersion = cache_item.RowVersion,
                        ServerDocument = cache_item.Document,
                        State = GridProfileDocumentState.Unmodified,
                    };
                }
            }
        }

        /// <summary>
        /// Counting goes through GetInternalList, so it can trigger a server fetch.
        /// </summary>
        public int Count => GetInternalList().Count();

        public void Clear()
        {
            // Clearing is refused here; RefreshAll is the route that empties and reloads the
            // store.
            throw new NotSupportedException();
        }

        public bool ContainsName(string name)
        {
            // Names match using current-culture rules, ignoring case. Uids match ordinally,
            // ignoring case, the same way the tracker dictionary compares them.
            return GetInternalList().Any(document => string.Equals(document.Name, name, StringComparison.CurrentCultureIgnoreCase));
        }

        public bool ContainsUid(string uid)
        {
            return GetInternalList().Any(document => string.Equals(document.Uid, uid, StringComparison.OrdinalIgnoreCase));
        }

        public GridInputDocumentConfiguration ItemByName(string name)
        {
            // First throws InvalidOperationException when no name matches; use ItemOrNullByName to
            // get null instead.
            return GetInternalList().First(document => string.Equals(document.Name, name, StringComparison.CurrentCultureIgnoreCase));
        }

        public GridInputDocumentConfiguration ItemOrNullByName(string name)
        {
            return GetInternalList().FirstOrDefault(document => string.Equals(document.Name, name, StringComparison.CurrentCultureIgnoreCase));
        }

        public GridInputDocumentConfiguration ItemByUid(string uid)
        {
            return GetInternalList().First(document => string.Equals(document.Uid, uid, StringComparison.OrdinalIgnoreCase));
        }

        public IEnumerator<GridInputDocumentConfiguration> GetEnumerator()
        {
            return GetInternalList().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetInternalList().GetEnumerator();
        }

        /// <summary>
        /// Online, a cache never filled forces a full fetch. Otherwise staleness decides: with
        /// LastUpdated 10:00:00, a read at 10:00:45 is 45 seconds old and fetches documents
        /// modified after 10:00:00, while a read at 10:00:20 fetches nothing. Offline, the local
        /// store is returned as is.
        /// </summary>
        IEnumerable<GridInputDocumentConfiguration> GetInternalList()
        {
            if (!_connectionManager.Offline)
            {
                if (!_cache.LastUpdated.HasValue || _cache.Items == null)
                {
                    TryFetchDocumentsFromServer(true);
                }
                else
                {
                    if (_cache.LastUpdated < DateTime.Now.AddSeconds(-30))
                    {
                        TryFetchDocumentsFromServer(false);
                    }
                }
            }

            return _fieldInputDocuments;
        }

        void TryFetchDocumentsFromServer(bool refresh_all)
        {
            try
            {
                // The time is taken before the request, so server changes made while it runs still
                // fall after the stored LastUpdated and show up in the next incremental fetch.
                var now = DateTimeOffset.Now;
                DateTimeOffset? modified_after = null;
                if (!refresh_all)
                {
                    modified_after = _cache.LastUpdated;
                }

                _logger.LogInformation($"Fetching output documents from server: ModifiedAfter={modified_after}");

                var result = _connectionManager.GetInputDocuments(created_after: null, modified_after: modified_after);
                if (result.Success)
                {
                    // Cache and store are emptied only after a successful result, so a failed full
                    // fetch leaves the existing documents in place.
                    if (refresh_all)
                    {
                        _cache.Items.Clear();
                        _fieldInputDocuments.Clear();
                    }

                    // LastUpdated advances only on success; after a failure the next read retries
                    // the same range.
                    _cache.LastUpdated = now;

                    MergeDocuments(result.Value, refresh_all);
                }
                else
                {
                    _logger.LogWarning("Fetch input documents from server failed - " + result.ErrorMessage);
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed so callers still get the local store.
                _logger.LogError("{ex}", ex);
            }
        }

        /// <summary>
        /// Dictionary.Add throws on a Uid already tracked, and by then the document has already
        /// gone into the local store. New trackers start as Added so SaveChanges creates them on
        /// the server.
        /// </summary>
        public void Add(GridInputDocumentConfiguration document)
        {
            _fieldInputDocuments.Add(document);

            var tracker = new GridInputDocumentChangeTracker(document.Uid, document);
            tracker.State = GridProfileDocumentState.Added;
            _documents.Add(document.Uid, tracker);
        }

        /// <summary>
        /// An untracked document is only written to the local store and returned unchanged. An
        /// Added document stays Added so it is still created, not updated. Deleted or Detached
        /// trackers throw, after the local store has already been updated.
        /// </summary>
        public GridInputDocumentConfiguration Update(GridInputDocumentConfiguration document)
        {
            _fieldInputDocuments.Update(document);

            GridInputDocumentChangeTracker document_tracker;
            if (_documents.TryGetValue(document.Uid, out document_tracker))
            {
                switch (document_tracker.State)
                {
                    case GridProfileDocumentState.Unmodified:
                        // The incoming values are copied onto the tracker's own instance, and that
                        // instance is what gets returned and later committed.
                        document.CopyPropertiesTo(document_tracker.LocalDocument);
                        document_tracker.State = GridProfileDocumentState.Modified;
                        break;
                    case GridProfileDocumentState.Modified:
                    case GridProfileDocumentState.Added:
                        document.CopyPropertiesTo(document_tracker.LocalDocument);
                        break;
                    default:
                        throw new InvalidOperationException();
                }

                return document_tracker.LocalDocument;
            }

            return document;
        }

        public void SaveChanges()
        {
            if (!_connectionManager.Offline)
            {
                // The snapshot via ToArray is needed because committing a delete removes entries
                // from _documents while the loop runs. Trackers not reached keep their state for
                // the next save.
                foreach (var document_tracker in _documents.Values.ToArray())
                {
                    CommitDocument(document_tracker.LocalDocument);

                    if (_connectionManager.Offline)
                    {
                        // Stop processing once offline.
                        break;
                    }
                }
            }

            // The local store is saved even when offline or when server commits failed.
            _fieldInputDocuments.SaveChanges();
        }

        void CommitDocument(GridInputDocumentConfiguration document)
        {
            try
            {
                // Unmodified and Detached documents match no case and send nothing. Exceptions are
                // caught per document so the remaining ones are still attempted.
                var document_tracker = _documents[document.Uid];

                switch (document_tracker.State)
                {
                    case GridProfileDocumentState.Added:
                        CommitAddedDocument(document, document_tracker);
                        break;
                    case GridProfileDocumentState.Modified:
                        CommitModifiedDocument(document, document_tracker);
                        break;
                    case GridProfileDocumentState.Deleted:
                        CommitDeleteDocument(document, document_tracker);
                        break;
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        void CommitAddedDocument(GridInputDocumentConfiguration document, GridInputDocumentChangeTracker document_tracker)
        {
            _logger.LogInformation($"Posting new input document to server: Name='{document.Name}' Uid='{document.Uid}'");

            // A create carries no row version; updates and deletes pass the tracker's current one.
            var request = _requestBuilder.MakeInputDocumentRequest(document, null);

            var result = _connectionManager.CreateInputDocument(request);
            if (result.Success)
            {
                // If the server record cannot be deserialised, the tracker stays Added and will be
                // posted again on the next save.
                if (_gridProfilesUtil.TryDeserialiseInputDocumentRecord(result.Value, out var result_path))
                {
                    document_tracker.ServerDocument = result_path;
                    document_tracker.RowVersion = result.Value.RowVersion;
                    document_tracker.State = GridProfileDocumentState.Unmodified;
                    // The server's record is copied back onto the local instance so values set by
                    // the server appear locally.
                    result_path.CopyPropertiesTo(document);
                    _cache.Items[document.Uid] = new GridInputDocumentCacheItem(result_path, result.Value.RowVersion);
                }
            }
            else
            {
                _logger.LogWarning("Create input document on server failed - " + result.ErrorMessage);
            }
        }

        void CommitModifiedDocument(GridInputDocumentConfiguration document, GridInputDocumentChangeTracker document_tracker)
        {
            _logger.LogDebug("Checking if input document '" + document.Name + "' has any changes");
            // When the local document equals the last server copy, no request is made and the
            // tracker stays Modified.
            if (ModelComparers.GridInputDocumentsAreEqual(document_tracker.ServerDocument, document, _logger))
            {
                _logger.LogDebug("No changes detected");
                return;
            }

            _logger.LogInformation($"Posting input document changes to server: Name='{document.Name}' Uid='{document.Uid}'");

            var request = _requestBuilder.MakeInputDocumentRequest(document, document_tracker.RowVersion);

            var result = _connectionManager.UpdateInputDocument(request);
            if (result.Success)
            {
                if (_gridProfilesUtil.TryDeserialiseInputDocumentRecord(result.Value, out var result_path))
                {
                    document_tracker.ServerDocument = result_path;
                    document_tracker.RowVersion = result.Value.RowVersion;
                    document_tracker.State = GridProfileDocumentState.Unmodified;
                    result_path.CopyPropertiesTo(document);
                    _cache.Items[document.Uid] = new GridInputDocumentCacheItem(result_path, result.Value.RowVersion);
                }
            }
            else
            {
                _logger.LogWarning("Update input document on server failed - " + result.ErrorMessage);
            }
        }

        void CommitDeleteDocument(GridInputDocumentConfiguration document, GridInputDocumentChangeTracker document_tracker)
        {
            _logger.LogInformation($"Deleting input document on server: Name='{document.Name}' Uid='{document.Uid}'");

            var request = _requestBuilder.MakeInputDocumentRequest(document, document_tracker.RowVersion);

            var result = _connectionManager.DeleteInputDocument(request);
            if (result.Success)
            {
                // On success the document leaves tracking and the cache. On failure it stays
                // Deleted and is retried on the next save.
                document_tracker.State = GridProfileDocumentState.Detached;
                _documents.Remove(document.Uid);
                _cache.Items.Remove(document.Uid);
            }
            else
            {
                _logger.LogWarning("Delete input document on server failed - " + result.ErrorMessage);
            }
        }

        /// <summary>
        /// The document leaves the local store first. An Added document never reached the server,
        /// so its tracker is simply dropped. Tracked server documents are marked Deleted for
        /// SaveChanges, and untracked ones are only removed locally.
        /// </summary>
        public void Delete(GridInputDocumentConfiguration document)
        {
            _fieldInputDocuments.Delete(document);

            GridInputDocumentChangeTracker document_tracker;
            if (_documents.TryGetValue(document.Uid, out document_tracker))
            {
                switch (document_tracker.State)
                {
                    case GridProfileDocumentState.Added:
                        document_tracker.State = GridProfileDocumentState.Detached;
                        _documents.Remove(document.Uid);
                        _cache.Items.Remove(document.Uid);
                        break;
                    case GridProfileDocumentState.Unmodified:
                    case GridProfileDocumentState.Modified:
                    case GridProfileDocumentState.Deleted:
                        document_tracker.State = GridProfileDocumentState.Deleted;
                        break;
                    default:
                        throw new InvalidOperationException();
                }
            }
        }

        /// <summary>
        /// Each fetched document follows one of three paths. A tracked one overwrites its tracker's
        /// local instance. One found in the local store but untracked gets a tracker that adopts
        /// that instance. Otherwise a clone is added to the store. All three reset the tracker to
        /// Unmodified with the server's row version.
        /// </summary>
        void MergeDocuments(IEnumerable<InputDocument> fetch_results, bool refresh_all)
        {
            try
            {
                // This snapshot is taken before any additions, so the orphan check below sees only
                // documents that were already present.
                var local_cache = _fieldInputDocuments.ToList();
                foreach (var server_document in fetch_results)
                {
                    // Documents without a Uid or that fail to deserialise are skipped, and they do
                    // not reach the cache.
                    if (String.IsNullOrEmpty(server_document.Meta.Uid))
                    {
                        _logger.LogWarning("Input document does not have a valid uid");
                        continue;
                    }
                    if (!_gridProfilesUtil.TryDeserialiseInputDocumentRecord(server_document, out var input_document))
                    {
                        _logger.LogWarning("Deserialise input document failed '" + server_document.Name + "': Uid=" + server_document.Meta.Uid);
                        continue;
                    }

                    if (_documents.ContainsKey(server_document.Meta.Uid))
                    {
                        GridInputDocumentChangeTracker document_tracker = _documents[server_document.Meta.Uid];
                        document_tracker.ServerDocument = input_document;
                        document_tracker.RowVersion = server_document.RowVersion;
                        // Server values win: any unsaved local edits on this document are
                        // overwritten and its pending state is discarded.
                        document_tracker.State = GridProfileDocumentState.Unmodified;

                        _logger.LogDebug("Writing changes to input document '" + server_document.Name + "' Uid=" + server_document.Meta.Uid);
                        input_document.CopyPropertiesTo(document_tracker.LocalDocument);
                        // On a full refresh the store was emptied, so the tracked instance is put
                        // back into it.
                        if (refresh_all)
                        {
                            _fieldInputDocuments.Add(document_tracker.LocalDocument);
                        }
                    }
                    else if (local_cache.ContainsUid(server_document.Meta.Uid))
                    {
                        var local_document = local_cache.ItemByUid(server_document.Meta.Uid);
                        GridInputDocumentChangeTracker document_tracker = new GridInputDocumentChangeTracker(server_document.Meta.Uid, local_document);
                        document_tracker.ServerDocument = input_document;
                        document_tracker.RowVersion = server_document.RowVersion;
                        document_tracker.State = GridProfileDocumentState.Unmodified;
                        _documents[server_document.Meta.Uid] = document_tracker;

                        _logger.LogDebug("Writing changes to input document '" + server_document.Name + "' Uid=" + server_document.Meta.Uid);
                        input_document.CopyPropertiesTo(local_document);
                    }
                    else
                    {
                        // The store gets a clone while the tracker keeps the deserialised copy as
                        // ServerDocument, so later edits can be compared against it.
                        var local_document = input_document.DeepClone();
                        _fieldInputDocuments.Add(local_document);

                        GridInputDocumentChangeTracker document_tracker = new GridInputDocumentChangeTracker(server_document.Meta.Uid, local_document);
                        document_tracker.ServerDocument = input_document;
                        document_tracker.RowVersion = server_document.RowVersion;
                        document_tracker.State = GridProfileDocumentState.Unmodified;
                        _documents[server_document.Meta.Uid] = document_tracker;
                    }

                    _cache.Items[server_document.Meta.Uid] = new GridInputDocumentCacheItem(input_document, server_document.RowVersion);
                }

                if (refresh_all)
                {
                    // Any documents already detached from the server do not need to be refreshed.
                    _documents.Values.Where(document => document.State == GridProfileDocumentState.Detached).ToList().ForEach(document => _documents.Remove(document.Uid));

                    var documents_to_delete = new List<GridInputDocumentConfiguration>();
                    foreach (var document in local_cache)
                    {
                        // Local documents missing a Uid or Name are always removed on a full
                        // refresh, as are those whose Uid has no tracker after the merge.
                        if (string.IsNullOrEmpty(document.Uid) || string.IsNullOrEmpty(document.Name))
                        {
                            documents_to_delete.Add(document);
                            continue;
                        }
                        
                        if (!_documents.ContainsKey(document.Uid))
                        {
                            _logger.LogWarning("Removing orphaned input document '" + document.Name + "' Uid=" + document.Uid);
                            documents_to_delete.Add(document);
                        }
                    }

                    try
                    {
                        // Deletions run in reverse snapshot order. An exception stops the
                        // remaining deletions but is only logged.
                        documents_to_delete.Reverse();
                        documents_to_delete.ForEach(document => _fieldInputDocuments.Delete(document));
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

        /// <summary>
        /// Setting LastUpdated to null means that if this fetch fails, the next read attempts a
        /// full fetch again. Existing trackers in _documents are kept and get re-added to the store
        /// when the server returns them.
        /// </summary>
        public void RefreshAll()
        {
            _logger.LogInformation("Refreshing all input documents");
            
            _fieldInputDocuments.Clear();
            _cache.LastUpdated = null;
            _cache.Items.Clear();

            TryFetchDocumentsFromServer(true);
        }
    }
}

/*
 * Implements the output-document collection over a local IGridOutputDocuments collection while
 * tracking each document's sync state with a server. Reads go through GetInternalList. When
 * online, it runs a full fetch if the cache was never filled, or an incremental one if the cache
 * is over 30 seconds old. MergeDocuments then folds the server records into the local documents,
 * trackers and cache. Add, Update and Delete change the local collection first and mark trackers
 * Added, Modified or Deleted. SaveChanges then pushes each pending tracker with create, update or
 * delete calls before saving locally. The injected cache keeps the last server copy and row
 * version per Uid, which the constructor uses to rebuild trackers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PriraTor.AuthorityServer.Contracts.LineItems;
using PriraTor.Configuration.Models;
using PriraTor.Core.LineItems.Remoting.Caching;
using PriraTor.Core.Settings.Models.Extensions;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.LineItems.Remoting
{
    public class GridOutputDocumentsProxy: IGridOutputDocuments
    {
        private readonly GridProfileConnectionManager _connectionManager;

        private readonly GridProfileRequestBuilder _requestBuilder;

        /// <summary>
        /// Holds the last server copy and row version per Uid, plus the time of the last successful
        /// fetch; a null LastUpdated means nothing has been fetched into it yet.
        /// </summary>
        private readonly GridOutputDocumentsMemoryCache _cache;

        /// <summary>
        /// Local collection that every read returns and every Add, Update and Delete reaches first;
        /// server records are merged into it.
        /// </summary>
        private readonly IGridOutputDocuments _fieldOutputDocuments;

        /// <summary>
        /// One change tracker per document Uid, compared ordinally ignoring case, holding the local
        /// instance, the last server copy, its row version and the pending state.
        /// </summary>
        private readonly Dictionary<string, GridOutputDocumentChangeTracker> _documents;

        private readonly GridProfilesUtil _gridProfilesUtil;

        private readonly ILogger _logger;

        public GridOutputDocumentsProxy
            (GridProfileConnectionManager connection_manager, GridProfileRequestBuilder request_builder, GridOutputDocumentsMemoryCache cache, IGridOutputDocuments field_output_documents, GridProfilesUtil grid_profiles_util, ILogger logger)
        {
            _connectionManager = connection_manager;
            _requestBuilder = request_builder;
            _cache = cache;
            _gridProfilesUtil = grid_profiles_util;
            _logger = logger;

            // Must exist before RestoreCachedItems runs below, since that call fills it.
            _documents = new Dictionary<string, GridOutputDocumentChangeTracker>(StringComparer.OrdinalIgnoreCase);
            _fieldOutputDocuments = field_output_documents;

            RestoreCachedItems();
        }

        /// <summary>
        /// Rebuilds Unmodified trackers from a cache that was filled earlier, so this instance
        /// knows server copies and row versions without fetching. The local document is a deep
        /// clone so later edits do not alter the cached copy, which itself becomes ServerDocument.
        /// </summary>
        private void RestoreCachedItems()
        {
            if (_cache.LastUpdated != null)
            {
                var cached_documents = _cache.Items!.Values;

                foreach (var cached_document in cached_documents)
                {
                    var local_document = cached_document.Document.DeepClone();

                    _documents[cached_document.Document.Uid] = new GridOutputDocumentChangeTracker(cached_document.Document.Uid, local_document)
                    {
                        RowVersion = cached_document.RowVersion,
                        ServerDocument = cached_document.Document,
                        State = GridProfileDocumentState.Unmodified
                    };
                }
            }
        }
        #region Collection<OutputDocument>

        /// <summary>
        /// Like every read member here, this goes through GetInternalList and so may trigger a
        /// server fetch before counting.
        /// </summary>
        public int Count
        {
            get 
            {
                var documents = GetInternalList();

                return documents.Count();
            }
        }

        /// <summary>
        /// Clearing through the proxy is not supported; RefreshAll clears the local collection and
        /// cache and then refetches.
        /// </summary>
        public void Clear()
        {
            throw new NotSupportedException();
        }

        public bool ContainsName(string name)
        {
            var documents = GetInternalList();

            // Names match ignoring case under the current culture, while Uid lookups below match
            // ordinally ignoring case.
            bool contains_name = documents.Any(document => string.Equals(document.Name, name, StringComparison.CurrentCultureIgnoreCase));

            return contains_name;
        }

        public bool ContainsUid(string uid)
        {
            var documents = GetInternalList();

            bool contains_uid = documents.Any(document => string.Equals(document.Uid, uid, StringComparison.OrdinalIgnoreCase));

            return contains_uid;
        }

        public GridOutputDocumentConfiguration ItemByName(string name)
        {
            var documents = GetInternalList();

            // First throws InvalidOperationException when no name matches; ItemOrNullByName
            // returns null instead.
            var document = documents.First(document => string.Equals(document.Name, name, StringComparison.CurrentCultureIgnoreCase));
 
            return document;
        }

        public GridOutputDocumentConfiguration ItemOrNullByName(string name)
        {
            var documents = GetInternalList();

            var document = documents.FirstOrDefault(document => string.Equals(document.Name, name, StringComparison.CurrentCultureIgnoreCase));

            return document;
        }

        public GridOutputDocumentConfiguration ItemByUid(string uid)
        {
            var documents = GetInternalList();

            var document = documents.First(document => string.Equals(document.Uid, uid, StringComparison.OrdinalIgnoreCase));

            return document;
        }

        #endregion

        #region IEnumerable<OutputDocument>

        public IEnumerator<GridOutputDocumentConfiguration> GetEnumerator()
        {
            var documents = GetInternalList();

            return documents.GetEnumerator();
        }
        #endregion

        #region IEnumerable

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            var documents = GetInternalList();

            return documents.GetEnumerator();
        }

        #endregion

        /// <summary>
        /// Only when online: a cache never filled (LastUpdated or Items null) triggers a full
        /// fetch, and one older than 30 seconds triggers an incremental fetch. For example, with
        /// LastUpdated at 10:00:00 and now at 10:00:45, the threshold is 10:00:15, so changes after
        /// 10:00:00 are requested; at 10:00:20 nothing is fetched. When offline or after a failed
        /// fetch, the local collection is returned as it stands.
        /// </summary>
        private IEnumerable<GridOutputDocumentConfiguration> GetInternalList()
        {
            if (!_connectionManager.Offline)
            {
                if ((_cache.LastUpdated == null) || (_cache.Items == null))
                {
                    TryFetchDocumentsFromServer(true);
                }
                else if  (_cache.LastUpdated < DateTime.Now.AddSeconds(-30))
                {
                    TryFetchDocumentsFromServer(false);
                }
            }

            return _fieldOutputDocuments;
        }

        /// <summary>
        /// Exceptions and unsuccessful results are only logged, so readers never see a fetch
        /// failure; the local collection and cache are cleared only after a successful full fetch.
        /// </summary>
        private void TryFetchDocumentsFromServer(bool refresh_all)
        {
            try
            {
                // Taken before the request, so the next incremental fetch also covers changes made
                // while this request was running.
                var fetch_time = DateTimeOffset.Now;

                DateTimeOffset? modified_after = null;

                if (!refresh_all)
                {
                    modified_after = _cache.LastUpdated;
                }

                _logger.LogInformation($"Fetching output documents from server: ModifiedAfter={modified_after}");

                var get_documents_result = _connectionManager.GetOutputDocuments(null, modified_after);

                if (get_documents_result.Success)
                {
                    if (refresh_all)
                    {
                        _cache.Items!.Clear();
                        _fieldOutputDocuments.Clear();
                    }

                    // Recorded only on success; a failed fetch leaves the old time, so the next
                    // read retries.
                    _cache.LastUpdated = fetch_time;

                    MergeDocuments(get_documents_result.Value!, refresh_all);
                }
                else
                {
                    _logger.LogWarning("Fetch output document from server failed - " + get_documents_result.ErrorMessage);
                }
            }
            catch (Exception e)
            {
                _logger.LogError("{ex}", e);
            }
        }

        /// <summary>
        /// The local add happens first, and the tracker is marked Added so SaveChanges will post
        /// it. Dictionary.Add throws ArgumentException if a tracker with the same Uid, ignoring
        /// case, already exists.
        /// </summary>
        public void Add(GridOutputDocumentConfiguration document)
        {
            _fieldOutputDocuments.Add(document);

            var tracker_item = new GridOutputDocumentChangeTracker(document.Uid, document)
            {
                State = GridProfileDocumentState.Added
            };

            _documents.Add(document.Uid, tracker_item);
        }

        /// <summary>
        /// Copies the argument's properties into the tracked LocalDocument and returns that
        /// instance, or returns the argument itself when untracked. Unmodified becomes Modified,
        /// Modified and Deleted keep their state, and Added or any other state throws
        /// InvalidOperationException.
        /// </summary>
        public GridOutputDocumentConfiguration Update(GridOutputDocumentConfiguration document)
        {
            _fieldOutputDocuments.Update(document);

            if (_documents.TryGetValue(document.Uid, out var tracker_item))
            {
                switch (tracker_item.State)
                {
                    case GridProfileDocumentState.Unmodified:
                        {
                            document.CopyPropertiesTo(tracker_item.LocalDocument);

                            tracker_item.State = GridProfileDocumentState.Modified;

                            break;
                        }
                    case GridProfileDocumentState.Modified:
                    case GridProfileDocumentState.Deleted:
                        {
                            document.CopyPropertiesTo(tracker_item.LocalDocument);

                            break;
                        }
                    default:
                        throw new InvalidOperationException();
                }

                return tracker_item.LocalDocument;
            }     

            return document;
        }

        /// <summary>
        /// Pushes pending trackers only while online, then saves the local collection whether or
        /// not anything reached the server.
        /// </summary>
        public void SaveChanges()
        {
            if (!_connectionManager.Offline)
            {
                // ToArray snapshots the trackers because a successful delete removes its tracker
                // from _documents, which would break a live enumeration.
                foreach (var tracker_item in _documents.Values.ToArray())
                {
                    CommitDocument(tracker_item.LocalDocument);

                    // Stops early if a commit left the connection offline; the remaining trackers
                    // keep their states for the next call.
                    if (_connectionManager.Offline)
                    {
                        break;
                    }
                }
            }

            _fieldOutputDocuments.SaveChanges();
        }

        /// <summary>
        /// Looks the tracker up again by Uid and dispatches on its state. Unmodified and Detached
        /// trackers get no call, and any exception is logged so the remaining documents are still
        /// attempted.
        /// </summary>
        private void CommitDocument(GridOutputDocumentConfiguration document)
        {
            try
            {
                var tracker_item = _documents[document.Uid];

                switch (tracker_item.State)
                {
                    case GridProfileDocumentState.Added:
                        CommitAddedDocument(document, tracker_item);
                        break;
                    case GridProfileDocumentState.Modified:
                        CommitModifiedDocument(document, tracker_item);
                        break;
                    case GridProfileDocumentState.Deleted:
                        CommitDeletedDocument(document, tracker_item);
                        break;
                }
            }
            catch (Exception e)
            {
                _logger.LogError("{ex}", e);
            }
        }

        private void CommitAddedDocument(GridOutputDocumentConfiguration document, GridOutputDocumentChangeTracker document_tracker)
        {
            _logger.LogInformation($"Posting new output document to server: Name='{document.Name}' Uid='{document.Uid}'");

            // No row version is sent for a new document.
            var create_request = _requestBuilder.MakeOutputDocumentRequest(document, null);

            var create_document_result = _connectionManager.CreateOutputDocument(create_request);

            if (create_document_result.Success)
            {
                // If deserialising the reply fails, the tracker stays Added and is posted again on
                // the next SaveChanges.
                if (_gridProfilesUtil.TryDeserialiseOutputDocumentRecord(create_document_result.Value!, out var server_document))
                {
                    document_tracker.ServerDocument = server_document;
                    document_tracker.RowVersion = create_document_result.Value!.RowVersion;
                    document_tracker.State = GridProfileDocumentState.Unmodified;

                    // Copies server-assigned values back into the local instance the collection
                    // holds, so callers see them without refetching.
                    server_document.CopyPropertiesTo(document);

                    _cache.Items![document.Uid] = new GridOutputDocumentCacheItem(server_document, create_document_result.Value.RowVersion);
                }
            }
            else
            {
                _logger.LogWarning("Create output document on server failed - " + create_document_result.ErrorMessage);
            }
        }

        private void CommitModifiedDocument(GridOutputDocumentConfiguration document, GridOutputDocumentChangeTracker document_tracker)
        {
            _logger.LogDebug("Checking if output document '" + document.Name + "' has any changes");

            // Skipped when the local document still equals the last server copy; the tracker then
            // stays Modified.
            if (ModelComparers.GridOutputDocumentsAreEqual(document_tracker.ServerDocument, document, _logger))
            {
                _logger.LogDebug("No changes detected");

                return;
            }

            _logger.LogInformation($"Posting output document changes to server: Name='{document.Name}' Uid='{document.Uid}'");

            // Sends the row version last received from the server for this document.
            var update_request = _requestBuilder.MakeOutputDocumentRequest(document, document_tracker.RowVersion);

            var update_document_result = _connectionManager.UpdateOutputDocument(update_request);

            if (update_document_result.Success)
            {
                if (_gridProfilesUtil.TryDeserialiseOutputDocumentRecord(update_document_result.Value!, out var server_document))
                {
                    document_tracker.ServerDocument = server_document;
                    document_tracker.RowVersion = update_document_result.Value!.RowVersion;
                    document_tracker.State = GridProfileDocumentState.Unmodified;

                    server_document.CopyPropertiesTo(document);

                    _cache.Items![document.Uid] = new GridOutputDocumentCacheItem(server_document, update_document_result.Value.RowVersion);
                }
            }
            else
            {
                _logger.LogWarning("Update output document on server failed - " + update_document_result.ErrorMessage);
            }
        }

        /// <summary>
        /// On failure the tracker stays Deleted, and the delete is attempted again on the next
        /// SaveChanges.
        /// </summary>
        private void CommitDeletedDocument(GridOutputDocumentConfiguration document, GridOutputDocumentChangeTracker document_tracker)
        {
            _logger.LogInformation($"Deleting output document on server: Name='{document.Name}' Uid='{document.Uid}'");

            var delete_request = _requestBuilder.MakeOutputDocumentRequest(document, document_tracker.RowVersion);

            var delete_document_result = _connectionManager.DeleteOutputDocument(delete_request);

            if (delete_document_result.Success)
            {
                // Marks the tracker Detached before it is dropped from both _documents and the
                // cache.
                document_tracker.State = GridProfileDocumentState.Detached;

                _documents.Remove(document.Uid);
                _cache.Items!.Remove(document.Uid);
            }
            else
            {
                _logger.LogWarning("Delete output document on server failed - " + delete_document_result.ErrorMessage);
            }
        }

        /// <summary>
        /// An Added document never reached the server, so its tracker and any cache entry are
        /// simply dropped. Tracked server documents are marked Deleted for SaveChanges. Untracked
        /// documents are only removed locally, and a tracker in any other state throws.
        /// </summary>
        public void Delete(GridOutputDocumentConfiguration document)
        {
            _fieldOutputDocuments.Delete(document);

            if (_documents.TryGetValue(document.Uid, out var tracker_item))
            {
                switch (tracker_item.State)
                {
                    case GridProfileDocumentState.Added:
                        {
                            tracker_item.State = GridProfileDocumentState.Detached;

                            _documents.Remove(document.Uid);
                            _cache.Items!.Remove(document.Uid);

                            break;
                        }
                    case GridProfileDocumentState.Unmodified:
                    case GridProfileDocumentState.Modified:
                    case GridProfileDocumentState.Deleted:
                        {
                            tracker_item.State = GridProfileDocumentState.Deleted;

                            break;
                        }
                    default:
                        throw new InvalidOperationException();
                }
            }
        }
 
        /// <summary>
        /// For a tracked Uid, the tracker takes the server state and becomes Unmodified,
        /// overwriting any pending local change in LocalDocument. An untracked Uid already in the
        /// local collection adopts that instance. Otherwise a deep clone is added locally.
        /// </summary>
        private void MergeDocuments(IEnumerable<OutputDocument> fetch_results, bool refresh_all)
        {
            try
            {
                // Snapshot taken before this merge adds anything; it is used both for adoption
                // lookups and for the orphan check below.
                var field_output_documents = _fieldOutputDocuments.ToList();

                foreach (var server_document in fetch_results)
                {
                    // Records without a Uid, or that fail to deserialise, are skipped and never
                    // enter the cache.
                    if (string.IsNullOrEmpty(server_document.Meta.Uid))
                    {
                        _logger.LogWarning("Output document does not have a valid uid");

                        continue;
                    }

                    if (!_gridProfilesUtil.TryDeserialiseOutputDocumentRecord(server_document, out var server_document_config))
                    {
                        _logger.LogWarning("Deserialise output document failed '" + server_document.Name + "': Uid=" + server_document.Meta.Uid);

                        continue;
                    }

                    if (_documents.ContainsKey(server_document.Meta.Uid))
                    {
                        var tracker_item = _documents[server_document.Meta.Uid];

                        tracker_item.ServerDocument = server_document_config;
                        tracker_item.RowVersion = server_document.RowVersion;
                        tracker_item.State = GridProfileDocumentState.Unmodified;

                        _logger.LogDebug("Writing changes to output document '" + server_document.Name + "' Uid=" + server_document.Meta.Uid);
                        server_document_config.CopyPropertiesTo(tracker_item.LocalDocument);                   
                        // A full refresh called Clear on the local collection beforehand, so the
                        // tracked instance is added back to it.
                        if (refresh_all)
                        {
                            _fieldOutputDocuments.Add(tracker_item.LocalDocument);
                        }
                    }
                    else if (field_output_documents.ContainsUid(server_document.Meta.Uid))
                    {
                        var local_document = field_output_documents.ItemByUid(server_document.Meta.Uid);

                        var tracker_item = new GridOutputDocumentChangeTracker(server_document.Meta.Uid, local_document)
                        {
                            ServerDocument = server_document_config,
                            RowVersion = server_document.RowVersion,
                            State = GridProfileDocumentState.Unmodified
                        };

                        _documents[server_document.Meta.Uid] = tracker_item;

                        _logger.LogDebug("Writing changes to output document '" + server_document.Name + "' Uid=" + server_document.Meta.Uid);
                        server_document_config.CopyPropertiesTo(local_document);
                    }
                    else
                    {
                        // The deep clone keeps the local instance separate from ServerDocument, so
                        // later local edits can be compared against the server copy.
                        var local_document = server_document_config.DeepClone();

                        _fieldOutputDocuments.Add(local_document);

                        var tracker_item = new GridOutputDocumentChangeTracker(server_document.Meta.Uid, local_document)
                        {
                            ServerDocument = server_document_config,
                            RowVersion = server_document.RowVersion,
                            State = GridProfileDocumentState.Unmodified
                        };

                        _documents[server_document.Meta.Uid] = tracker_item;
                    }

                    // The cache holds the same server instance as the tracker's ServerDocument.
                    _cache.Items![server_document.Meta.Uid] = new GridOutputDocumentCacheItem(server_document_config, server_document.RowVersion);
                }

                // Full refresh only: Detached trackers are dropped first. Then local documents
                // from the snapshot with an empty Uid or Name, or with no tracker left, are
                // deleted from the local collection.
                if (refresh_all)
                {
                    // ToList materialises the matches before removing them, since the dictionary
                    // cannot change during its own enumeration.
                    _documents.Values
                        .Where(document=> document.State == GridProfileDocumentState.Detached)
                        .ToList()
                        .ForEach(document=> _documents.Remove(document.Uid));

                    var orphaned_documents = new List<GridOutputDocumentConfiguration>();

                    foreach (var local_document in field_output_documents)
                    {
                        if (string.IsNullOrEmpty(local_document.Uid) || string.IsNullOrEmpty(local_document.Name))
                        {
                            orphaned_documents.Add(local_document);

                            continue;
                        }

                        if (!_documents.ContainsKey(local_document.Uid))
                        {
                            _logger.LogWarning("Removing orphaned output document '" + local_document.Name + "' Uid=" + local_document.Uid);

                            orphaned_documents.Add(local_document);
                        }
                    }

                    try
                    {
                        // Deletes run in reverse snapshot order; an exception stops the remaining
                        // deletes and is logged here.
                        orphaned_documents.Reverse();
                        orphaned_documents.ForEach(document => _fieldOutputDocuments.Delete(document));
                    }
                    catch (Exception e)
                    {
                        _logger.LogError("{ex}", e);
                    }
                }
            }
            catch (Exception e)
            {
                _logger.LogError("{ex}", e);
            }
        }

        /// <summary>
        /// Forces a full reload: clearing LastUpdated and the cache makes later reads treat the
        /// cache as never filled. Unlike reads, this fetch is not gated on Offline. Existing
        /// trackers are kept and get refreshed by the merge.
        /// </summary>
        public void RefreshAll()
        {
            _logger.LogInformation("Refreshing all output documents");

            _fieldOutputDocuments.Clear();
            _cache.LastUpdated = null;
            _cache.Items!.Clear();

            TryFetchDocumentsFromServer(true);
        }
    }
}

/*
 * Runs a bulk import of documents from an Objective ECM search, passing each hit to a handler
 * supplied by the caller. ImportDocumentsAsync first builds search options through
 * BuildSearchOptionsAsync. That step applies before-search modifiers to the search variables and
 * substitutes their placeholders into the text and metadata queries. It then walks the paged
 * results from SearchDocumentsAsync. Documents that fail are added to the shared problem-id set.
 * The import stops on cancellation, on reaching the completed-document limit, on too many
 * consecutive failures, or when the problem set is full. After-search modifiers run only when
 * every reported hit was handled.
 */
using PriraTor.Connectors.Sdk.Client;
using PriraTor.ObjectiveEcmApi;
using PriraTor.ObjectiveEcmApi.Models;
using PriraTor.ObjectiveEcmApi.Models.Responses;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Import
{
    internal class BulkDocumentImporter
    {
        /// <summary>
        /// Hits are requested from the server in pages of this size, and the per-run limits below
        /// are applied on top of that paging.
        /// </summary>
        private const int SEARCH_RESULT_PAGE_SIZE = 50;
        private readonly IContext _context;
        private readonly EcmHttpClient _client;

        public BulkDocumentImporter(IContext context, EcmHttpClient client)
        {
            _context = context;
            _client = client;
        }

        /// <summary>
        /// Counts only documents the handler completed; skipped and failed documents do not count
        /// towards it.
        /// </summary>
        public int ImportDocumentLimit { get; set; } = 50;

        /// <summary>
        /// Passed to the search as its maximum result count, and also reused as the cap on cached
        /// problem document ids.
        /// </summary>
        public int SearchResultLimit { get; set; } = 1000;

        /// <summary>
        /// A value of zero or less disables the consecutive-failure abort in ImportDocumentsAsync.
        /// </summary>
        public int ConsecutiveErrorLimit { get; set; } = 3;

        /// <summary>
        /// Tied to SearchResultLimit, so with the default of 1000 an import aborts once 1000
        /// problem ids are cached.
        /// </summary>
        public int ProblemDocumentLimit => SearchResultLimit;

        public async Task<SearchOptions> BuildSearchOptionsAsync(string text_query,
                                    string metadata_query,
                                    IEnumerable<SearchVariable> search_variables)
        {
            _context.Logger.LogDebug($"Applying before search modifiers to search variables");
            // Modifiers run before the replacer is built and used, so the placeholders replaced
            // below see the modified values.
            search_variables.ToList().ForEach(i => i.ApplyModifier(_context, ModifierTypes.BeforeSearch));

            var placeholder_replacer = new PlaceholderReplacer(_context, search_variables);

            // Results are limited to the root document type, and each hit has its
            // LatestOpenableVersion field expanded.
            var root_document_type = await TypeDefinitions.GetRootDocumentTypeDefinition(_client).ConfigureAwait(false);
            var search_options = new SearchOptionsBuilder(_context.Logger, _client)
                .SetObjectTypes([root_document_type])
                .SetExpandFields(["LatestOpenableVersion"])
                .SetMaxResults(SearchResultLimit);

            // A null or empty query is simply not set on the options.
            if (!string.IsNullOrEmpty(text_query))
            {
                text_query = placeholder_replacer.Replace(text_query);
                search_options.SetContentQuery(text_query);
            }

            if (!string.IsNullOrEmpty(metadata_query))
            {
                metadata_query = placeholder_replacer.Replace(metadata_query);
                search_options.SetMetadataQuery(metadata_query);
            }

            return await search_options.BuildAsync().ConfigureAwait(false);
        }

        public async IAsyncEnumerable<SearchDocumentsResult> SearchDocumentsAsync(SearchOptions search_options)
        {
            // Absolute offset of the current page's first hit within the whole result set, carried
            // from page to page.
            long start_index = 0;

            await foreach (var page_result in _client.AdvancedSearch.PostPaginatedAsync(search_options, SEARCH_RESULT_PAGE_SIZE).ConfigureAwait(false))
            {
                var search_result = page_result.Content;
                // A page with no Hits yields an empty array, so the caller still receives that
                // page's HasMoreItems and TotalCount.
                var documents = search_result.Hits?.Select(hit => (ResponseEDocument)hit.Result).ToArray() ?? [];
                var item_range = PageRange.FromCount(start_index, documents.Length);

                yield return new SearchDocumentsResult
                {
                    Items = documents,
                    ItemRange = item_range,
                    HasMoreItems = page_result.HasMoreItems,
                    TotalCount = search_result.HitCount,
                };

                // The next page starts one past this page's EndIndex; for example, if this page
                // ended at 49, the next starts at 50.
                start_index = item_range.EndIndex + 1;
            }
        }

        public async Task<ActionResult> ImportDocumentsAsync(string text_query,
                                                string metadata_query,
                                                IProblemDocumentIds problem_document_ids,
                                                IEnumerable<SearchVariable> search_variables,
                                                IDocumentImportHandler document_handler)
        {
            using (var progress_item = _context.ProgressItems.CreateItem("Importing from Objective", "Search for documents", 100))
            {
                int total_completed_documents = 0, total_skipped_documents = 0, total_failed_documents = 0;

                var search_options = await BuildSearchOptionsAsync(text_query: text_query,
                                                                    metadata_query: metadata_query,
                                                                    search_variables: search_variables).ConfigureAwait(false);

                int consecutive_error_count = 0;
                long total_count = 0;

                await foreach (var search_documents_result in this.SearchDocumentsAsync(search_options).ConfigureAwait(false))
                {
                    total_count = search_documents_result.TotalCount;
                    // The progress maximum is the number of documents this run can complete, plus
                    // one. For example, ImportDocumentLimit 50 with 120 hits gives 51, while 10
                    // hits gives 11.
                    var total = Convert.ToInt32(Math.Min(ImportDocumentLimit, total_count) + 1);
                    progress_item.StatusMax = total;

                    // Checked once per page, before its items are handled, so failures within a
                    // page can push the set past the limit; the abort then happens at the next
                    // page.
                    if (problem_document_ids.Count >= ProblemDocumentLimit)
                    {
                        _context.Logger.LogWarning("Too many problem document ids cached, aborting import");
                        progress_item.Complete("Too many problem document ids cached");
                        return ActionResult.Error;
                    }

                    if (search_documents_result.Items?.Any() is true)
                    {
                        // A queue lets the loop below stop part way through a page once the
                        // completion limit is reached, abandoning the rest of that page.
                        var search_result_queue = new Queue<ResponseEDocument>(search_documents_result.Items);
                        // ItemRange is zero-based because start_index begins at 0, so adding one
                        // gives one-based numbers for the log; a range of 50 to 99 logs as 51-100.
                        var search_result_number = search_documents_result.ItemRange.StartIndex + 1;
                        var end_result_number = search_documents_result.ItemRange.EndIndex + 1;

                        var results = $"{search_result_number}-{end_result_number}";
                        _context.Logger.LogInformation($"Processing search results {results} of {search_documents_result.TotalCount}");

                        while (total_completed_documents < ImportDocumentLimit && search_result_queue.Any())
                        {
                            progress_item.Update($"Processing document {search_result_number} of {end_result_number}", total_completed_documents);
                            var search_result = search_result_queue.Dequeue();

                            // Checked after the dequeue, so a cancelled document is not handled.
                            // The return skips the after-search modifiers.
                            if (progress_item.UserCancelled)
                            {
                                _context.Logger.LogInformation("User cancelled import documents");
                                progress_item.Complete("Import documents cancelled");
                                return ActionResult.Cancelled;
                            }

                            // Ids already in the set are skipped, including ones added by failures
                            // earlier in this run. A skip does not reset consecutive_error_count.
                            if (problem_document_ids.Contains(search_result.Id))
                            {
                                _context.Logger.LogInformation("Skipping problem document id " + search_result.Id);
                                total_skipped_documents++;
                            }
                            else
                            {
                                using (var download_progress_item = _context.ProgressItems.CreateItem("Downloading document " + search_result.Id, string.Empty, 100))
                                {
                                    try
                                    {
                                        // Relays the handler's integer progress reports to the
                                        // per-document progress item.
                                        var progress = new Progress<int>(v => download_progress_item.Update(string.Empty, v));
                                        await document_handler.ExecuteAsync(search_result, progress).ConfigureAwait(false);

                                        download_progress_item.Complete("Download document completed");
                                        total_completed_documents++;
                                        // Only a success resets the failure run, so
                                        // ConsecutiveErrorLimit counts failures with no success
                                        // between them.
                                        consecutive_error_count = 0;
                                    }
                                    catch (Exception ex)
                                    {
                                        _context.Logger.LogWarning(ex, ex.ToString());

                                        download_progress_item.Complete("Download document failed");
                                        // Recording the id makes later imports that share this set
                                        // skip the document, and it counts towards
                                        // ProblemDocumentLimit.
                                        problem_document_ids.Add(search_result.Id);
                                        consecutive_error_count++;
                                        total_failed_documents++;
                                    }
                                }

                                // With the default limit of 3, a third failure in a row returns
                                // Error at once, leaving the after-search modifiers unapplied.
                                if (consecutive_error_count >= ConsecutiveErrorLimit && ConsecutiveErrorLimit > 0)
                                {
                                    _context.Logger.LogWarning("Too many consecutive documents failed to download");
                                    progress_item.Complete("Too many download errors");
                                    return ActionResult.Error;
                                }

                                search_result_number++;
                            }
                        }

                        // Leaving the await foreach stops enumerating further pages once the limit
                        // is met.
                        if (total_completed_documents >= ImportDocumentLimit)
                        {
                            break;
                        }
                    }
                }

                // total_count holds the TotalCount of the last page received, and stays 0 if the
                // search produced no pages.
                if (total_count == 0)
                {
                    _context.Logger.LogInformation("No results found");
                }

                var total_documents_processed = total_completed_documents + total_skipped_documents + total_failed_documents;
                _context.Logger.LogDebug($"Total documents processed = {total_documents_processed}");

                // Variables advance only when every reported hit was completed, skipped or failed.
                // For example, 120 hits with a limit of 50 processes 50, so the variables stay
                // unchanged for the next run. With no hits, 0 equals 0 and the modifiers do run.
                if (total_documents_processed == total_count)
                {
                    _context.Logger.LogInformation("Applying after search modifiers to search variables");
                    search_variables.ToList().ForEach(i => i.ApplyModifier(_context, ModifierTypes.AfterSearch));
                }
                else
                {
                    _context.Logger.LogInformation("Not updating search variables as more documents might be available");
                }

                progress_item.Complete("Download completed");
                return ActionResult.Completed;
            }
        }
    }
}

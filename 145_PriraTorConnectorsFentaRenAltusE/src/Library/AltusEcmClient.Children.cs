/*
 * Adds the calls that mix folders and documents, built on the class's folder and record searches,
 * its docs endpoint and its download helper. Each public method runs its body in ClientCall. When
 * a nested call returns a failed result, AsType converts it and it is returned at once, so later
 * steps never run. GetFolderDocumentsAsync is the shared first step for listing and importing. It
 * returns bare records rather than a ClientResult, so its failures leave as exceptions to the
 * enclosing ClientCall. DownloadFilesAsync lists a folder once, then downloads and deletes from
 * that one listing.
 */
using PriraTor.Connectors.FentaRen.AltusEcm.Library.Models.Read;
using PriraTor.Connectors.Shared.Core.IO;

namespace PriraTor.Connectors.FentaRen.AltusEcm.Library;

/// <summary>
/// The client's calls that combine folders and documents: a folder's children, the search over both,
/// and the import of a folder's documents.
/// </summary>
public partial class AltusEcmClient
{
    /// <summary>
    /// The documents filed in one folder ("docs" filtered by the folder's record id).
    /// </summary>
    private async Task<List<Record>> GetFolderDocumentsAsync(string folder_id, int max_results, CancellationToken cancellation_token)
    {
        // Every caller in this part passes 0 for max_results, so the row count is whatever
        // GetLimit makes of 0.
        var query_params = new Dictionary<string, string>
        {
            { "folderrecid", folder_id },
            { "rowstart", "" },
            { "rowcount", GetLimit(max_results) }
        };
        return await GetAsync<List<Record>>(BuildUrlPath("docs", query_params), cancellation_token).ConfigureAwait(false);
    }

    public Task<ClientResult<List<IFolderChildren>>> GetFolderChildrenAsync(string folder_id, bool include_documents = true, CancellationToken cancellation_token = default)
    {
        return ClientCall(async () =>
        {
            // A null id is passed on as an empty string. Below, both null and empty mean the top
            // of the tree.
            var folders = await GetFoldersAsync(folder_id ?? "", cancellation_token).ConfigureAwait(false);
            if (!folders.Success)
                return folders.AsType<List<IFolderChildren>>();

            // The folders are copied into a new list of the interface type, so adding documents
            // does not change the list held by the folders result.
            var children = new List<IFolderChildren>(folders.Value!);
            // The top of the tree holds folders only.
            if (include_documents && !string.IsNullOrEmpty(folder_id))
                children.AddRange(await GetFolderDocumentsAsync(folder_id, 0, cancellation_token).ConfigureAwait(false));

            return ClientResult<List<IFolderChildren>>.Ok(children);
        });
    }

    public Task<ClientResult<List<IFolderChildren>>> SearchRecordsOrDocumentsAsync(string search_term = "", int max_results = 0, CancellationToken cancellation_token = default)
    {
        return ClientCall(async () =>
        {
            // Folders are searched first and records only when that search succeeds. A failure in
            // either discards the other's results, and a successful result lists folders before
            // records.
            var folders = await SearchFoldersAsync(search_term, true, max_results, cancellation_token).ConfigureAwait(false);
            if (!folders.Success)
                return folders.AsType<List<IFolderChildren>>();

            var records = await SearchRecordsAsync(search_term, max_results, cancellation_token).ConfigureAwait(false);
            if (!records.Success)
                return records.AsType<List<IFolderChildren>>();

            return ClientResult<List<IFolderChildren>>.Ok(folders.Value!.Cast<IFolderChildren>().Concat(records.Value!).ToList());
        });
    }

    /// <summary>
    /// Downloads the folder's documents whose names match the download wildcards (up to file_count_limit, 0 for all)
    /// into output_directory, and deletes from the server those matching the delete wildcards. Returns the local paths.
    /// </summary>
    public Task<ClientResult<IList<string>>> DownloadFilesAsync(string folder_id, string download_matching_wildcards, string delete_matching_wildcards,
                                                                string output_directory, int file_count_limit, CancellationToken cancellation_token = default)
    {
        return ClientCall(async () =>
        {
            // Both wildcard passes work from this single listing. A document matching both
            // patterns is therefore downloaded first and deleted afterwards.
            var documents = await GetFolderDocumentsAsync(folder_id, 0, cancellation_token).ConfigureAwait(false);
            var downloaded = new List<string>();

            // A null or empty download pattern skips downloading entirely, and the returned list
            // is then empty.
            if (!string.IsNullOrEmpty(download_matching_wildcards))
            {
                var download = new Wildcard(download_matching_wildcards);
                foreach (var document in documents.Where(d => download.MatchesName(d.Name ?? "")))
                {
                    // The limit is checked before each download. With a limit of 2 and five
                    // matches, the third iteration breaks with two files downloaded. A limit of 0
                    // or less never breaks.
                    if (file_count_limit > 0 && downloaded.Count >= file_count_limit)
                        break;

                    var file = await DownloadFileAsync(document, output_directory, cancellation_token).ConfigureAwait(false);
                    // The first failed download ends the call with that failure. Files already
                    // written stay in the output directory, and no delete is attempted.
                    if (!file.Success)
                        return file.AsType<IList<string>>();
                    downloaded.Add(file.Value!);
                }
            }

            // Deletion runs only after every download has succeeded and ignores file_count_limit.
            // Matching documents beyond the limit are deleted even though they were never
            // downloaded.
            if (!string.IsNullOrEmpty(delete_matching_wildcards))
            {
                var delete = new Wildcard(delete_matching_wildcards);
                foreach (var document in documents.Where(d => delete.MatchesName(d.Name ?? "")))
                {
                    using var request = new HttpRequestMessage(HttpMethod.Delete, "docs/" + document.RecId);
                    using var response = await SendAsync(request, cancellation_token).ConfigureAwait(false);
                    // A failed delete throws and stops the loop; documents deleted before it stay
                    // deleted.
                    await ThrowErrorIfNotSuccessful(response, cancellation_token).ConfigureAwait(false);
                }
            }

            // Only the local paths of downloaded files are returned; deletions are not reported.
            return ClientResult<IList<string>>.Ok(downloaded);
        });
    }
}

/*
 * Builds a slash-separated display path for a mailbox folder and caches it per folder id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PriraTor.Connectors.Microsoft.Office365.Outlook.ApiLibrary;

namespace PriraTor.Connectors.Microsoft.Office365.Outlook.Library;

class MailBoxFolderPathQuery {
    private readonly OutlookMailboxClient _client;
    private readonly Dictionary<string, string> _cache = new();

    public MailBoxFolderPathQuery(OutlookMailboxClient client) {
        _client = client;
    }

    /// <summary>
    /// The client returns the folder's ancestors and the folder itself. Their display names are
    /// joined in that order, so ["Inbox", "Invoices"] becomes "Inbox/Invoices". A failed lookup is
    /// passed on as a string result and is not cached, so the next call tries again.
    /// </summary>
    public async Task<ClientResult<string>> QueryFromId(string folder_id) {
        if(_cache.TryGetValue(folder_id, out var path))
            return ClientResult.Ok(path);

        var folders_result = await _client.GetMailboxFolderAncestorsAndSelfAsync(folder_id).ConfigureAwait(false);

        if(!folders_result.Success)
            return folders_result.AsType<string>();

        path = String.Join("/", folders_result.Value.Select(folder => folder.DisplayName));
        _cache[folder_id] = path;
        return ClientResult.Ok(path);
    }
}

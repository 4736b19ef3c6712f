/*
 * Turns a mail folder id into an identity whose path is the display names of the folder's
 * ancestors and the folder itself, as returned by the mailbox client, joined with slashes.
 */
using PriraTor.Connectors.Microsoft.Office365.Outlook.ApiLibrary;
using Microsoft.Graph;
using System;
using System.Linq;
using System.Threading;

namespace PriraTor.Connectors.Microsoft.Office365.Outlook.UI;

internal class MailFolderIdentityBuilder
{
    private readonly OutlookMailboxClient _client;

    public MailFolderIdentityBuilder(OutlookMailboxClient client) => _client = client;

    public MailFolderIdentity Build(string folder_id)
    {
        // Blocks on the async call; a failed result throws with the client's error message.
        var parent_folders_result = _client.GetMailboxFolderAncestorsAndSelfAsync(folder_id, CancellationToken.None)
            .GetAwaiter().GetResult();

        if (!parent_folders_result.Success)
        {
            throw new Exception(parent_folders_result.ErrorMessage);
        }

        var folders = parent_folders_result.Value!.Select(GetEntityDisplayName);
        string path = string.Join("/", folders);

        return new MailFolderIdentity { Path = path, Id = folder_id };
    }

    /// <summary>
    /// Only users and mail folders may appear in the chain, and any other entity type throws.
    /// </summary>
    private static string GetEntityDisplayName(Entity entity) =>
        entity switch
        {
            User user => user.DisplayName,
            MailFolder folder => folder.DisplayName,
            _ => throw new Exception($"Unable to determine name entity type '{entity.GetType().FullName}'")
        };
}

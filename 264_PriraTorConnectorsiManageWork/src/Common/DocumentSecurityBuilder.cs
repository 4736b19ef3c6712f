using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using Microsoft.Extensions.Logging;

using PriraTor.iManageWork.RestApi;
using PriraTor.iManageWork.RestApi.Models;

namespace PriraTor.Connectors.iManageWork.Common
{
    /// <summary>
    /// Combines 1 or more lists of document trustees into single document trustee instance.
    /// Applies optional override document trustees at the end, including user configured custom ACLS.
    /// </summary>
    internal class DocumentSecurityBuilder
    {
        private readonly ILogger _logger;
        private readonly IRestClient _client;
        private readonly DocumentSecurityBuilderOptions _options;

        /// <summary>
        /// Initializes the document security builder.
        /// </summary>
        /// <param name="logger"></param>
        /// <param name="client"></param>
        /// <param name="options"></param>
        public DocumentSecurityBuilder(ILogger logger, IRestClient client, DocumentSecurityBuilderOptions options)
        {
            _logger = logger;
            _client = client;
            _options = options;
        }

        /// <summary>
        /// Builds the desired document trustees.
        /// </summary>
        /// <param name="cancellation_token">Cancellation token.</param>
        /// <returns>Returns a single collection of group trustees and a single collection of user trustees from all sources.</returns>
        public Task<DocumentSecurityTrustees> BuildAsync() => BuildAsync(CancellationToken.None);

        public async Task<DocumentSecurityTrustees> BuildAsync(CancellationToken cancellation_token)
        {
            // Collected in the order parent, copied document, custom lists; Combine relies on this
            // order for precedence.
            var document_trustees = new List<DocumentSecurityTrustees>();

            if (_options.InheritFromParent != null)
            {
                var parent_trustees = await GetParentSecurityTrustees(cancellation_token).ConfigureAwait(false);
                LogTrustees(parent_trustees);

                document_trustees.Add(parent_trustees);
            }

            // An empty document id skips copying just as null does.
            if (!string.IsNullOrEmpty(_options.CopyFromDocument))
            {
                var source_trustees = await GetDocumentSecurityTrustees(cancellation_token).ConfigureAwait(false);
                LogTrustees(source_trustees);

                document_trustees.Add(source_trustees);
            }

            // Added only when at least one custom list has entries; either list may still be null
            // here.
            if ((_options.AppendGroupTrustees?.Any() == true) || (_options.AppendUserTrustees?.Any() == true))
            {
                var custom_trustees = new DocumentSecurityTrustees
                {
                    GroupTrustees = _options.AppendGroupTrustees,
                    UserTrustees = _options.AppendUserTrustees,
                };

                _logger.LogInformation("Appending custom ACLs");
                LogTrustees(custom_trustees);

                document_trustees.Add(custom_trustees);
            }

            // With no sources configured, Combine returns empty group and user arrays rather than
            // null.
            return Combine(document_trustees);
        }

        /// <summary>
        /// Gets the current parent trustees.
        /// </summary>
        /// <param name="cancellation_token">Cancellation token.</param>
        /// <returns>Returns the current parent trustees.</returns>
        private async Task<DocumentSecurityTrustees> GetParentSecurityTrustees(CancellationToken cancellation_token)
        {
            // The null arm is unreachable from BuildAsync, which checks for null first, but guards
            // direct calls. Parents other than Folder or Tab throw.
            return _options.InheritFromParent switch
            {
                Folder folder => await GetFolderSecurityTrustees(folder, cancellation_token).ConfigureAwait(false),
                Tab tab => await GetTabSecurityTrustees(tab, cancellation_token).ConfigureAwait(false),
                null => throw new Exception("Cannot inherit security. Parent is null"),
                _ => throw new Exception($"Cannot inherit security from parent of type '{_options.InheritFromParent.WsType}'. Id='{_options.InheritFromParent.Id}'")
            };
        }

        /// <summary>
        /// Gets the current document trustees for the specified document.
        /// </summary>
        /// <param name="cancellation_token">Cancellation token.</param>
        /// <returns>Returns the current trustees for the specified document.</returns>
        private async Task<DocumentSecurityTrustees> GetDocumentSecurityTrustees(CancellationToken cancellation_token)
        {
            _logger.LogInformation("Copying security ACLs from document {DocumentId}", _options.CopyFromDocument);

            var security = await _client.GetDocumentSecurityAsync(_options.CopyFromDocument, cancellation_token).ConfigureAwait(false);
            // Only GroupACL and UserACL entries are kept; other types are dropped.
            return ExtractDocumentTrustees(security.Data);
        }

        /// <summary>
        /// Gets the current trustees for the specified folder.
        /// </summary>
        /// <param name="parent">The parent folder to use.</param>
        /// <param name="cancellation_token">Cancellation token.</param>
        /// <returns>Returns the current trustees for the specified folder.</returns>
        private async Task<DocumentSecurityTrustees> GetFolderSecurityTrustees(Folder parent, CancellationToken cancellation_token)
        {
            _logger.LogInformation("Getting security ACLs from folder {FolderId}", parent.Id);

            var security = await _client.GetFolderSecurityAsync(parent.Id, cancellation_token).ConfigureAwait(false);
            return ExtractDocumentTrustees(security.Data);
        }

        /// <summary>
        /// Gets the current trustees for the specified tab.
        /// </summary>
        /// <param name="parent">The parent tab to use.</param>
        /// <param name="cancellation_token">Cancellation token.</param>
        /// <returns>Returns the current trustees for the specified tab.</returns>
        private async Task<DocumentSecurityTrustees> GetTabSecurityTrustees(Tab parent, CancellationToken cancellation_token)
        {
            _logger.LogInformation("Copying security ACLs from tab {TabId}", parent.Id);

            // Tabs use the folder security endpoint too, so a tab id is passed as a folder id.
            var security = await _client.GetFolderSecurityAsync(parent.Id, cancellation_token).ConfigureAwait(false);
            return ExtractDocumentTrustees(security.Data);
        }

        /// <summary>
        /// Converts the specified security trustees response to document trustees.
        /// </summary>
        /// <param name="security_trustees">The full list of security trustees to convert.</param>
        /// <returns>Returns the converted document trustees instance.</returns>
        private DocumentSecurityTrustees ExtractDocumentTrustees(IReadOnlyList<SecurityUserSetting> security_trustees)
        {
            // Sorted by id so each source lists its trustees in a stable order, which also fixes
            // first-seen order in Combine.
            var group_trustees = security_trustees
                .Where(x => x.Type == SecurityType.GroupACL)
                .Select(SecurityTrusteeMapper.Map)
                .OrderBy(x => x.Id)
                .ToArray();

            var user_trustees = security_trustees
                .Where(x => x.Type == SecurityType.UserACL)
                .Select(SecurityTrusteeMapper.Map)
                .OrderBy(x => x.Id)
                .ToArray();

            return new DocumentSecurityTrustees
            {
                GroupTrustees = group_trustees,
                UserTrustees = user_trustees,
            };
        }

        /// <summary>
        /// Logs the specified trustees.
        /// </summary>
        /// <param name="trustees">The trustees to log.</param>
        private void LogTrustees(DocumentSecurityTrustees trustees)
        {
            // Null or empty lists log as "none" so every source leaves a log line even when it
            // adds nothing.
            if (trustees.GroupTrustees?.Any() == true)
            {
                var group_acls = trustees.GroupTrustees.Select(x => $"{x.Id}={x.AccessLevel}").ToArray();
                _logger.LogDebug("Group ACLs: {GroupAcls}'", string.Join(", ", group_acls));
            }
            else
                _logger.LogDebug("Group ACLs: none");

            if (trustees.UserTrustees?.Any() == true)
            {
                var user_acls = trustees.UserTrustees.Select(x => $"{x.Id}={x.AccessLevel}").ToArray();
                _logger.LogDebug("User ACLs: {UserAcls}'", string.Join(", ", user_acls));
            }
            else
                _logger.LogDebug("User ACLs: none");
        }

        /// <summary>
        /// Combines the specified collection of document trustees into a single collection of trustees.
        /// </summary>
        /// <param name="items">The document trustees to combine.</param>
        /// <returns>Returns a single collection of document trustees.</returns>
        private DocumentSecurityTrustees Combine(IReadOnlyList<DocumentSecurityTrustees> items)
        {
            // Ids are matched ignoring case, so "Finance" and "finance" count as the same trustee
            // and the later one replaces the earlier.
            var comparer = StringComparer.InvariantCultureIgnoreCase;

            var group_trustees = new Dictionary<string, SecurityTrustee>(comparer);
            var user_trustees = new Dictionary<string, SecurityTrustee>(comparer);

            // Later sources override earlier ones: parent, then copied document, then custom
            // lists. Example: folder grants group "legal" one level and the custom list grants it
            // another; the custom entry wins.
            foreach (var document_trustees in items)
            {
                // A source may carry a null list, as custom lists can when only one of group or
                // user trustees is configured.
                if (document_trustees.GroupTrustees != null)
                {
                    foreach (var trustee in document_trustees.GroupTrustees)
                    {
                        if (group_trustees.ContainsKey(trustee.Id))
                        {
                            _logger.LogInformation($"Updating Group ACL '{trustee.Id}', AccessLevel={trustee.AccessLevel}");
                            // Replaces the whole trustee, not just its access level, so the last
                            // source's entry is kept as is.
                            group_trustees[trustee.Id] = trustee;
                        }
                        else
                        {
                            _logger.LogInformation($"Adding '{trustee.Id}' to Group ACLs, AccessLevel={trustee.AccessLevel}");
                            group_trustees[trustee.Id] = trustee;
                        }
                    }
                }

                if (document_trustees.UserTrustees != null)
                {
                    foreach (var trustee in document_trustees.UserTrustees)
                    {
                        if (user_trustees.ContainsKey(trustee.Id))
                        {
                            _logger.LogInformation($"Updating User ACL '{trustee.Id}', AccessLevel={trustee.AccessLevel}");
                            user_trustees[trustee.Id] = trustee;
                        }
                        else
                        {
                            _logger.LogInformation($"Adding '{trustee.Id}' to User ACLs, AccessLevel={trustee.AccessLevel}");
                            user_trustees[trustee.Id] = trustee;
                        }
                    }
                }
            }

            // Output order follows each id's first appearance, not the access level or source that
            // won.
            return new DocumentSecurityTrustees
            {
                GroupTrustees = group_trustees.Values.ToArray(),
                UserTrustees = user_trustees.Values.ToArray(),
            };
        }
    }
}

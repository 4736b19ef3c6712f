// Stand-in for the Microsoft Graph mailbox query service (PriraTor.WebApps.Integrations.Microsoft), which was not
// shipped and whose Graph server cannot be reached from here. It holds only the calls 016's administration API makes:
// no external connection can sign in, so TestAuthentication answers false and the mailbox folder calls find nothing.
namespace PriraTor.WebApps.Integrations.Microsoft
{
    using PriraTor.WebApps.Integrations.Microsoft.Models;

    public class MicrosoftQueryService
    {
        public Task<bool> TestAuthentication(Guid externalConnectionId) => Task.FromResult(false);

        public Task<MicrosoftMailboxFolder[]> GetMailboxFolders(Guid externalConnectionId, string mailbox) =>
            Task.FromResult(Array.Empty<MicrosoftMailboxFolder>());

        public Task<MicrosoftMailboxFolder[]> GetMailboxFolderChildren(Guid externalConnectionId, string mailbox, string folder) =>
            Task.FromResult(Array.Empty<MicrosoftMailboxFolder>());

        public Task<MicrosoftMailboxFolder?> GetMailboxFolder(Guid externalConnectionId, string mailbox, string folder) =>
            Task.FromResult<MicrosoftMailboxFolder?>(null);
    }
}

namespace PriraTor.WebApps.Integrations.Microsoft.Models
{
    public class MicrosoftMailboxFolder
    {
        public string Id { get; set; } = "";
        public string DisplayName { get; set; } = "";
        public string? ParentFolderId { get; set; }
        public int? ChildFolderCount { get; set; }
    }
}

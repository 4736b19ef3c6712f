/*
 * Pairs a mail folder's display path with its id.
 */
namespace PriraTor.Connectors.Microsoft.Office365.Outlook.ApiLibrary
{
    public record MailFolderIdentity
    {
        public string Path { get; init; }
        public string Id { get; init; }
    }
}

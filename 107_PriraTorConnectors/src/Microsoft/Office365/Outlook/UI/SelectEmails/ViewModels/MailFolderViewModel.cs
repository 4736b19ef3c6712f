/*
 * Holds a read-only snapshot of a mail folder's id, name and item count, plus an optional user id
 * that can be changed later.
 */
using Microsoft.Graph;

namespace PriraTor.Connectors.Microsoft.Office365.Outlook.UI.SelectEmails.ViewModels
{
    public class MailFolderViewModel
    {
        public MailFolderViewModel(MailFolder folder, string user_id = null)
        {
            Id = folder.Id;
            Name = folder.DisplayName;
            // A missing count becomes 0.
            TotalItemCount = folder.TotalItemCount.GetValueOrDefault();
            UserId = user_id;
        }
        public string Id { get; }
        public string Name { get; }
        public int TotalItemCount { get; }
        public string UserId { get; set; }
    }
}

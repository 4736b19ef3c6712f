/*
 * Attachment filter that matches nothing: both overloads, for Graph attachments and for
 * index-model attachments, return false for every attachment.
 */
using Graph = Microsoft.Graph;
using PriraTor.Connectors.Microsoft.Office365.Outlook.ApiLibrary;
using PriraTor.Connectors.Microsoft.Office365.Outlook.ApiLibrary.Models.Index;

namespace PriraTor.Connectors.Microsoft.Office365.Outlook.Client
{
    internal class NoneAttachmentFilter : IAttachmentFilter
    {
        public bool IsMatch(Graph.Attachment attachment)
        {
            return false;
        }

        public bool IsMatch(Attachment attachment)
        {
            return false;
        }
    }
}

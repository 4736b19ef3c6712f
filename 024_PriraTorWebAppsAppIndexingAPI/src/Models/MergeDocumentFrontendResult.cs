/*
 * Frontend result naming, as a string, the master item chosen for a merge.
 */
namespace PriraTor.WebApps.App.Indexing.API.Models
{
    public class MergeDocumentFrontendResult : FrontendResult
    {
        public string MasterItemId { get; set; }
       
    }
}

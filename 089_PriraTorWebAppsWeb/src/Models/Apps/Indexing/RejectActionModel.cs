/*
 * Reject action adding flags for whether comments are enabled and mandatory.
 */
namespace PriraTor.WebApps.Web.Models.Apps.Indexing
{
    public class RejectActionModel : ActionModel
    {
        public bool EnableComments { get; set; }
        public bool ExceptionCommentsMandatory { get; set; }
    }
}

/*
 * Detail-view column whose Type discriminator is the fixed string "action".
 */
namespace PriraTor.WebApps.Web.Models.Apps.Indexing
{
    public class ActionColumn : VueDetailColumn
    {
        public override string Type => "action";
    }
}

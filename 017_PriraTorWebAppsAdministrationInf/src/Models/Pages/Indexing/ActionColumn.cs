/*
 * Column model that only adds an Action string to CustomColumn.
 */
namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing
{
    public class ActionColumn : CustomColumn
    {
        public string Action { get; set; }
    }
}

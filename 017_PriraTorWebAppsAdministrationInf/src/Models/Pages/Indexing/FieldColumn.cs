/*
 * Custom column that refers to a field through its FieldId string.
 */
namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing
{
    public class FieldColumn : CustomColumn
    {
        public string FieldId { get; set; }
    }
}

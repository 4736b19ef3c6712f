/*
 * Custom column whose InformationType string selects the kind of file information.
 */
namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing
{
    public class FileInformationColumn : CustomColumn
    {
        public string InformationType { get; set; }
    }
}

/*
 * Describes a custom column that shows one file detail, chosen by FileInformationType.
 */
namespace PriraTor.WebApps.Administration.Pages.Indexing
{
    public interface IFileInformationColumn : ICustomColumn
    {
        FileInformationType Information { get; }
    }
}

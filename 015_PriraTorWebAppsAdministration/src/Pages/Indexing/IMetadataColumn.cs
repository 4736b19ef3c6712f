/*
 * Describes a custom column that shows the metadata value named by Metadata.
 */
namespace PriraTor.WebApps.Administration.Pages.Indexing
{
    public interface IMetadataColumn : ICustomColumn
    {
        string Metadata { get; }
    }
}

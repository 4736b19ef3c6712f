/*
 * Describes an output item that writes a form's metadata under a name, in the given metadata
 * format.
 */
using PriraTor.WebApps.Administration.Metadata.Formats;

namespace PriraTor.WebApps.Administration.Pages.Forms.OutputItems
{
    public interface IMetadataOutputItem : IOutputItem
    {
        string Name { get; }
        IMetadataFormat Format { get; }
    }
}

using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Util.Filter;

namespace PriraTor.WebApps.Indexing.Processing.ProcessingV2.Executors;

// Written for the build: the redaction stage exposes the grid row it redacts under "gridRow", as
// the forms CSV output (051 CsvBundleMetadataStrategy) does for each row it writes.
public static class GridRowMetadataExtensions
{
    public static FilterContextBuilder AddGridRow(this FilterContextBuilder context, IMetaDataItem row)
    {
        context.TryRemoveMember("gridRow");
        return context.AddMember(MetadataObjectBuilder.ForSingleItem("gridRow", row));
    }
}

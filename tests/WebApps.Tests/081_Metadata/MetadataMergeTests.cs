using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Values;

namespace WebApps.Tests.Metadata;

/// <summary>
/// Merging extracted metadata into stored metadata, as the indexing app's merge service and item
/// processing do: only fields the stored side lacks are filled.
/// </summary>
public class MetadataMergeTests
{
    [Fact]
    public void A_populated_grid_fills_a_field_the_stored_metadata_lacks()
    {
#pragma warning disable CS0618 // grids are still found in stored metadata
        var lines = new GridMetadataItem { Id = "lines", Rows = { new GridRowMetadataItem(new IMetaDataItem[] { new SingleMetadataItem("amount", "10") }) } };
#pragma warning restore CS0618
        var stored = new MetadataCollection(new IMetaDataItem[] { new SingleMetadataItem("invoice", "INV-7") });

        stored.MergePopulatedItems(new MetadataCollection(new IMetaDataItem[] { lines }), true);

        Assert.Same(lines, stored["lines"]);
    }
}

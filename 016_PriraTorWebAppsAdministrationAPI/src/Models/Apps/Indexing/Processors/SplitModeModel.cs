/*
 * How a document is split: by a fixed page count, a barcode, a separator page, or a grid list.
 */
namespace PriraTor.WebApps.Administration.API.Models.Apps.Indexing.Processors;
public enum SplitModeModel
{
    FixedPageCount,
    Barcode,
    SeparatorPage,
    GridList
}

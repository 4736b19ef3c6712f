/*
 * Names the three CSV metadata table row kinds: header, data, grid.
 */
using System.Xml.Serialization;

namespace PriraTor.WebApps.Administration.Pages.Indexing.Processing
{
    public enum CsvMetadataTableRowType
    {
        Header,
        Data,
        Grid
    }

}

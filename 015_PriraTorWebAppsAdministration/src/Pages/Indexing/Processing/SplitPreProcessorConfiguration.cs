using System.Xml.Serialization;

namespace PriraTor.WebApps.Administration.Pages.Indexing.Processing;

/// <summary>
/// Numeric settings stay at zero until assigned; no range is enforced here.
/// </summary>
public class SplitPreProcessorConfiguration
{
    public SplitMode SplitMode { get; set; }
    public int PagesPerDocument { get; set; }
    public string BarcodeType { get; set; }
    public double WhitePercentage { get; set; }
    public double SearchPercentage { get; set; }   
    // The settings the admin API's split model (016) carries and the split stage (056) reads: the
    // barcode quality and prefix, and the grid whose rows (and page field) say where to split.
    public string BarcodeQuality { get; set; }
    public string BarcodeStartsWith { get; set; }
    public string CollectionMetadataId { get; set; }
    public string CollectionPageMetadataId { get; set; }
}

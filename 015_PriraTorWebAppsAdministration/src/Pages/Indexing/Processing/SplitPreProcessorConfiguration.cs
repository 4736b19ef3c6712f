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
}

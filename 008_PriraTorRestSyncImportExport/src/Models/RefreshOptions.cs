/*
 * How a job refreshes data: strategy plus delta or timestamp settings.
 */
namespace PriraTor.RestSync.ImportExport.Models;

public class RefreshOptions
{
    public RefreshStrategy Strategy { get; set; }
    public string QueryParameter { get; set; }
    public string DeltaResponseProperty { get; set; }
    public string TimestampFormat { get; set; }
}

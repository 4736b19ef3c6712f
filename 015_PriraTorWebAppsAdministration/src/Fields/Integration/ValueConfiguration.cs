/*
 * Holds a value-type name alongside simple and record value configurations.
 */
namespace PriraTor.WebApps.Administration.Fields.Integration;

public class ValueConfiguration
{
    public string Type { get; set; }
    
    public SimpleValueConfiguration Simple { get; set; }
    public RecordValueConfiguration Record { get; set; }
}

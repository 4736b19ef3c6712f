/*
 * Field subtype keyed "barcodescan" that holds one optional string value.
 */
namespace PriraTor.WebApps.Administration.API.Models.Shared.Fields.Models;

public class BarcodeScanField : Field
{
    public new const string TypeId = "barcodescan";

    public string? Value { get; set; }
}

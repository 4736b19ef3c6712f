/*
 * Holds the result of a barcode-scan field: the Id and display name come from the field
 * definition, plus one string value.
 */
using PriraTor.WebApps.Administration.Fields;

namespace PriraTor.WebApps.Web.Models.Shared.Fields.Results;

public sealed class BarcodeScanFieldResult( BarcodeScanField field ) : BaseFieldResult<BarcodeScanField>( field )
{
    /// <inheritdoc cref="FieldTypes.BarcodeScan" />
    public FieldTypes? Type => FieldTypes.BarcodeScan;

    /// <summary>
    /// Only code in this assembly can set it, and it stays null until set.
    /// </summary>
    public string Value { get; internal set; }
}

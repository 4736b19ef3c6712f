/*
 * Validation rule keyed "numericMaxDecimals" that holds an integer maximum count of decimal
 * places.
 */
namespace PriraTor.WebApps.Administration.API.Models.Shared.Fields.Validation;

public class NumericMaxDecimalsFieldValidationModel : FieldValidationModel
{
    public new const string TypeId = "numericMaxDecimals";

    public int MaxDecimalsValue { get; set; }
}

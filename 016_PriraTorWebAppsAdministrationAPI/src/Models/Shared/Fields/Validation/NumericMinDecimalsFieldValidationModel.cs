/*
 * Validation rule keyed "numericMinDecimals" that holds an integer minimum count of decimal
 * places.
 */
namespace PriraTor.WebApps.Administration.API.Models.Shared.Fields.Validation;

public class NumericMinDecimalsFieldValidationModel : FieldValidationModel
{
    public new const string TypeId = "numericMinDecimals";

    public int MinDecimalsValue { get; set; }
}

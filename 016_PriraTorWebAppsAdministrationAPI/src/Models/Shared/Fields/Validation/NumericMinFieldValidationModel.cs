/*
 * Lower-bound rule keyed "numericMin" that holds a limiter object, a fixed value and another
 * field's id.
 */
namespace PriraTor.WebApps.Administration.API.Models.Shared.Fields.Validation;

public class NumericMinFieldValidationModel : FieldValidationModel
{
    public new const string TypeId = "numericMin";

    public NumericValueLimiterModel MinValueLimiter { get; set; }
    /// <summary>
    /// Single-precision float, so large values round, and 16777217 is stored as 16777216.
    /// </summary>
    public float MinValue { get; set; }
    public string MinValueFieldId { get; set; }
}

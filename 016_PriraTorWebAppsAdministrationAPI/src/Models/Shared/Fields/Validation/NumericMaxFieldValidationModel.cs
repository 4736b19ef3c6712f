/*
 * Upper-bound rule keyed "numericMax" that holds a limiter object, a fixed value and another
 * field's id.
 */
namespace PriraTor.WebApps.Administration.API.Models.Shared.Fields.Validation;

public class NumericMaxFieldValidationModel : FieldValidationModel
{
    public new const string TypeId = "numericMax";

    public NumericValueLimiterModel MaxValueLimiter { get; set; }
    /// <summary>
    /// Single-precision float, good to about seven significant digits, so 16777217 reads back as
    /// 16777216.
    /// </summary>
    public float MaxValue { get; set; }
    public string MaxValueFieldId { get; set; }

}

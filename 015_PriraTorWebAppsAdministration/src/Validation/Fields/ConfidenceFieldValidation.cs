/*
 * Field validation of type "confidence" with a minimum level and a skip flag.
 */
namespace PriraTor.WebApps.Administration.Validation.Fields;

public class ConfidenceFieldValidation : FieldValidation
{
    public override string TypeId => "confidence";
    public decimal MinimumConfidenceLevel { get; set; }
    public bool SkipIfNoConfidenceLevel { get; set; }
}

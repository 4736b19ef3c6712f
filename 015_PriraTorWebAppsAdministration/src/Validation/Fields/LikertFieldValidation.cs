/*
 * Field validation of type "likert" that carries one Validator string.
 */
namespace PriraTor.WebApps.Administration.Validation.Fields
{
    public class LikertFieldValidation : FieldValidation
    {
        public override string TypeId => "likert";
        public string Validator { get; set; }
    }
}

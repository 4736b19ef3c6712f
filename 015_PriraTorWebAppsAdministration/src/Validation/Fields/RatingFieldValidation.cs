/*
 * Field validation of type "rating" that carries one Validator string.
 */
namespace PriraTor.WebApps.Administration.Validation.Fields
{
    public class RatingFieldValidation : FieldValidation
    {
        public override string TypeId => "rating";
        public string Validator { get; set; }
    }
}

/*
 * Validation rule of type "regex" that holds its pattern in Regex.
 */
namespace PriraTor.WebApps.Administration.Validation.Fields
{
    public class RegexFieldValidation : FieldValidation
    {
        public override string TypeId => "regex";

        public string Regex { get; set; }
    }
}

/*
 * Validation rule of type "required" with no settings of its own.
 */
namespace PriraTor.WebApps.Administration.Validation.Fields
{
    public class RequiredFieldValidation : FieldValidation
    {

        public override string TypeId => "required";

    }
}

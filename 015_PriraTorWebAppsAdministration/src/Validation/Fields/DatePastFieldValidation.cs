/*
 * Validation rule of type "datePast" with no settings beyond the base.
 */
namespace PriraTor.WebApps.Administration.Validation.Fields
{
    public class DatePastFieldValidation : FieldValidation
    {

        public override string TypeId => "datePast";

    }
}

/*
 * Validation rule of type "dateFormat" that carries the date format string.
 */
namespace PriraTor.WebApps.Administration.Validation.Fields
{
    public class DateFormatFieldValidation : FieldValidation
    {
        public override string TypeId => "dateFormat";

        public string DateFormat { get; set; }
    }
}

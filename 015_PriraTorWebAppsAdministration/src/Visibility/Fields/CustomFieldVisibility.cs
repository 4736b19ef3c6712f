/*
 * Field visibility of type "custom"; Validator starts null at runtime despite its non-nullable
 * type.
 */
namespace PriraTor.WebApps.Administration.Visibility.Fields
{
    public class CustomFieldVisibility : FieldVisibility
    {
        public override string TypeId => "custom";
        public string Validator { get; set; } = null!;

        public CustomFieldVisibility()
        {
        }
    }
}

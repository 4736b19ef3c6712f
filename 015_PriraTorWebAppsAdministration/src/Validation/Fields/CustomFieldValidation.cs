namespace PriraTor.WebApps.Administration.Validation.Fields
{
    public class CustomFieldValidation : FieldValidation
    {

        /// <summary>
        /// Validator is stored as expression text; this class never evaluates it.
        /// </summary>
        public override string TypeId => "custom";

        /// <summary>
        /// A boolean expression that causes validation to fail if false.
        /// </summary>
        public string Validator { get; set; }
    }
}

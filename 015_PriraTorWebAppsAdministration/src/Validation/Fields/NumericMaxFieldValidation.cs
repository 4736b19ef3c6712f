namespace PriraTor.WebApps.Administration.Validation.Fields
{
    public class NumericMaxFieldValidation : FieldValidation
    {

        public override string TypeId => "numericMax";

        /// <summary>
        /// The bound is stored both as a fixed number and as another field's ID. Both are kept side
        /// by side.
        /// </summary>
        public NumericValueLimiter MaxValueLimiter { get; set; }

        /// <summary>
        /// The maximum number allowed.
        /// </summary>
        public float MaxValue { get; set; }

        /// <summary>
        /// The fieldId for the maximum number allowed.
        /// </summary>
        public string MaxValueFieldId { get; set; }
    }
}

namespace PriraTor.WebApps.Administration.Validation.Fields
{
    public class NumericMinFieldValidation : FieldValidation
    {

        public override string TypeId => "numericMin";
        /// <summary>
        /// The bound is stored both as a fixed number and as another field's ID. Both are kept side
        /// by side.
        /// </summary>
        public NumericValueLimiter MinValueLimiter { get; set; }

        /// <summary>
        /// The minimum number allowed.
        /// </summary>
        public float MinValue { get; set; }

        /// <summary>
        /// The fieldId for the minimum number allowed.
        /// </summary>
        public string MinValueFieldId { get; set; }
    }
}

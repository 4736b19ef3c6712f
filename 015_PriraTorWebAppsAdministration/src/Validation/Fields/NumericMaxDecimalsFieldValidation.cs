namespace PriraTor.WebApps.Administration.Validation.Fields
{
    public class NumericMaxDecimalsFieldValidation : FieldValidation
    {

        /// <summary>
        /// Limits the digits after the decimal point, not the size of the value.
        /// </summary>
        public override string TypeId => "numericMaxDecimals";

        /// <summary>
        /// The maximum number of values allowed after the decimal place
        /// </summary>
        public float MaxDecimalsValue { get; set; }

    }
}

namespace PriraTor.WebApps.Administration.Validation.Fields
{
    public class NumericMinDecimalsFieldValidation : FieldValidation
    {

        /// <summary>
        /// Limits the digits after the decimal point, not the size of the value.
        /// </summary>
        public override string TypeId => "numericMinDecimals";

        /// <summary>
        /// The minimum number of values allowed after the decimal place
        /// </summary>
        public float MinDecimalsValue { get; set; }

    }
}

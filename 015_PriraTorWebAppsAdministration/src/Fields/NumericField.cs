/*
 * A numeric field with its type, value and default, prefix and suffix symbols, and an automatic
 * decimal places flag.
 */
namespace PriraTor.WebApps.Administration.Fields
{
    public class NumericField : Field
    {
        public FieldTypes FieldType { get; set; }
        public string FieldValue { get; set; }
        public string DefaultValue { get; set; }
        public string PrefixSymbol { get; set; }
        public string SuffixSymbol { get; set; }
        public bool AutomaticDecimalPlaces { get; set; }
    }
}

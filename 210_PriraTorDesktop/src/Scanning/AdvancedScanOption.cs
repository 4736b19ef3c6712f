/*
 * Represents a named advanced scan option with an optional value, and renders a non-blank value
 * wrapped in parentheses through EnclosedValue.
 */
namespace PriraTor.Desktop.Scanning
{
    /// <summary>
    /// Reference to an advanced scan option of a CVISION/ScanFix XFR driver
    /// </summary>
    internal record AdvancedScanOption(string Name, string Value = null)
    {
        public bool HasValue => !String.IsNullOrWhiteSpace(Value);
        public string EnclosedValue
        {
            get
            {
                // A null or whitespace value yields an empty string, which also keeps the indexers
                // below from reading an empty builder.
                if (!HasValue)
                {
                    return String.Empty;
                }
                var result = new System.Text.StringBuilder(Value);
                // Wrapping happens only when neither end already has its bracket, so 300 becomes
                // (300), while (300) or (300 come back as they are.
                if (result[0] != '(' && result[^1] != ')')
                {
                    result.Insert(0, '(');
                    result.Append(')');
                }
                return result.ToString();
            }
        }
    }
}

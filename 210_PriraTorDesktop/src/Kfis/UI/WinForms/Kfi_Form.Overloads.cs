namespace PriraTor.Desktop.Kfis.UI.WinForms
{
    internal partial class Kfi_Form
    {
        /// <summary>The named form: text that is not a number gives <paramref name="defaultValue"/>.</summary>
        private int ToInt32(string value, long defaultValue) => ToInt32(value, (int)defaultValue);
    }

    /// <summary>
    /// The named form the regex editor splits pasted text in: csv_delimeter is the quote character.
    /// </summary>
    internal static class SplitExtendedQuoteForm
    {
        public static IEnumerable<string> SplitExtended(this string value, string delimiter, bool remove_quotes, char csv_delimeter)
            => PriraTor.Primitives.Extensions.StringExtensions.SplitExtended(value, delimiter, remove_quotes, quote_char: csv_delimeter);
    }
}

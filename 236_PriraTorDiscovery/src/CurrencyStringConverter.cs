using System.Text.RegularExpressions;

namespace PriraTor.Discovery
{
    public static class CurrencyStringConverter
    {
        public static decimal ToCurrency(string currency_value, decimal default_value = 0m)
        {
            decimal c;
            return TryConvertToDecimal(currency_value, out c) ? c : default_value;
        }

        public static bool TryConvertToDecimal(string currency_value, out decimal decimal_value)
        {
            try
            {
                // Strips currency symbols, separators and spaces, then treats the last two digits
                // as pence when written after a decimal point or comma, e.g. "£1,234.56" becomes "123456", then "1234.56".
                var v = Regex.Replace(currency_value, "[$£,. ]", string.Empty, RegexOptions.IgnoreCase);
                if (Regex.IsMatch(currency_value, @"[.,]\d\d\s*$"))
                    v = Regex.Replace(v, @"(\d\d)$", ".$1", RegexOptions.IgnoreCase);
                // Text with only one digit after the separator gets no decimal point, so "12.5"
                // reads as 125.
                return decimal.TryParse(v, out decimal_value);
            }
            catch
            {
                decimal_value = 0.0M;
                return false;
            }
        }
    }
}

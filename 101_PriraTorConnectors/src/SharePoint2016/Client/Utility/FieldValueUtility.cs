/*
 * Pulls parts out of keys shaped like "Items[12]".
 */
using System.Text.RegularExpressions;

using PriraTor.Connectors.Shared.Core;

namespace PriraTor.Connectors.SharePoint2016.Client.Utility
{
    public class FieldValueUtility
    {
        /// <summary>
        /// "Items[12]" matches "[12]", is trimmed to "12" and gives 12. A key without a bracketed
        /// number is converted with 0 as the fallback.
        /// </summary>
        public static int NumberFromKey(string key)
        {
            return StringConverter.ForceConvertToInteger(Regex.Match(key, @"\[\d+\]").Value.Trim('[', ']'), 0);
        }

        /// <summary>
        /// Returns the leading letters and spaces, so "Items[12]" gives "Items". A key starting
        /// with a digit or bracket gives an empty string.
        /// </summary>
        public static string NameFromKey(string key)
        {
            return Regex.Match(key, @"^[A-Z ]+", RegexOptions.IgnoreCase).Value;
        }
    }
}

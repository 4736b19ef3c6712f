/*
 * Splits a field key into a name and an index; for "Initiation Parameter[2]", NameFromKey gives
 * "Initiation Parameter" and NumberFromKey gives 2.
 */
using System.Text.RegularExpressions;
using PriraTor.WebApps.Connectors.Common;

namespace PriraTor.Connectors.SharePointOnline.Actions.Upload
{
    
    public class FieldValueUtility {

        public static int NumberFromKey(string key) {

            // Takes the first bracketed digit run and strips the brackets; 0 is passed as the
            // fallback.
            var groups = Regex.Match(key, @"\[\d+\]");
            var value = groups.Value.Trim(new []{'[',']'});
            return StringConverter.ForceConvertToInteger(value, 0);
            
        }
        
        public static string NameFromKey(string key)
        {
            // Keeps only the leading letters and spaces, which cuts off the bracketed index.
            var groups = Regex.Match(key, @"^[A-Z ]+", RegexOptions.IgnoreCase);
            return groups.Value;
            
        }
    }
}

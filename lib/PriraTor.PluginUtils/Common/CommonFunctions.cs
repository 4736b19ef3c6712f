// PriraTor.PluginUtils: shared helpers of the older plug-ins; follows 153 ValsaRo's own copy of this class.
using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using System.Text.RegularExpressions;

namespace PriraTor.PluginUtils.Common
{
    #region Public Classes

    public static class CommonFunctions
    {
        #region Public Methods

        /// <summary>
        /// returns object Type T when object T properties are matched to dictionary src_obj keys.
        /// Each dictionary key must also match cooresponding object T property type or throw exception
        /// Will be used when conerting Placeholders to Prirator Objects such as file rule triggers, handling etc.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="src_obj"></param>
        /// <returns></returns>
        public static T MapToObject<T>(Dictionary<string, string> src_obj) where T : new()
        {
            // Keys with no matching public property are ignored; property names are matched
            // without regard to case.
            var t = new T();

            foreach (var prop in src_obj)
            {
                var property = typeof(T).GetProperty(prop.Key, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                if (property != null)
                {
                    // Convert.ChangeType throws when the text cannot be converted to the property
                    // type, for example "abc" into an int.
                    property.SetValue(t, Convert.ChangeType(prop.Value, property.PropertyType), null);
                }
            }
            return t;
        }

        /// <summary>
        /// return dictionary object where each placeholder ({xxx}) variable in pattern is converted to dictionary key.
        /// Will be used when conerting Placeholders to Prirator Objects such as file rule triggers, handling etc.
        /// </summary>
        /// <param name="placeholder"></param>
        /// <returns></returns>
        public static Dictionary<string, string> ConvertPlaceholdersToDictionary(string placeholder)
        {
            Dictionary<string, string> objs = new Dictionary<string, string>();

            foreach (var plchld in GetPlaceholders(placeholder))
            {
                var kv = ConvertPlaceholderToKeyValuePair(plchld);
                // Dictionary.Add throws when the same key appears twice, for example "{A=1}{A=2}".
                objs.Add(kv.Key, kv.Value);
            }
            return objs;
        }

        /// <summary>
        /// Converts a string to a key/value pair where the string placeholder is in the format
        /// "[KEY=xxx]".  ex a placeholder such as '{CASE_ID=12345678}' 
        /// returns a key-value pair of key =CASE_ID, value = 12345678
        /// </summary>
        /// <param name="placeholder"></param>
        /// <returns></returns>
        public static KeyValuePair<string, string> ConvertPlaceholderToKeyValuePair(string placeholder)
        {

            //RegEx pattern used to extract placeholders
            Regex re = new Regex(@"^([^=]+)=(.*)$");
            // Only the first '=' splits: "CASE_ID=12=3" gives key "CASE_ID" and value "12=3".
            // Without any '=' the match is empty, so both key and value are "".
            Match find = re.Match(placeholder);
            var key = re.Replace(find.ToString(), "$1");
            var val = re.Replace(find.ToString(), "$2");

            return new KeyValuePair<string, string>(key, val);
        }

        public static List<string> GetPlaceholders(string query)
        {
            //Regex pattern to return values in curly braces
            List<string> result = new List<string>();

            // Captures the text after each '{' up to the next '}'; "{A=1}x{B=2}" gives "A=1" and
            // "B=2". A '{' with no closing brace still matches to the end of the string.
            Regex re = new Regex(@"\{([^\}]+)");

            MatchCollection matches = re.Matches(query);
            foreach (Match match in matches)
            {
                var tmp = re.Replace(match.ToString(), "$1");
                result.Add(tmp);
            }
            return result;
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Walks a dotted path such as "Vendor.Address.City" one property at a time and stops with
        /// null at the first null value along the way.
        /// </summary>
        public static object GetPropertyValue(object input_object, string property_name, char[] delimiters = null)
        {
            if (input_object is null) { return null; }

            delimiters = delimiters ?? new[] { '.' };

            string prop_1 = property_name.Split(delimiters)[0];
            string sub_prop = property_name.Substring(prop_1.Length).TrimStart(delimiters);
            // GetProperty returns null for an unknown name, and GetValue on that null throws.
            object sub_obj = input_object.GetType().GetProperty(prop_1).GetValue(input_object, null);
            if( sub_obj != null && !string.IsNullOrEmpty(sub_prop))
            {
                return GetPropertyValue(sub_obj, sub_prop, delimiters);
            }
            
            return sub_obj;
        }

        public static string ReplaceRegEx(string expression, string regex_find, string replace_with, bool ignore_case)
        {
            return ReplaceRegEx(expression, regex_find, replace_with, ignore_case ? RegexOptions.IgnoreCase : RegexOptions.None);
        }

        /// <summary>
        /// An invalid pattern, or any other exception, gives back the input unchanged.
        /// </summary>
        public static string ReplaceRegEx(string string_value, string regex_find, string replace_with, RegexOptions options)
        {
            try
            {
                return Regex.Replace(string_value, regex_find, replace_with, options);
            }
            catch
            {
                return string_value;
            }
        }

        /// <summary>
        /// An invalid pattern is treated as no match.
        /// </summary>
        public static bool StringContainsRegex(string string_value, string regex_find, bool ignore_case)
        {
            try
            {
                return Regex.IsMatch(string_value, regex_find, ignore_case ? RegexOptions.IgnoreCase : RegexOptions.None);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Setting InnerText and reading InnerXml applies standard XML escaping, so "a&lt;b&amp;c"
        /// becomes "a&amp;lt;b&amp;amp;c".
        /// </summary>
        public static string XmlEscape(string unescaped)
        {
            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            System.Xml.XmlElement node = doc.CreateElement("root");
            node.InnerText = unescaped;
            return node.InnerXml;
        }

        public static string XmlUnescape(string escaped)
        {
            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            System.Xml.XmlElement node = doc.CreateElement("root");
            // Setting InnerXml throws when the text is not well-formed XML.
            node.InnerXml = escaped;
            return node.InnerText;
        }

        /// <summary>
        /// By default only scheme, host and port are compared, ignoring case; a null or malformed
        /// URL makes the result false unless both are empty.
        /// </summary>
        public static bool UrlsAreEqual(string url1, string url2, UriComponents components_to_compare = UriComponents.SchemeAndServer)
        {
            try
            {
                if (string.IsNullOrEmpty(url1) && string.IsNullOrEmpty(url2))
                {
                    return true;
                }
                return Uri.Compare(new Uri(url1), new Uri(url2), components_to_compare, UriFormat.UriEscaped, StringComparison.CurrentCultureIgnoreCase) == 0;
            }
            catch
            {
                return false;
            }
        }

        public static string EscapeLineEndings(string unescaped_sting)
        {
            if (string.IsNullOrEmpty(unescaped_sting)) { return ""; }
            // Only "\n" is escaped, so a "\r" in "\r\n" stays a raw character.
            return unescaped_sting.Replace("\n", @"\n");
        }

        public static string UnEscapeLineEndings(string escaped_sting)
        {
            if (string.IsNullOrEmpty(escaped_sting)) { return ""; }
            return escaped_sting.Replace(@"\n", "\n"); ;
        }

        public static string EscapeString(string unescaped_sting)
        {
            if (string.IsNullOrEmpty(unescaped_sting)) { return ""; }
            return Regex.Escape(unescaped_sting);
        }
        public static string UnEscapeString(string escaped_sting)
        {
            if (string.IsNullOrEmpty(escaped_sting)) { return ""; }
            return Regex.Unescape(escaped_sting);
        }

        //Sanatizes file names for all Illegal Characters: "*\/?:<>|"
        public static string SanitizeFileName(string name)
        {
            // The invalid characters are escaped so they can sit inside a regex character class.
            string regexSearch = Regex.Escape(new string(System.IO.Path.GetInvalidFileNameChars()));
            // The first branch also takes trailing dots, with any invalid characters before them,
            // so "a:b." becomes "a_b_".
            string regex = $"([{regexSearch}]*\\.+$)|([{regexSearch}]+)";

            return Regex.Replace(name, regex, "_");
        }

        #endregion Internal Methods
    }

    #endregion

}

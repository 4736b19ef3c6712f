/*
 * Converts SDK-derived values to strings and back. Locations and users are written as a display
 * name, the " -lu " delimiter and the uri, and GetInfoFromLocationString splits such text back
 * apart, also accepting a bare uri. User-entered record identifiers become either a numeric unique
 * id or a record number, chosen by CalculateIfFieldValueIsNumericURI. Other helpers release COM
 * objects and add a string Contains that takes a comparison type.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace PriraTor.Connectors.TrimNet.Library
{
    public static class CommonFunctions
    {
        private const string LOCATION_VALUE_DELIMITER = " -lu ";
        private const string DOCUMENT_REFERENCES_DELIMITER = "|+|+|";

        public static string JoinSecurityCaveats(SecurityCaveatInfo[] security_caveats)
        {
            var caveat_string = "";

            // A null or empty array yields an empty string; otherwise names are joined with "|||",
            // so caveats A and B become "A|||B".
            if (security_caveats != null && security_caveats.Length > 0)
            {
                var caveat_names = new string[security_caveats.Length];

                for (var index = 0; index < security_caveats.Length; ++index)
                {
                    var caveat = security_caveats[index];

                    caveat_names[index] = caveat.Name;
                }

                caveat_string = string.Join("|||", caveat_names);
            }

            return caveat_string;
        }
        public static string GetLocationString(LocationInfo location_info)
        {
            // Example: sort name "Finance" with uri 42 gives "Finance -lu 42", the form
            // GetInfoFromLocationString reads back.
            return location_info.SortName + LOCATION_VALUE_DELIMITER + location_info.Uri.ToString();
        }

        public static string GetUserString(LocationInfo user_info)
        {
            // Uses the full formatted name instead of the sort name, so splitting the result
            // returns that name in sort_name.
            return user_info.FullFormattedName + LOCATION_VALUE_DELIMITER + user_info.Uri.ToString();
        }

        /// <summary>
        /// Returns 0 when no uri can be parsed from the text.
        /// </summary>
        public static long GetUriFromLocationString(string location_data)
        {
            long uri;
            string sort_name;

            GetInfoFromLocationString(location_data, out sort_name, out uri);

            return uri;
        }

        public static void GetInfoFromLocationString(string location_data, out string sort_name, out long location_uri)
        {
            string[] location_split = location_data.Split(new string[] { LOCATION_VALUE_DELIMITER }, StringSplitOptions.None);

            // Defaults are set first so both outputs are assigned whichever branch runs. Text
            // holding the delimiter more than once splits into more than two parts and falls to
            // the bare-uri branch.
            sort_name = "";
            location_uri = 0;

            // The is the standard format UI lets a user select, this requires a sort name and uri to uniquely ID a user
            if (location_split.Length == 2)
            {
                sort_name = location_split[0];
                // A non-numeric second part leaves the uri at 0 while the name is kept.
                Int64.TryParse(location_split[1], out location_uri);
            }
            else
            {
                // Trim to still support the old format which required a uri only to uniquely ID a user
                Int64.TryParse(location_data, out location_uri);
                // Here the whole input serves as the name: "42" gives name "42" and uri 42, while
                // plain text gives that text and uri 0.
                sort_name = location_data;
            }
        }

        public static void ExtractRecordIdentifierFromValue(string input_value, out string record_number, out int unique_record_id)
        {
            bool uri_is_numeric = false;
            // The returned text replaces the input. "Annual report - 1234" continues as "1234", a
            // value with no marker comes back whole, and "A - B" comes back as "B", which becomes
            // the record number.
            input_value = CalculateIfFieldValueIsNumericURI(input_value, ref uri_is_numeric);
            if (uri_is_numeric)
            {
                Int32.TryParse(input_value, out unique_record_id);
                record_number = "";
            }
            else
            {
                record_number = input_value;
                unique_record_id = 0;
            }
        }

        /// <summary>
        /// For " - " input, a value with a separator counts as numeric only when the last part is
        /// a number.
        /// </summary>
        public static string CalculateIfFieldValueIsNumericURI(string field_value, ref bool uri_is_numeric)
        {
            string uri = "";
            Int64 output_value = 0;
            // The " - " form is checked first, so a value holding both " - " and "uri=" is split
            // on " - ".
            if (field_value.Contains(" - "))
            {
                string[] split_value = field_value.Split(new string[] { " - " }, StringSplitOptions.None);
                if (split_value.Length != 0)
                {
                    uri = split_value[split_value.GetUpperBound(0)];
                    uri_is_numeric = Int64.TryParse(uri, out output_value);
                    uri_is_numeric &= split_value.Length > 1;
                }
            }
            else if (field_value.ToLower().Contains("uri="))
            {
                // Splits on every "=" and takes the last part, so "URI=77" gives "77" as numeric;
                // matching ignores case through ToLower.
                string[] split_value = field_value.Split(new string[] { "=" }, StringSplitOptions.None);
                if (split_value.Length != 0)
                {
                    uri = split_value[split_value.GetUpperBound(0)];
                    uri_is_numeric = Int64.TryParse(uri, out output_value);
                    uri_is_numeric &= split_value.Length > 1;
                }
            }
            else
            {
                // Without either marker the value is returned unchanged and treated as a record
                // number.
                uri = field_value;
                uri_is_numeric = false;
            }

            return uri;
        }

        public static void ReleaseComObject(object com_object)
        {
            if (com_object != null)
            {
                // FinalReleaseComObject drops every runtime reference count on the wrapper at
                // once, and GC.Collect then forces a collection; a null argument does nothing.
                Marshal.FinalReleaseComObject(com_object);
                GC.Collect();
            }
        }

        public static bool Contains(this string source, string search_string, StringComparison compare_type)
        {
            // An empty search string matches at index 0, so it returns true.
            return source.IndexOf(search_string, compare_type) >= 0;
        }
    }
}

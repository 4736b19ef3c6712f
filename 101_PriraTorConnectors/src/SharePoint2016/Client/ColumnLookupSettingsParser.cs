/*
 * Converts ColumnLookupSettings to and from a single string whose fields are joined by ":::". Pack
 * writes four fields when neither content type value is set and six otherwise. Unpack chooses how
 * to read a string by its field count. Both sides must therefore keep the same order: folder URL,
 * folder root URL, column name, column ID, then content type ID and name.
 */
using System;
using System.Collections.Generic;

namespace PriraTor.Connectors.SharePoint2016.Client
{
    internal static class ColumnLookupSettingsParser
    {
        /// <summary>
        /// Converts the settings into a string.
        /// </summary>
        /// <param name="column_lookup">Column Lookup Setting.</param>
        /// <returns>Settings string.</returns>
        public static string Pack(ColumnLookupSettings column_lookup)
        {
            // If no content type information has been supplied then use the following
            if (string.IsNullOrEmpty(column_lookup.ContentTypeID) && string.IsNullOrEmpty(column_lookup.ContentTypeName))
            {
                // Four fields, e.g. "L:::R:::Title:::" followed by the column ID in Guid's default
                // hyphenated form.
                var settings = new List<string>();
                settings.Add(column_lookup.FolderURL);
                settings.Add(column_lookup.FolderRootURL);
                settings.Add(column_lookup.ColumnName);
                settings.Add(column_lookup.ColumnID.ToString());
                return string.Join(":::", settings);
            }

            // Otherwise use the following when content type has been supplied
            {
                // Used when either content type value is set; string.Join writes a null in the
                // other one as an empty field, so the string still has six fields.
                var settings = new List<string>();
                settings.Add(column_lookup.FolderURL);
                settings.Add(column_lookup.FolderRootURL);
                settings.Add(column_lookup.ColumnName);
                settings.Add(column_lookup.ColumnID.ToString());
                settings.Add(column_lookup.ContentTypeID);
                settings.Add(column_lookup.ContentTypeName);
                return string.Join(":::", settings);
            }
        }

        /// <summary>
        /// Converts a settings string into a ColumnLookupSettings object.
        /// </summary>
        /// <param name="column_lookup_string">Column lookup settings string.</param>
        /// <returns>Column Lookup Setting.</returns>
        public static ColumnLookupSettings Unpack(string column_lookup_string)
        {
            // Null, empty or whitespace input means there are no settings, and the method returns
            // null rather than an object.
            if (string.IsNullOrWhiteSpace(column_lookup_string))
            {
                return null;
            }

            try
            {
                var column_lookup = new ColumnLookupSettings();

                // StringSplitOptions.None keeps empty fields, so a six-field string with an empty
                // content type name still splits into six entries and matches the six-field case.
                string[] settings = column_lookup_string.Split(new string[] { ":::" }, StringSplitOptions.None);
                // A count other than 4 or 6 matches no case, and the returned object keeps its
                // defaults: null strings and an empty column ID.
                switch (settings.Length)
                {
                    // Old Format without Content Type
                    case 4: 
                        // In the four-field case the content type values are set to empty strings
                        // rather than left null, which is the form Pack treats as absent.
                        column_lookup.FolderURL = settings[0];
                        column_lookup.FolderRootURL = settings[1];
                        column_lookup.ColumnName = settings[2];
                        column_lookup.ColumnID = new Guid(settings[3]);
                        column_lookup.ContentTypeName = "";
                        column_lookup.ContentTypeID = "";
                        break;

                    // New Format with Content Type
                    case 6:                   
                        column_lookup.FolderURL = settings[0];
                        column_lookup.FolderRootURL = settings[1];
                        column_lookup.ColumnName = settings[2];
                        column_lookup.ColumnID = new Guid(settings[3]);
                        column_lookup.ContentTypeID = settings[4];
                        column_lookup.ContentTypeName = settings[5];
                        break;
                }

                return column_lookup;
            }
            catch (Exception ex)
            {
                // A bad Guid in the fourth field, or any other failure while filling the object,
                // is rethrown with the cause attached as the inner exception.
                throw new Exception("Column lookup settings incorrectly formatted - " + ex.Message, ex);
            }
        }
    }
}

/*
 * Converts a ColumnLookupSettings object to and from one string whose fields are joined by ":::".
 * Pack writes four fields, or six when a content type ID or name is set. Unpack reads the fields
 * back by their count and position.
 */
using System;

namespace PriraTor.Connectors.SharePointOnline.Client
{
  // data structure for storing multiple values needed for lookup controls
  internal class ColumnLookupSettings
  {
    public string FolderURL { get; set; }             // URL of list containing column
    public string FolderRootURL { get; set; }         // Root URL of current site
    public Guid ColumnID { get; set; }                // ID of column in SharePoint
    public string ColumnName { get; set; }            // Name of column
    public string ContentTypeID { get; set; }         // (optional)
    public string ContentTypeName { get; set; }       // (optional)

    public ColumnLookupSettings()
    {
    }
  }

  internal static class ColumnLookupSettingsParser
  {
    /// <summary>
    /// With no content type, the fields "a", "b", "c" and an ID give "a:::b:::c:::&lt;guid&gt;",
    /// four parts. If either content type field is set, two more parts follow: the ID, then the
    /// name.
    /// </summary>
    public static string Pack(ColumnLookupSettings column_lookup)
    {
      if (string.IsNullOrEmpty(column_lookup.ContentTypeID) && string.IsNullOrEmpty(column_lookup.ContentTypeName))
      {
        var packed_values = new System.Collections.Generic.List<string>
        {
          column_lookup.FolderURL,
          column_lookup.FolderRootURL,
          column_lookup.ColumnName,
          column_lookup.ColumnID.ToString()
        };
        return string.Join(":::", packed_values);
      }
      else
      {
        var packed_values = new System.Collections.Generic.List<string>
        {
          column_lookup.FolderURL,
          column_lookup.FolderRootURL,
          column_lookup.ColumnName,
          column_lookup.ColumnID.ToString(),
          column_lookup.ContentTypeID,
          column_lookup.ContentTypeName
        };
        return string.Join(":::", packed_values);
      }
    }

    public static ColumnLookupSettings Unpack(string column_lookup_string)
    {
      // A null or blank string yields null rather than an empty settings object.
      if (string.IsNullOrWhiteSpace(column_lookup_string)) return null;

      try
      {
        var result = new ColumnLookupSettings();
        // StringSplitOptions.None keeps empty segments, so an empty content type field still
        // counts toward six parts.
        var unpacked_values = column_lookup_string.Split(new string[] { ":::" }, StringSplitOptions.None);
        // A count other than 4 or 6 falls through, and the returned object keeps its defaults:
        // null strings and Guid.Empty.
        switch (unpacked_values.Length)
        {
          case 4:
            result.FolderURL = unpacked_values[0];
            result.FolderRootURL = unpacked_values[1];
            result.ColumnName = unpacked_values[2];
            result.ColumnID = new Guid(unpacked_values[3]);
            result.ContentTypeName = "";
            result.ContentTypeID = "";
            break;
          case 6:
            result.FolderURL = unpacked_values[0];
            result.FolderRootURL = unpacked_values[1];
            result.ColumnName = unpacked_values[2];
            result.ColumnID = new Guid(unpacked_values[3]);
            // The name is read from index 5 and the ID from index 4, matching the order Pack
            // writes them.
            result.ContentTypeName = unpacked_values[5];
            result.ContentTypeID = unpacked_values[4];
            break;
          default:
            break;
        }

        return result;
      }
      catch (Exception ex)
      {
        // A GUID parse failure is rethrown with a format message, and the original exception is
        // kept as the inner exception.
        throw new Exception("Column lookup settings incorrectly formatted - " + ex.Message, ex);
      }
    }
  }
}

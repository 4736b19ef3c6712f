/*
 * Loads the Select Emails view state from an ISettings store into typed properties and writes it
 * back. From reads each key, parsing the sort option by enum name and the column widths from a
 * comma-separated list. Save writes the sort option with ToString and joins the widths with
 * commas, so From reads a saved value back as the same value.
 */
using PriraTor.Connectors.Microsoft.Office365.Outlook.UI.SelectEmails.ViewModels;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.Extensions;
using PriraTor.Connectors.Sdk.UI;
using System;
using System.Linq;

namespace PriraTor.Connectors.Microsoft.Office365.Outlook.UI.SelectEmails.Common
{
  //helper class to convert view settings to/from base type
  public class SelectEmailsSettings
  {
    public const string SELECT_EMAILS_INCREMENTAL_LOAD = "SelectEmailsIncrementalLoad";
    public const string SELECT_EMAILS_SPLITTER_DISTANCE_ID = "SelectEmailsSplitterDistance";
    public const string SELECT_EMAILS_SORT_OPTION = "SelectEmailsSortOption";
    public const string SELECT_EMAILS_SORT_ASCENDING = "SelectEmailsSortAscending";
    public const string SELECT_EMAILS_COLUMN_WIDTHS = "SelectEmailsColumnWidths";
    public const string SELECT_EMAILS_FORM_POSITION = "SelectEmailsFormPosition";

    public bool IncrementalLoad { get; init;  }
    public int SplitterDistance { get; set; }
    public SortTypes SortOption { get; set; }
    public bool SortAscending { get; set; }
    public int[] ColumnWidths { get; set; }
    public WindowPosition FormPosition { get; set; }

    //parse settings into this view model object
    public static SelectEmailsSettings From(ISettings import_document_settings)
    {
      string sort_option = import_document_settings[SELECT_EMAILS_SORT_OPTION].Value;

      SortTypes sort_type = SortTypes.ByDate;
      Enum.TryParse(sort_option, out sort_type);

      // Column widths such as "120,80,200" become [120, 80, 200], and a blank or whitespace value
      // gives null. A non-numeric part makes int.Parse throw out of From, because only the form
      // position read below is guarded.
      SelectEmailsSettings s = new SelectEmailsSettings
      {
        IncrementalLoad = import_document_settings[SELECT_EMAILS_INCREMENTAL_LOAD].Checked,
        SplitterDistance = import_document_settings[SELECT_EMAILS_SPLITTER_DISTANCE_ID].ValueAsInt32(-1),
        SortOption = sort_type,
        SortAscending = import_document_settings[SELECT_EMAILS_SORT_ASCENDING].Checked,
        ColumnWidths = string.IsNullOrWhiteSpace(import_document_settings[SELECT_EMAILS_COLUMN_WIDTHS].Value) ? null : import_document_settings[SELECT_EMAILS_COLUMN_WIDTHS].Value.Split(',').Select(int.Parse).ToArray(),
        FormPosition = new WindowPosition()
      };

      // Any exception from reading the position is swallowed, so a bad position string does not
      // stop the other settings from loading.
      try
      {
        // An empty stored position leaves the default WindowPosition created above.
        if (!string.IsNullOrEmpty(import_document_settings[SELECT_EMAILS_FORM_POSITION].Value))
        {
          s.FormPosition.ReadFromString(import_document_settings[SELECT_EMAILS_FORM_POSITION].Value);
        }
      }
      catch
      {
      }

      return s;
    }

    //save settings from this object into Sdk settings object
    public void Save(ISettings import_document_settings)
    {
      import_document_settings[SELECT_EMAILS_SPLITTER_DISTANCE_ID].Value = SplitterDistance.ToString();
      import_document_settings[SELECT_EMAILS_SORT_OPTION].Value = SortOption.ToString();
      import_document_settings[SELECT_EMAILS_SORT_ASCENDING].Checked = SortAscending;
      // A null ColumnWidths is stored as an empty string, which From reads back as null.
      import_document_settings[SELECT_EMAILS_COLUMN_WIDTHS].Value = string.Join(",", ColumnWidths ?? []);
      import_document_settings[SELECT_EMAILS_FORM_POSITION].Value = FormPosition.WriteToString();
    }
  }
}

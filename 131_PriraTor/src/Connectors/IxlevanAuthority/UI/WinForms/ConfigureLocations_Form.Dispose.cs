/*
 * Edits a list of field-name pairs that travel as one delimited string, through a modal two-column
 * grid dialog. The caller passes the string and an XML config path to ShowDialog. The string is
 * parsed into grid rows, and only an OK close turns the rows back into a string through the ref
 * parameter. The Refresh button rebuilds the rows from the XML file at the stored path, mapping
 * each field name through a fixed name table. Every load and save step catches its own exceptions,
 * logs them and falls back to false or an empty string.
 */
#region

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using System.Xml;

using Microsoft.Extensions.Logging;

#endregion

namespace PriraTor.Connectors.IxlevanAuthority.UI.WinForms
{
  internal class ConfigureLocations_Form : Form
  {
    /// <summary>
    /// Separates one pair from the next, as in "A || x ||| B || y"; it must differ from the pair
    /// delimiter, and splitting on it first keeps the " || " inside each pair intact.
    /// </summary>
    const string FIELDS_DELIMITER = " ||| ";
    const string FIELD_PAIR_DELIMITER = " || ";
    const string NAR_ID_FIELD_DEFAULT = "[nar_num]";
    const string NAR_ID_FIELD_NAME = "idNumber";
    const string NAR_TYPE_PERSON = "Person";
    const string NAR_TYPE_ORGANISATION = "Organization";
    const string NAR_FIELD_TITLE = "TITLE";

    /// <summary>
    /// Must equal the Name given to the grid columns in InitializeComponent, because cells are
    /// looked up by these column names.
    /// </summary>
    const string TRIM_FIELD_COLUMN = "TRIMField_Column";
    const string AUTHORITY_FIELD_COLUMN = "AuthorityField_Column";

    readonly ILogger _logger;
    /// <summary>
    /// True only while SetupForm fills the grid, and reset in its finally block even when loading
    /// throws.
    /// </summary>
    private bool _isLoading;
    private IContainer components;
    private TableLayoutPanel Main_TableLayoutPanel;
    private GroupBox LocationSettings_GroupBox;
    private FlowLayoutPanel Buttons_FlowLayoutPanel;
    private Button Cancel_Button;
    private Button OK_Button;
    private TableLayoutPanel LocationSettings_TableLayoutPanel;
    private DataGridView LocationSettings_DataGridView;
    private DataGridViewTextBoxColumn TRIMField_Column;
    private DataGridViewTextBoxColumn AuthorityField_Column;
    private Button ImportConfigSettings_Button;
    private FlowLayoutPanel Actions_FlowLayoutPanel;
    /// <summary>
    /// Set by ShowDialog and read again each time Refresh imports the XML file.
    /// </summary>
    string _xmlConfigPath = "";

    public ConfigureLocations_Form(ILogger logger)
    {
      _logger = logger ?? throw new ArgumentNullException(nameof(logger));

      InitializeComponent();
    }

    /// <summary>
    /// Returns true and replaces locations_string only when the grid loaded and the user closed
    /// with OK. On Cancel or a failed load, the caller's string is left as it was.
    /// </summary>
    internal bool ShowDialog(string xml_config_path, ref string locations_string)
    {
      bool ret = false;

      _xmlConfigPath = xml_config_path;

      if (SetupForm(locations_string) && (ShowDialog() == DialogResult.OK))
      {
        locations_string = GetLocationsStringFromGrid();
        ret = true;
      }

      return ret;
    }

    private bool SetupForm(string locations_string)
    {
      try
      {
        _isLoading = true;

        // A parse failure is caught inside LoadLocationsToGrid and comes back as false, so the
        // dialog is then never shown.
        return LoadLocationsToGrid(locations_string);
      }
      catch (Exception ex)
      {
        _logger.LogWarning(ex, ex.ToString());

        return false;
      }
      finally
      {
        _isLoading = false;
      }
    }

    /// <summary>
    /// Builds the locations grid view based on the object passed in
    /// </summary>
    private bool LoadLocationsToGrid(string locations_string)
    {
      try
      {
        _logger.LogInformation("Loading settings from config string: " + locations_string);

        // Populate the DataGridView with the items from the locations string
        LocationSettings_DataGridView.Rows.Clear();

        // Make sure the string exists
        if (string.IsNullOrEmpty(locations_string))
        {
          // config string is missing
          return true;
        }

        // For example, "CITY || town ||| STATE || st" splits into "CITY || town" and "STATE ||
        // st", and each of these then splits into exactly two parts.
        string[] field_items = locations_string.Split(new string[] { FIELDS_DELIMITER }, StringSplitOptions.None);
        List<string> trim_fields_added = new List<string>();

        if (locations_string != null && locations_string.Length > 0)
        {
          for (int fieldIt = 0; fieldIt < field_items.Length; fieldIt++)
          {
            // split the array so that we only have two items (TRIM Field Name and Authority Field Name)
            string[] field_item = field_items[fieldIt].Split(new string[] { FIELD_PAIR_DELIMITER }, StringSplitOptions.None);
            // A piece with no " || " or with more than one gives a length other than 2 and aborts
            // the whole load. Rows added before that piece stay in the grid.
            if (field_item.Length == 2)
            {
              // Duplicates are checked on the text as written, before upper-casing, so "City" and
              // "CITY" both get rows. Only the first occurrence of an exact name is kept.
              if (!trim_fields_added.Contains(field_item[0]))
              {
                LocationSettings_DataGridView.Rows.Add();
                _logger.LogInformation("Adding field values: {0}", field_item[0], field_item[1]);
                // Rows.Add inserts before the grid's trailing empty new-row, so the row just added
                // sits at RowCount - 2 rather than RowCount - 1.
                LocationSettings_DataGridView.Rows[LocationSettings_DataGridView.RowCount - 2].Cells[TRIM_FIELD_COLUMN].Value = field_item[0].ToUpper();
                trim_fields_added.Add(field_item[0]);
                LocationSettings_DataGridView.Rows[LocationSettings_DataGridView.RowCount - 2].Cells[AUTHORITY_FIELD_COLUMN].Value = field_item[1];
              }
            }
            else
            {
              throw new ArgumentOutOfRangeException("Invalid field items array length");
            }
          }
        }
        else
        {
          throw new ArgumentNullException("Location string is null or missing");
        }

        return true;
      }
      catch (Exception ex)
      {
        _logger.LogWarning(ex, ex.ToString());

        return false;
      }
    }

    /// <summary>
    /// Returns the locations config string based on the values from the two-column grid
    /// </summary>
    /// <remarks>
    /// Format = TRIM Field Name 1 || Authority Field Name 1 ||| TRIM Field Name 2 || Authority Field Name 2
    /// </remarks>
    private string GetLocationsStringFromGrid()
    {
      try
      {
        string locations_string;
        // RowCount - 1 leaves out the trailing empty new-row. With two filled rows, RowCount is 3
        // and two items are built.
        string[] items = new string[this.LocationSettings_DataGridView.RowCount - 1];
        _logger.LogInformation("Building locations string");

        for (int i = 0; i < this.LocationSettings_DataGridView.RowCount - 1; i++)
        {
          // FormattedValue gives the display text, so a cell the user left blank becomes an empty
          // field rather than null.
          string trim_field = this.LocationSettings_DataGridView.Rows[i].Cells[TRIM_FIELD_COLUMN].FormattedValue.ToString();
          string authority_field = this.LocationSettings_DataGridView.Rows[i].Cells[AUTHORITY_FIELD_COLUMN].FormattedValue.ToString();

          items[i] = string.Format("{0}{1}{2}", trim_field, FIELD_PAIR_DELIMITER, authority_field);
        }

        // For rows (CITY, town) and (STATE, st) this yields "CITY || town ||| STATE || st". With
        // no rows it yields an empty string.
        locations_string = string.Join(FIELDS_DELIMITER, items);

        _logger.LogDebug("Locations String: " + locations_string);

        return locations_string;
      }
      catch (Exception ex)
      {
        _logger.LogWarning(ex, ex.ToString());

        return "";
      }
    }

    /// <summary>
    /// Builds the locations config string from an .xml Name and Address config file
    /// </summary>
    /// <remarks>
    /// Format = TRIM Field Name 1 || Authority Field Name 1 ||| TRIM Field Name 2 || Authority Field Name 2
    /// </remarks>
    private string GetLocationsStringFromXMLConfig(string xml_config_path)
    {
      try
      {
        string locations_string = "";

        // The extension check ignores case, so ".xml" and ".XML" both pass. A path that passes
        // must still exist on disk.
        if (Path.GetExtension(xml_config_path).Equals(".XML", StringComparison.CurrentCultureIgnoreCase))
        {
          if (File.Exists(xml_config_path))
          {
            _logger.LogDebug("Found XML File at: {0}", xml_config_path);

            // Load the xml file in as an xml document object
            XmlDocument document = new XmlDocument();
            // With no resolver, external DTDs and entities referenced by the file are not fetched
            // while it loads.
            document.XmlResolver = null;
            document.Load(xml_config_path);

            XmlNodeList contacts = document.GetElementsByTagName("NARContact");

            locations_string = "";
            foreach (XmlNode contact in contacts)
            {
              // Every NARContact element adds its own idNumber and TITLE pairs. With several
              // contacts these names repeat, and the duplicate check in LoadLocationsToGrid keeps
              // only the first contact's values.
              locations_string += string.Format("{0}{1}{2}{3}", NAR_ID_FIELD_NAME, FIELD_PAIR_DELIMITER, NAR_ID_FIELD_DEFAULT, FIELDS_DELIMITER);
              // The location-name value is wrapped in brackets, for example "TITLE || [Name]". A
              // contact without that element gives "TITLE || []".
              locations_string += string.Format("{0}{1}[{2}]{3}", NAR_FIELD_TITLE, FIELD_PAIR_DELIMITER, GetSingleNodeValue(contact, "TRIMLocationNameField"), FIELDS_DELIMITER);

              foreach (XmlNode field_node in contact.ChildNodes)
              {
                if (field_node.Name == "FieldMappings")
                {
                  // Each child of a FieldMappings element is read as one mapping; a missing
                  // TRIMField or AuthorityField becomes an empty string.
                  foreach (XmlNode field_mapping_node in field_node.ChildNodes)
                  {
                    string trim_field = TrimFieldNameToTrimPluginFieldName(GetSingleNodeValue(field_mapping_node, "TRIMField"));
                    string authority_field = GetSingleNodeValue(field_mapping_node, "AuthorityField");

                    locations_string += string.Format("{0}{1}{2}{3}", trim_field, FIELD_PAIR_DELIMITER, authority_field, FIELDS_DELIMITER);
                  }
                }
              }
            }
            // Removes the last " ||| " appended in the loop. It also strips any '|' or ' ' that
            // end the final authority value. With no contacts the result is empty, which later
            // clears the grid.
            locations_string = locations_string.TrimEnd(new char[] { '|', ' ' });

            _logger.LogInformation("NAR String: {0}", locations_string);
          }
          else
          {
            throw new ArgumentException(string.Format("Invalid Name and Address type provided. Must be one of '{0}' or '{1}'", NAR_TYPE_PERSON, NAR_TYPE_ORGANISATION));
          }
        }
        else
        {
          throw new ArgumentException("Locations Config file must be a valid .XML file");
        }

        return locations_string;
      }
      catch (Exception ex)
      {
        // Returning an empty string here still reaches LoadLocationsToGrid, so a failed import
        // leaves the grid cleared.
        _logger.LogWarning(ex, ex.ToString());

        return "";
      }
    }

    /// <summary>
    /// Matches exact, case-sensitive names: "Home Address" gives "STREETADDRESS", and "Title" gives
    /// "HONORIFIC". Any other name is upper-cased as it stands, so "Middle Name" gives "MIDDLE
    /// NAME".
    /// </summary>
    private static string TrimFieldNameToTrimPluginFieldName(string field_name)
    {
      string plugin_field_name;

      switch (field_name)
      {
        case "EmailAddress":
          {
            plugin_field_name = "EMAILADDRESS";
            break;
          }
        case "Home Address":
          {
            plugin_field_name = "STREETADDRESS";
            break;
          }
        case "City":
          {
            plugin_field_name = "CITY";
            break;
          }
        case "State":
          {
            plugin_field_name = "STATE";
            break;
          }
        case "Postcode":
          {
            plugin_field_name = "POSTCODE";
            break;
          }
        case "Country":
          {
            plugin_field_name = "COUNTRY";
            break;
          }
        case "Region":
          {
            plugin_field_name = "REGION";
            break;
          }
        case "Internal":
          {
            plugin_field_name = "INTERNAL";
            break;
          }
        case "IdNumber":
          {
            plugin_field_name = "IDNUMBER";
            break;
          }
        case "Title":
          {
            plugin_field_name = "HONORIFIC";
            break;
          }
        case "Initials":
          {
            plugin_field_name = "INITIALS";
            break;
          }
        case "First Names":
          {
            plugin_field_name = "GIVENNAMES";
            break;
          }
        case "Surname":
          {
            plugin_field_name = "SURNAME";
            break;
          }
        case "Business Phone":
          {
            plugin_field_name = "BUSINESSPHONE";
            break;
          }
        case "Mobile Phone":
          {
            plugin_field_name = "MOBILE";
            break;
          }
        case "Home Phone":
          {
            plugin_field_name = "HOMEPHONE";
            break;
          }
        case "Fax":
          {
            plugin_field_name = "FAX";
            break;
          }
        case "Date Of Birth":
          {
            plugin_field_name = "DOB";
            break;
          }
        case "Sex Description":
          {
            plugin_field_name = "GENDER";
            break;
          }
        case "Organization Name":
          {
            plugin_field_name = "COMPANYNAME";
            break;
          }
        default:
          {
            plugin_field_name = field_name.ToUpper();
            break;
          }
      }

      return plugin_field_name;
    }

    /// <summary>
    /// node_name is used as an XPath relative to parent_node, so only the first matching child
    /// counts. A missing node gives an empty string, never null.
    /// </summary>
    private static string GetSingleNodeValue(XmlNode parent_node, string node_name)
    {
      XmlNode node = parent_node.SelectSingleNode(node_name);

      if (node == null)
      {
        return "";
      }

      return node.InnerText;
    }

    private void SelectXmlConfigFile()
    {
      // Reloading replaces all current rows, including any edits the user made, with the contents
      // of the file at _xmlConfigPath.
      LoadLocationsToGrid(GetLocationsStringFromXMLConfig(_xmlConfigPath));
    }

    private void ImportConfigSettings_Button_Click(object sender, EventArgs e)
    {
      SelectXmlConfigFile();
    }

    private void LocationType_ComboBox_SelectedIndexChanged(object sender, EventArgs e)
    {
      if (!_isLoading)
      {
        SelectXmlConfigFile();
      }
    }

    /// <summary>
    /// Disposes the designer container only on explicit disposal, then lets Form release its own
    /// resources.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// The OK and Cancel buttons carry DialogResult values, so clicking either closes the modal
    /// dialog with that result. That result is what ShowDialog checks before it writes the string
    /// back. AcceptButton makes Enter act as OK.
    /// </summary>
    private void InitializeComponent()
    {
      OK_Button = new Button();
      Main_TableLayoutPanel = new TableLayoutPanel();
      LocationSettings_GroupBox = new GroupBox();
      LocationSettings_TableLayoutPanel = new TableLayoutPanel();
      LocationSettings_DataGridView = new DataGridView();
      TRIMField_Column = new DataGridViewTextBoxColumn();
      AuthorityField_Column = new DataGridViewTextBoxColumn();
      Buttons_FlowLayoutPanel = new FlowLayoutPanel();
      Cancel_Button = new Button();
      Actions_FlowLayoutPanel = new FlowLayoutPanel();
      ImportConfigSettings_Button = new Button();
      Main_TableLayoutPanel.SuspendLayout();
      LocationSettings_GroupBox.SuspendLayout();
      LocationSettings_TableLayoutPanel.SuspendLayout();
      ((ISupportInitialize)LocationSettings_DataGridView).BeginInit();
      Buttons_FlowLayoutPanel.SuspendLayout();
      Actions_FlowLayoutPanel.SuspendLayout();
      SuspendLayout();
      // 
      // OK_Button
      // 
      OK_Button.AutoSize = true;
      OK_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
      OK_Button.DialogResult = DialogResult.OK;
      OK_Button.Location = new System.Drawing.Point(232, 3);
      OK_Button.MinimumSize = new System.Drawing.Size(95, 35);
      OK_Button.Name = "OK_Button";
      OK_Button.Size = new System.Drawing.Size(95, 35);
      OK_Button.TabIndex = 0;
      OK_Button.Text = "&OK";
      OK_Button.UseVisualStyleBackColor = true;
      // 
      // Main_TableLayoutPanel
      // 
      Main_TableLayoutPanel.AutoSize = true;
      Main_TableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
      Main_TableLayoutPanel.ColumnCount = 2;
      Main_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
      Main_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
      Main_TableLayoutPanel.Controls.Add(LocationSettings_GroupBox, 0, 0);
      Main_TableLayoutPanel.Controls.Add(Buttons_FlowLayoutPanel, 1, 1);
      Main_TableLayoutPanel.Controls.Add(Actions_FlowLayoutPanel, 0, 1);
      Main_TableLayoutPanel.Dock = DockStyle.Fill;
      Main_TableLayoutPanel.Location = new System.Drawing.Point(0, 0);
      Main_TableLayoutPanel.Name = "Main_TableLayoutPanel";
      Main_TableLayoutPanel.RowCount = 2;
      Main_TableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
      Main_TableLayoutPanel.RowStyles.Add(new RowStyle());
      Main_TableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
      Main_TableLayoutPanel.Size = new System.Drawing.Size(544, 432);
      Main_TableLayoutPanel.TabIndex = 0;
      // 
      // LocationSettings_GroupBox
      // 
      LocationSettings_GroupBox.AutoSize = true;
      LocationSettings_GroupBox.AutoSizeMode = AutoSizeMode.GrowAndShrink;
      Main_TableLayoutPanel.SetColumnSpan(LocationSettings_GroupBox, 2);
      LocationSettings_GroupBox.Controls.Add(LocationSettings_TableLayoutPanel);
      LocationSettings_GroupBox.Dock = DockStyle.Fill;
      LocationSettings_GroupBox.Location = new System.Drawing.Point(3, 3);
      LocationSettings_GroupBox.Name = "LocationSettings_GroupBox";
      LocationSettings_GroupBox.Size = new System.Drawing.Size(538, 379);
      LocationSettings_GroupBox.TabIndex = 0;
      LocationSettings_GroupBox.TabStop = false;
      LocationSettings_GroupBox.Text = "Location Settings";
      // 
      // LocationSettings_TableLayoutPanel
      // 
      LocationSettings_TableLayoutPanel.AutoSize = true;
      LocationSettings_TableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
      LocationSettings_TableLayoutPanel.ColumnCount = 2;
      LocationSettings_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
      LocationSettings_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
      LocationSettings_TableLayoutPanel.Controls.Add(LocationSettings_DataGridView, 0, 3);
      LocationSettings_TableLayoutPanel.Dock = DockStyle.Fill;
      LocationSettings_TableLayoutPanel.Location = new System.Drawing.Point(3, 17);
      LocationSettings_TableLayoutPanel.Name = "LocationSettings_TableLayoutPanel";
      LocationSettings_TableLayoutPanel.RowCount = 4;
      LocationSettings_TableLayoutPanel.RowStyles.Add(new RowStyle());
      LocationSettings_TableLayoutPanel.RowStyles.Add(new RowStyle());
      LocationSettings_TableLayoutPanel.RowStyles.Add(new RowStyle());
      LocationSettings_TableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
      LocationSettings_TableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
      LocationSettings_TableLayoutPanel.Size = new System.Drawing.Size(532, 359);
      LocationSettings_TableLayoutPanel.TabIndex = 0;
      // 
      // LocationSettings_DataGridView
      // 
      LocationSettings_DataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
      LocationSettings_DataGridView.Columns.AddRange(new DataGridViewColumn[] { TRIMField_Column, AuthorityField_Column });
      LocationSettings_TableLayoutPanel.SetColumnSpan(LocationSettings_DataGridView, 2);
      LocationSettings_DataGridView.Dock = DockStyle.Fill;
      LocationSettings_DataGridView.Location = new System.Drawing.Point(3, 3);
      LocationSettings_DataGridView.Name = "LocationSettings_DataGridView";
      LocationSettings_DataGridView.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.AutoSizeToDisplayedHeaders;
      LocationSettings_DataGridView.Size = new System.Drawing.Size(526, 353);
      LocationSettings_DataGridView.TabIndex = 0;
      // 
      // TRIMField_Column
      // 
      TRIMField_Column.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
      TRIMField_Column.HeaderText = "TRIM Field Name";
      TRIMField_Column.Name = TRIM_FIELD_COLUMN;
      // 
      // AuthorityField_Column
      // 
      AuthorityField_Column.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
      AuthorityField_Column.HeaderText = "Authority Field Name";
      AuthorityField_Column.Name = AUTHORITY_FIELD_COLUMN;
      // 
      // Buttons_FlowLayoutPanel
      // 
      Buttons_FlowLayoutPanel.AutoSize = true;
      Buttons_FlowLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
      Buttons_FlowLayoutPanel.Controls.Add(Cancel_Button);
      Buttons_FlowLayoutPanel.Controls.Add(OK_Button);
      Buttons_FlowLayoutPanel.Dock = DockStyle.Fill;
      Buttons_FlowLayoutPanel.FlowDirection = FlowDirection.RightToLeft;
      Buttons_FlowLayoutPanel.Location = new System.Drawing.Point(110, 388);
      Buttons_FlowLayoutPanel.Name = "Buttons_FlowLayoutPanel";
      Buttons_FlowLayoutPanel.Size = new System.Drawing.Size(431, 41);
      Buttons_FlowLayoutPanel.TabIndex = 2;
      // 
      // Cancel_Button
      // 
      Cancel_Button.AutoSize = true;
      Cancel_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
      Cancel_Button.DialogResult = DialogResult.Cancel;
      Cancel_Button.Location = new System.Drawing.Point(333, 3);
      Cancel_Button.MinimumSize = new System.Drawing.Size(95, 35);
      Cancel_Button.Name = "Cancel_Button";
      Cancel_Button.Size = new System.Drawing.Size(95, 35);
      Cancel_Button.TabIndex = 1;
      Cancel_Button.Text = "&Cancel";
      Cancel_Button.UseVisualStyleBackColor = true;
      // 
      // Actions_FlowLayoutPanel
      // 
      Actions_FlowLayoutPanel.AutoSize = true;
      Actions_FlowLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
      Actions_FlowLayoutPanel.Controls.Add(ImportConfigSettings_Button);
      Actions_FlowLayoutPanel.Dock = DockStyle.Fill;
      Actions_FlowLayoutPanel.Location = new System.Drawing.Point(3, 388);
      Actions_FlowLayoutPanel.Name = "Actions_FlowLayoutPanel";
      Actions_FlowLayoutPanel.Size = new System.Drawing.Size(101, 41);
      Actions_FlowLayoutPanel.TabIndex = 1;
      // 
      // ImportConfigSettings_Button
      // 
      ImportConfigSettings_Button.AutoSize = true;
      ImportConfigSettings_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
      ImportConfigSettings_Button.Location = new System.Drawing.Point(3, 3);
      ImportConfigSettings_Button.MinimumSize = new System.Drawing.Size(95, 35);
      ImportConfigSettings_Button.Name = "ImportConfigSettings_Button";
      ImportConfigSettings_Button.Size = new System.Drawing.Size(95, 35);
      ImportConfigSettings_Button.TabIndex = 0;
      ImportConfigSettings_Button.Text = "&Refresh";
      ImportConfigSettings_Button.UseVisualStyleBackColor = true;
      ImportConfigSettings_Button.Click += ImportConfigSettings_Button_Click;
      // 
      // ConfigureLocations_Form
      // 
      AcceptButton = OK_Button;
      AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
      AutoScaleMode = AutoScaleMode.Font;
      ClientSize = new System.Drawing.Size(544, 432);
      Controls.Add(Main_TableLayoutPanel);
      Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      Name = "ConfigureLocations_Form";
      Text = "Configure Locations";
      Main_TableLayoutPanel.ResumeLayout(false);
      Main_TableLayoutPanel.PerformLayout();
      LocationSettings_GroupBox.ResumeLayout(false);
      LocationSettings_GroupBox.PerformLayout();
      LocationSettings_TableLayoutPanel.ResumeLayout(false);
      ((ISupportInitialize)LocationSettings_DataGridView).EndInit();
      Buttons_FlowLayoutPanel.ResumeLayout(false);
      Buttons_FlowLayoutPanel.PerformLayout();
      Actions_FlowLayoutPanel.ResumeLayout(false);
      Actions_FlowLayoutPanel.PerformLayout();
      ResumeLayout(false);
      PerformLayout();
    }
  }
}

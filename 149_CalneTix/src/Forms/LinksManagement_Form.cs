/*
 * Edits a list of record links that is passed in and out as one delimited string.
 * ShowLinksManagementForm stores the caller's settings and calls SetupForm, which builds the grid
 * columns and parses the incoming string into rows of key, description and container. Add Link
 * either browses for a record in the pathway application or creates a customer service request
 * there. Both paths build a description with GetLinkDescription and add a row through AddRow,
 * which rejects duplicate keys. When the dialog closes with OK, GridItemsToLinkString turns the
 * rows back into the same format and collects their primary keys.
 */
using PriraTor.PluginUtils.Common;
using PriraTor.PluginUtils.Forms;
using CalneTix.Pathway;
using CalneTix.Pathway.DocMetaData;
using CalneTix.Pathway.Queries;
using CalneTix.Pathway.Schema;
using CalneTix.Plugin;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Text.RegularExpressions;

namespace CalneTix.Forms
{
  internal partial class LinksManagement_Form : BaseForm
  {
    /// <summary>
    /// Used to show and hide the external application and to run its selection, metadata and info
    /// calls.
    /// </summary>
    private PathwayConnector _pathway; 
    private List<string> _entityTypes;
    private string _linkRecordType;
    private FieldMap _fieldMap;
    private List<string> _primaryKeys;
    private Connection _connection;

    /// <summary>
    /// When true, Add Link first asks whether to link an existing record or create a customer
    /// service request.
    /// </summary>
    private bool _showLinkTypePrompt;


    /// <summary>
    /// Records are joined by "##", the parts of a record by "||", and each field's name and value
    /// by "::". For example, "A/B/5||T||7||Pathway Primary Key::A/B/5||Pathway Container::7".
    /// </summary>
    private const string RECORD_DELIMITER = "##";
    private const string RECORD_PART_DELIMITER = "||"; 
    private const string FIELD_DELIMITER = "::";

    /// <summary>
    /// Column names that SetupForm creates and that every Cells lookup uses, so they must match.
    /// </summary>
    private const string ITEM_KEY_COLUMN = "ItemKey_Column";
    private const string LINK_DESCRIPTION_COLUMN = "LinkDescription_Column";
    private const string CONTAINER_COLUMN = "Container_Column";

    internal LinksManagement_Form(Connection connection, PathwayConnector pathway)
      : base(connection.PluginSettings, connection.PluginLogger)
    {
      _connection = connection;
      _pathway = pathway; 
      InitializeComponent();
    }
       
    /// <summary>
    /// links_string and primary_keys are overwritten only on OK; on Cancel the caller's values stay
    /// unchanged.
    /// </summary>
    internal DialogResult ShowLinksManagementForm(List<string> entity_types, string link_record_type, FieldMap field_map, bool allow_create_customer_service_request, ref string links_string, ref List<string> primary_keys)
    {
      _entityTypes = entity_types;
      _fieldMap = field_map;
      _linkRecordType = link_record_type;
      _showLinkTypePrompt = allow_create_customer_service_request;

      // Must run before ShowDialog because it creates the grid columns that the rows and the OK
      // handling rely on.
      SetupForm(links_string);

      if (ShowDialog() == DialogResult.OK)
      {
        links_string = GridItemsToLinkString();
        primary_keys = _primaryKeys;
      }

      return DialogResult;

    }

    /// <summary>
    /// Rebuilds _primaryKeys from scratch and returns one record per grid row. For example, key
    /// "A/B/5", record type "T" and an empty container give "A/B/5||T||||Pathway Primary
    /// Key::A/B/5||Pathway Container::".
    /// </summary>
    private string GridItemsToLinkString()
    {
      var sb = new StringBuilder();
      _primaryKeys = new List<string>();
      if (Links_DataGridView.Rows.Count > 0)
      {
        for (var i = 0; i < Links_DataGridView.Rows.Count; i++)
        {
          var row = Links_DataGridView.Rows[i];
          // A row with a null first cell adds no record, but the "##" that follows it is still
          // written; SetupForm drops the empty record this produces.
          if (row.Cells[0].Value != null)
          {
            var pk = row.Cells[ITEM_KEY_COLUMN].FormattedValue.ToString();
            _primaryKeys.Add(pk);
            var link_description = row.Cells[LINK_DESCRIPTION_COLUMN].FormattedValue.ToString(); 

            var container = row.Cells[CONTAINER_COLUMN].FormattedValue.ToString();
           
            // The first three parts are positional: key, record type, container. SetupForm reads
            // parts 0 and 2 and searches the named fields after them for the description.
            sb.Append(pk + RECORD_PART_DELIMITER);
            sb.Append(_linkRecordType + RECORD_PART_DELIMITER);
            sb.Append(container + RECORD_PART_DELIMITER);

            sb.AppendFormat("Pathway Primary Key{0}{1}{2}", FIELD_DELIMITER, pk, RECORD_PART_DELIMITER);
            sb.AppendFormat("Pathway Container{0}{1}{2}", FIELD_DELIMITER, container, RECORD_PART_DELIMITER);
            if(!String.IsNullOrEmpty(link_description))
            {
              sb.AppendFormat("Pathway Description{0}{1}{2}", FIELD_DELIMITER, link_description, RECORD_PART_DELIMITER);
            }

          }
          // Removes the trailing "||" left by the last field. Earlier records end in "##", so
          // trimming the whole builder only affects the current record.
          var trimmed = sb.ToString().TrimEnd('|');
          sb.Clear().Append(trimmed);
          // The delimiter goes between records, never after the last one.
          if (i < Links_DataGridView.Rows.Count - 1)
          {
            sb.Append(RECORD_DELIMITER);
          }
        }
      }

      return sb.ToString();
    }

    private void AddLink_Button_Click(object sender, EventArgs e)
    {
      if (_showLinkTypePrompt)
      {
        using (var dlg = new LinkType_Dialog(_connection))
        {
          LinkType link_type;
          if (dlg.ShowLinkTypeDialog(out link_type) == DialogResult.OK)
          {
            switch (link_type)
            {
              case LinkType.RecordLink:
                BrowseForLink(); 
                break;
              case LinkType.CustomerService:
                CreateCustomerServiceRequest(); 
                break;
            }
          }
        }
      }
      else
      {
        BrowseForLink();
      }
    }

    /// <summary>
    /// Returns 1 after a row is added. Returns -1 when the user cancels (null result) or on any
    /// exception, which is logged. The returned key is split on '/' into module, entity and primary
    /// key. A key with fewer than three parts throws and ends up in the catch.
    /// </summary>
    private int CreateCustomerServiceRequest()
    {
      try
      {
        _pathway.ShowApplication(); 
        var ref_value = _pathway.CreateCustomerServiceRequestInteractive();

        if (ref_value == null)
          return -1; 

        var csr_key = ref_value.Value; 
        var pk_parts = csr_key.Split(new[] { '/' });

        var description = GetLinkDescription(pk_parts[0], pk_parts[1], pk_parts[2]);
        // A customer service request link gets an empty container.
        AddRow(csr_key, description, "");
         
        return 1;
      }
      catch (Exception ex)
      {
        _pluginLogger.LogException(ex);
        return -1;
      }
      finally
      {
        // Runs on every path, including the early return and the exception, so the application is
        // always hidden again.
        _pathway.HideApplication();
      }
    }

    private void SetupForm(string link_string)
    {
      // Blank entity type names are dropped. A null list stays null, which ArrayUtil.Length is
      // relied on to count as zero.
      var entity_types = _entityTypes?
        .Where(i => !string.IsNullOrEmpty(i))?
        .ToArray();

      bool trim_container;
      // With entity types, the combo box is shown with the first type selected and the container
      // column is hidden. Without them, the cleared combo box has SelectedIndex -1, so
      // BrowseForLink uses the DOCSelect branch and the container column is shown.
      if (ArrayUtil.Length(entity_types) > 0)
      {
        FormUtil.FillComboBox(EntityTypes_ComboBox, entity_types, true, false);
        
        if (EntityTypes_ComboBox.Items.Count > 0)
        {
          EntityTypes_ComboBox.SelectedIndex = 0;
        }

        EntityTypes_ComboBox.Visible = true;

        trim_container = false; 
      }
      else
      {
        EntityTypes_ComboBox.Visible = false;
        EntityTypes_ComboBox.Items.Clear();

        trim_container = true; 
      }

      Links_DataGridView.Columns.Add(ITEM_KEY_COLUMN, "Item Key");
      Links_DataGridView.Columns[ITEM_KEY_COLUMN].AutoSizeMode = DataGridViewAutoSizeColumnMode.DisplayedCells;

      Links_DataGridView.Columns.Add(LINK_DESCRIPTION_COLUMN, "Description");
      Links_DataGridView.Columns[LINK_DESCRIPTION_COLUMN].AutoSizeMode = DataGridViewAutoSizeColumnMode.DisplayedCells;

      Links_DataGridView.Columns.Add(CONTAINER_COLUMN, "Container");
      Links_DataGridView.Columns[CONTAINER_COLUMN].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
      
      Links_DataGridView.Columns[CONTAINER_COLUMN].Visible = trim_container;

      if (!string.IsNullOrEmpty(link_string))
      {
        var records = link_string.Split(new[] { RECORD_DELIMITER }, StringSplitOptions.RemoveEmptyEntries);

        foreach (var link in records)
        { 
          // The split stops at four parts so that part 3 keeps every named field. For example,
          // "K||T||C||Pathway Description::Foo" gives key K, container C and description Foo.
          var record_parts = link.Split(new[] { RECORD_PART_DELIMITER }, 4, StringSplitOptions.None).ToArray();
          
          // A record with fewer than four parts is logged and skipped rather than failing the
          // form.
          if (record_parts.Length == 4)
          {
            var link_key = record_parts[0];
            var container = record_parts[2]; 

            var item_parts = record_parts[3].Split(new[] { RECORD_PART_DELIMITER }, StringSplitOptions.RemoveEmptyEntries);

            var link_description = "";
            foreach (var item_part in item_parts)
            {
              var name_value = item_part.Split(new[] { FIELD_DELIMITER }, StringSplitOptions.RemoveEmptyEntries);

              // The first "Pathway Description" field wins; with none, the description stays
              // empty.
              if(name_value[0] == "Pathway Description")
              {
                link_description = name_value[1];
                break;
              }
            }

            Links_DataGridView.Rows.Add(new object[] { link_key, link_description, container });
          }
          else
          {
            _connection.PluginLogger.LogInfoNormal("Link string is formatted incorrectly and will be ignored: " + link);
          }
        }
      }
    }

    /// <summary>
    /// Prefers a module matching both ID and entity name, falls back to the first matching ID
    /// alone, and compares both case-insensitively in the current culture.
    /// </summary>
    private bool FindModuleById(string module_id, string entity_name, out Module link_module)
    {
      link_module = _fieldMap.Modules.FirstOrDefault(module => string.Equals(module.ID, module_id, StringComparison.CurrentCultureIgnoreCase) && string.Equals(module.EntityName, entity_name, StringComparison.CurrentCultureIgnoreCase));

      if (link_module == null)
      {
        link_module = _fieldMap.Modules.FirstOrDefault(module => string.Equals(module.ID, module_id, StringComparison.CurrentCultureIgnoreCase)); 
      }

      return link_module != null;
    }


    /// <summary>
    /// Fetches the record's document metadata and fills each bracketed placeholder in the module's
    /// LinkDescription template with the matching field's value. For example, "[Title] - [Ref]"
    /// runs the queries "Title" and "Ref". primary_key must parse as an int, or int.Parse throws to
    /// the caller's catch.
    /// </summary>
    private string GetLinkDescription(string module_id, string entity_name, string primary_key)
    {
      IDocumentMetaDataFieldQuery document_metadata_field_query;

      _pluginLogger.LogInfoNormal("Fetching document metadata: ModuleId={0}, EntityName={1}; PrimaryKey: {2}", module_id, entity_name, primary_key);

      var primary_key_id = int.Parse(primary_key);

      var hReturn = _pathway.Application.DOCMetaData("DOCUMENT", module_id, entity_name, ref primary_key_id);

      _pathway.Application.GetResult(ref hReturn, out string document_metadata);
           
      _pluginLogger.LogInfoDetail("Metadata string: {0}", document_metadata); 
       
      Module module_definition = null;
      var description = ""; 

      if (FindModuleById(module_id, entity_name, out module_definition))
      {
        _pluginLogger.LogInfoNormal("Found module definition: Name='" + module_definition.Name + "' Description=" + module_definition.LinkDescription);

        var metadata_factory = new DocumentMetaDataFieldQueryFactory(_pathway, module_definition, _pluginLogger);
        document_metadata_field_query = metadata_factory.Create(document_metadata);

        if (!string.IsNullOrEmpty(module_definition.LinkDescription))
        {
          description = Regex.Replace(module_definition.LinkDescription, @"\[[^\]]*\]", (match) =>
          {
            _pluginLogger.LogInfoNormal("Replacing placeholder match: " + match.Value);

            var query = match.Value.Trim(new[] { '[', ']' });
            return document_metadata_field_query.QueryValue(query); 
          });
        }
      }

      // Covers a missing module, an empty template, or placeholders that all resolved to empty
      // text; the application's info string is used instead, with '|' turned into spaces.
      if (string.IsNullOrEmpty(description))
      {
        // Grab default description 
        var return_code = _pathway.Application.InfoForm(module_id, entity_name, primary_key);
        _pluginLogger.LogInfoNormal("Retrieving default record description");

        _pathway.Application.GetResult(ref return_code, out string info_string);

        description = info_string.Replace("|", " ");
      }

      return description;
    }

    /// <summary>
    /// Rejects a key already in the grid, compared case-insensitively, with a warning and no new
    /// row. The third argument is stored in the container column.
    /// </summary>
    private void AddRow(string link_key, string link_description, string trim_container)
    {
      foreach (DataGridViewRow existing_row in Links_DataGridView.Rows)
      {
        var cell_value = existing_row.Cells[ITEM_KEY_COLUMN].Value as string;
        if (cell_value != null && cell_value.Equals(link_key, StringComparison.CurrentCultureIgnoreCase))
        {
          MessageBox.Show(this, link_key + " is already linked", "Duplicate Entity Link", MessageBoxButtons.OK, MessageBoxIcon.Warning);
          return;
        }
      }

      var row_index = Links_DataGridView.Rows.Add();

      var row = Links_DataGridView.Rows[row_index];

      row.Cells[ITEM_KEY_COLUMN].Value = link_key;
      row.Cells[LINK_DESCRIPTION_COLUMN].Value = link_description;
      row.Cells[CONTAINER_COLUMN].Value = trim_container;
    }

    /// <summary>
    /// Returns -1 on a missing lookup, an empty selection result or an exception, and otherwise
    /// returns 1, even when the first branch added no row.
    /// </summary>
    private int BrowseForLink()
    {
      _pathway.ShowApplication();

      try
      {
        if (EntityTypes_ComboBox.SelectedIndex > -1)
        {
          var entity_type = EntityTypes_ComboBox.Text;

          _pluginLogger.LogInfoNormal("Getting entity lookup details for: {0}", entity_type);
          // The selected combo text must match an EntityLookups name, case-insensitively.
          var entity_lookup_details = EntityLookups.Items.FirstOrDefault(i => string.Equals(i.Name, entity_type, StringComparison.CurrentCultureIgnoreCase));

          if (entity_lookup_details == null)
          {
            _pluginLogger.LogWarnNormal("Could not find entity type lookup details for '{0}'", entity_type);

            MessageBox.Show(string.Format("Could not find entity type lookup details for '{0}'", entity_type), 
                            "",
                            MessageBoxButtons.OK, 
                            MessageBoxIcon.Error);

            return -1;
          }

          _pluginLogger.LogInfoNormal("Executing SelectEntity: ModuleId={0}; EntityName={1}", entity_lookup_details.ModuleId, entity_lookup_details.EntityName);
          var hReturn = _pathway.Application.SelectEntity(entity_lookup_details.ModuleId, entity_lookup_details.EntityName, 1, "");
          var result = _pathway.GetApplicationResult(ref hReturn, 200);

          if (string.IsNullOrEmpty(result))
          {
            _pluginLogger.LogWarnNormal("SelectEntity() failed with error - " + _pathway.Application.GetError(ref hReturn));
            return -1;
          }

          // The key is built only if the handle is positive and the first item and its primary key
          // column can both be read. Any failed step quietly adds nothing.
          if (hReturn > 0)
          {
            var item_1 = "";
            _connection.PluginLogger.LogInfoNormal("Getting item 1 from result: {0}", result);
            if (_pathway.Application.GetItem(out item_1, result, 1) > 0)
            {
              var primary_key = "";
              _connection.PluginLogger.LogInfoNormal("Getting value for column {0}", entity_lookup_details.PrimaryKeyName);
              if (_pathway.Application.GetItemID(out primary_key, item_1, entity_lookup_details.PrimaryKeyName) > 0)
              {
                // Key format "module/entity/primarykey", the same format
                // CreateCustomerServiceRequest splits on '/'.
                var link_key = string.Format("{0}/{1}/{2}", entity_lookup_details.ModuleId, entity_lookup_details.EntityName, primary_key);

                var description = GetLinkDescription(entity_lookup_details.ModuleId, entity_lookup_details.EntityName, primary_key);

                var trim_container = "";
                AddRow(link_key, description, trim_container);
              }
            }
          }
        }
        else
        {
          _pluginLogger.LogInfoNormal("Executing DOCSelect");
          var hReturn = _pathway.Application.DOCSelect();
          var result = _pathway.GetApplicationResult(ref hReturn, 200);

          if (string.IsNullOrEmpty(result))
          {
            _pluginLogger.LogWarnNormal("DOCSelect() failed with error - " + _pathway.Application.GetError(ref hReturn));
            return -1;
          }

          _connection.PluginLogger.LogInfoNormal(string.Format("Getting entity properties from result: {0}", result));

          // DOCSelect returns the module, entity, primary key and container record number as named
          // items. Here the container number becomes the row's container value.
          _pathway.Application.GetItemID(out string module, result, "MODULE");
          _pathway.Application.GetItemID(out string entity, result, "ENTITY");
          _pathway.Application.GetItemID(out string tpk, result, "TPK");
          _pathway.Application.GetItemID(out string trim_container, result, "CONTRECNUM");

          var link_key = string.Format("{0}/{1}/{2}", module, entity, tpk);

          var description = GetLinkDescription(module, entity, tpk);

          AddRow(link_key, description, trim_container);
        }
       
        return 1;
      }
      catch (Exception ex)
      {
        _pluginLogger.LogException(ex);
        return -1;
      }
      finally
      {
        // Hides the external application and brings this form back to the front after the user was
        // working in that application.
        _pathway.HideApplication();
        Activate();
      }
    }

    private void DeleteLink_Button_Click(object sender, EventArgs e)
    {
      if (Links_DataGridView.SelectedRows.Count > 0)
      {
        // Goes from last to first so that removing a row, which changes SelectedRows, does not
        // shift the entries not yet visited.
        for (var i = Links_DataGridView.SelectedRows.Count - 1; i >= 0; i--)
        {
          Links_DataGridView.Rows.RemoveAt(Links_DataGridView.SelectedRows[i].Index);
        }
      }
    }
  }
}

using PriraTor.PluginUtils.Forms;
using CalneTix.Pathway.Schema;
using CalneTix.Plugin;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace CalneTix.Forms
{
    /// <summary>
    /// Form used to surface for browsing and selecting Pathway fields 
    /// </summary>
    internal partial class FieldBrowse_Form : BaseForm
    {
        /// <summary>
        /// Holds the caller's map object; UpdateFieldMap clears and refills its lists in place.
        /// </summary>
        private FieldMap _fieldMap = null;
        private List<string> _selectedFieldIds = null;
        /// <summary>
        /// Set while the grid is being built, and UpdateFieldMap changes nothing while it is true.
        /// The row and cell handlers do not read it.
        /// </summary>
        private bool _loadingGrid = false;
        /// <summary>
        /// Rows added by LoadDataGrid also raise RowsAdded, so this is already true once any row
        /// has been loaded.
        /// </summary>
        private bool _rowsChanged = false;

        //Grid column names
        private const string SELECTED_FIELDS_COLUMN = "SelectedFields_Column";
        private const string MODULE_NAME_COLUMN = "ModuleName_Column";
        private const string MODULE_ID_COLUMN = "ModuleID_Column";
        private const string ENTITY_NAME_COLUMN = "EntityName_Column";
        private const string FIELD_NAME_COLUMN = "FieldName_Column";
        private const string FIELD_ID_COLUMN = "FieldID_Column";

        /// <summary>
        /// Structure of the fields details extracted from the grid and used to create the fieldmap
        /// </summary>
        struct FieldDetails
        {
            /// <summary>
            /// Being a struct, FieldDetails compares by value across all five fields, which the
            /// Except call in UpdateFieldMap relies on: two leftover rows with the same five values
            /// are saved as one field.
            /// </summary>
            public string ModuleName;
            public string ModuleID;
            public string EntityName;
            public string FieldName;
            public string FieldId;
        }

        /// <summary>
        /// Form constructor
        /// </summary>
        /// <param name="connection"></param>
        internal FieldBrowse_Form(Connection connection) : base(connection.PluginSettings, connection.PluginLogger)
        {
            InitializeComponent();
        }

        /// <summary>
        /// Form constructor
        /// </summary>
        public FieldBrowse_Form()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Show this form
        /// </summary>
        /// <param name="field_map">Saved field mapping</param>
        /// <param name="selected_field_ids">Selected field IDs</param>
        /// <returns>Form result of ok (field_map and selected_field_ids updated with user selection) or cancelled (no updates made)
        /// </returns>
        internal DialogResult ShowFieldBrowseForm(ref FieldMap field_map, ref List<string> selected_field_ids)
        {
            _fieldMap = field_map;
            _selectedFieldIds = selected_field_ids;
            
            SetupForm();

            DialogResult res = ShowDialog();
            // The ref arguments are reassigned only on OK, so Cancel and Abort leave the caller's
            // variables as passed.
            if (res == DialogResult.OK)
            {
                selected_field_ids = GetSelectedFieldIDs();
                field_map = _fieldMap;
            }

            return res;
        }

        /// <summary>
        /// Extract a list of selected field ids
        /// </summary>
        /// <returns></returns>
        private List<string> GetSelectedFieldIDs()
        {
            List<string> field_ids = new List<string>();

            try
            {
                //Extract a list of fields that are selected
                foreach (DataGridViewRow row in Main_DataGridView.Rows)
                {
                    // A null Value covers the placeholder row and cells never set; the cast
                    // assumes the check column holds a bool.
                    if (row.Cells[SELECTED_FIELDS_COLUMN].Value != null && (bool)row.Cells[SELECTED_FIELDS_COLUMN].Value)
                    {
                        // Empty IDs are skipped, and repeats are dropped by an exact,
                        // case-sensitive match, unlike the case-insensitive matching used when
                        // loading.
                        if (!string.IsNullOrEmpty(row.Cells[FIELD_ID_COLUMN].FormattedValue.ToString()) && !field_ids.Contains(row.Cells[FIELD_ID_COLUMN].FormattedValue.ToString()))
                        {
                            field_ids.Add(row.Cells[FIELD_ID_COLUMN].FormattedValue.ToString());
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // On failure the IDs gathered so far are returned.
                _pluginLogger.LogException(ex);
            }

            return field_ids;
        }

        /// <summary>
        /// Load the form values and data grid values
        /// </summary>
        private void SetupForm()
        {
            SetupDataGrid();
            LoadDataGrid();
        }

        /// <summary>
        /// Setup the data grid settings
        /// </summary>
        private void SetupDataGrid()
        {
            _loadingGrid = true;

            // Columns are added in this order: check, module name, module ID, entity name, field
            // name, field ID. The object arrays in LoadDataGrid rely on that order.
            Main_DataGridView.Rows.Clear();
            Main_DataGridView.Columns.Clear();

            //Add checkbox for row selection
            DataGridViewCheckBoxColumn selected_fields = new DataGridViewCheckBoxColumn();
            selected_fields.Name = SELECTED_FIELDS_COLUMN;
            selected_fields.AutoSizeMode = DataGridViewAutoSizeColumnMode.DisplayedCellsExceptHeader;
            selected_fields.HeaderText = "";
            Main_DataGridView.Columns.Add(selected_fields);

            //Add fields columns
            Main_DataGridView.Columns.Add(MODULE_NAME_COLUMN, "Module Name");
            Main_DataGridView.Columns[MODULE_NAME_COLUMN].AutoSizeMode = DataGridViewAutoSizeColumnMode.DisplayedCells;

            Main_DataGridView.Columns.Add(MODULE_ID_COLUMN, "Module ID");
            Main_DataGridView.Columns[MODULE_ID_COLUMN].AutoSizeMode = DataGridViewAutoSizeColumnMode.DisplayedCells;

            Main_DataGridView.Columns.Add(ENTITY_NAME_COLUMN, "Entity Name");
            Main_DataGridView.Columns[ENTITY_NAME_COLUMN].AutoSizeMode = DataGridViewAutoSizeColumnMode.DisplayedCells;

            Main_DataGridView.Columns.Add(FIELD_NAME_COLUMN, "Field Name");
            Main_DataGridView.Columns[FIELD_NAME_COLUMN].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;

            Main_DataGridView.Columns.Add(FIELD_ID_COLUMN, "Field ID");
            Main_DataGridView.Columns[FIELD_ID_COLUMN].AutoSizeMode = DataGridViewAutoSizeColumnMode.DisplayedCells;

            _loadingGrid = false;
        }

        /// <summary>
        /// Load the field mapping
        /// </summary>
        private void LoadDataGrid()
        {
            try
            {
                _loadingGrid = true;

                // With no map, no rows are added, not even for the selected IDs.
                if (_fieldMap != null)
                {
                    // Add fields from the fieldmap
                    foreach (Field field in _fieldMap.Fields)
                    {
                        // Top-level fields go under the name "Common" with a blank module ID and
                        // entity. UpdateFieldMap matches this exact, case-sensitive text to put
                        // them back in Fields.
                        Main_DataGridView.Rows.Add(new object[] { false, "Common", "", "", field.TRIMField, field.PathwayColumn });
                    }

                    // Add fields from each modules in the fieldmap
                    foreach (var module in _fieldMap.Modules)
                    {
                        foreach (Field field in module.Fields)
                        {
                            Main_DataGridView.Rows.Add(new object[] { false, module.Name, module.ID, module.EntityName, field.TRIMField, field.PathwayColumn });
                        }
                    }

                    // Add rows for selected field ids that are not in the fieldmap
                    foreach (var field_id in _selectedFieldIds)
                    {
                        // _selectedFieldIds must not be null here; a null list throws, is logged,
                        // and leaves every row unticked.
                        bool found = false;
                        foreach (DataGridViewRow row in Main_DataGridView.Rows)
                        {
                            if (row.Cells[FIELD_ID_COLUMN].FormattedValue.ToString().Equals(field_id, StringComparison.CurrentCultureIgnoreCase))
                            {
                                found = true;
                                break;
                            }
                        }

                        if (!found)
                        {
                           // These rows have an empty module name, so on save they match no module
                           // and fall through to the migration loop in UpdateFieldMap.
                           Main_DataGridView.Rows.Add(new object[] { true, "", "", "", "", field_id });
                        }
                    }


                    // Ticks are set last, so every row whose ID matches a selected ID ignoring
                    // case is ticked, including the same ID under several modules. Setting Value
                    // raises CellValueChanged.
                    foreach (DataGridViewRow row in Main_DataGridView.Rows)
                    {
                        row.Cells[SELECTED_FIELDS_COLUMN].Value = _selectedFieldIds.Any(f => f.Equals(row.Cells[FIELD_ID_COLUMN].FormattedValue.ToString(), StringComparison.CurrentCultureIgnoreCase));
                    }
                }
            }
            catch (Exception ex)
            {
                _pluginLogger.LogException(ex);
            }
            finally
            {
                _loadingGrid = false;
            }
        }

        private void Main_DataGridView_RowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
        {
            _rowsChanged = true;
        }

        private void Main_DataGridView_RowsRemoved(object sender, DataGridViewRowsRemovedEventArgs e)
        {
            _rowsChanged = true;
        }

        private bool UpdateFieldMap()
        {
            List<Field> saved_fields = null;
            List<Module> saved_modules = null;
            List<List<Field>> saved_module_fields = null;
            List<string> saved_module_ids = null;

            try
            {
                _pluginLogger.LogInfoNormal("Loading Grid = {0}", _loadingGrid);

                // While the grid is loading nothing is changed and true is returned.
                if (!_loadingGrid)
                {
                    // Get a list of field details from the grid to handle delete modules or entities
                    var grid_field_details_list = ExtractFieldDetailsFromGrid();

                    // Build a list of correct field map
                    List<FieldDetails> field_map_details_list = new List<FieldDetails>();

                    // Keep the current map contents so they can be put back if the rebuild fails
                    saved_fields = _fieldMap.Fields.ToList();
                    saved_modules = _fieldMap.Modules.ToList();
                    saved_module_fields = saved_modules.Select(m => m.Fields?.ToList()).ToList();
                    saved_module_ids = saved_modules.Select(m => m.ID).ToList();

                    // Clear the fieldmap
                    _fieldMap.Fields.Clear();

                    // Add common fields back to the multi value field name field
                    var common_field_details = grid_field_details_list.Where(f => f.ModuleName == "Common");
                    // Only rows whose module name is exactly "Common" count here; any other
                    // spelling is treated as a module name.
                    _pluginLogger.LogInfoDetail("Common fields count: {0}", common_field_details.Count());

                    // Track all the items that were processed and saved
                    field_map_details_list.AddRange(common_field_details);

                    foreach (var common_field in common_field_details)
                    {
                        Field field = new Field();
                        field.TRIMField = common_field.FieldName;
                        field.PathwayColumn = common_field.FieldId;

                        _fieldMap.Fields.Add(field);
                    }

                    // Clear each module's fields
                    foreach (Module module in _fieldMap.Modules)
                    {
                        // Existing modules must have a non-null Fields list; a null one throws,
                        // and the dialog then returns Abort. If two modules share a name ignoring
                        // case, each gets every row for that name.
                        module.Fields.Clear();

                        var module_fields = grid_field_details_list.Where(f => f.ModuleName.Equals(module.Name, StringComparison.CurrentCultureIgnoreCase));

                        // Track all the items that were processed and saved
                        field_map_details_list.AddRange(module_fields);

                        foreach (var module_field in module_fields)
                        {
                            Field field = new Field();
                            field.TRIMField = module_field.FieldName;
                            field.PathwayColumn = module_field.FieldId;

                            module.Fields.Add(field);
                        }
                    }


                    // Migrate the unsaved items to their respective known modules or add as new modules (this should be only from future configuration data as no other entries being will an unknown module)
                    foreach (var field_detail in grid_field_details_list.Except(field_map_details_list).OrderBy(f => f.ModuleName))
                    {
                        // Create a module entry if it doesn't exist
                        if (!_fieldMap.Modules.Any(m => m.Name.Equals(field_detail.ModuleName, StringComparison.CurrentCultureIgnoreCase)))
                        {
                            // A new module takes its ID and entity name from the first leftover
                            // row for that name. OrderBy is stable, so rows with the same module
                            // name keep their grid order.
                            Module module = new Module();
                            module.Name = field_detail.ModuleName;
                            module.ID = field_detail.ModuleID;
                            module.EntityName = field_detail.EntityName;

                            _pluginLogger.LogInfoNormal("Adding module entry '{0}'", module.Name);
                            _fieldMap.Modules.Add(module);
                        }

                        // Verify the modules ID is set
                        var module_entry = _fieldMap.Modules.Where(m => m.Name.Equals(field_detail.ModuleName, StringComparison.CurrentCultureIgnoreCase)).FirstOrDefault();
                        if (string.IsNullOrEmpty(module_entry.ID))
                        {
                            // An existing module with no ID takes it from the row.
                            module_entry.ID = field_detail.ModuleID;
                        }

                        // Verify the fields is not null
                        if (module_entry.Fields == null)
                        {
                            module_entry.Fields = new List<Field>();
                        }

                        if (module_entry != null)
                        {
                            Field field = new Field();
                            field.TRIMField = field_detail.FieldName;
                            field.PathwayColumn = field_detail.FieldId;
                            module_entry.Fields.Add(field);
                        }
                        else
                        {
                            _pluginLogger.LogWarnSevere("Field '{0}:{1}' could not be saved to module '{2}'", field_detail.FieldName, field_detail.FieldId, field_detail.ModuleName);
                        }
                    }
                    
                }
                // False is returned only when an exception was logged.
                return true;
            }
            catch (Exception ex)
            {
                _pluginLogger.LogException(ex);
                if (saved_module_ids != null)
                {
                    // Put the map back as it was before the rebuild started
                    _fieldMap.Fields.Clear();
                    _fieldMap.Fields.AddRange(saved_fields);
                    _fieldMap.Modules.Clear();
                    for (int i = 0; i < saved_modules.Count; i++)
                    {
                        Module module = saved_modules[i];
                        module.ID = saved_module_ids[i];
                        if (saved_module_fields[i] == null)
                        {
                            module.Fields = null;
                        }
                        else
                        {
                            module.Fields.Clear();
                            module.Fields.AddRange(saved_module_fields[i]);
                        }
                        _fieldMap.Modules.Add(module);
                    }
                }
                return false;
            }
        }

        private List<FieldDetails> ExtractFieldDetailsFromGrid()
        {
            List<FieldDetails> field_details_list = new List<FieldDetails>();

            try
            {
                // Build a union of the current grid items loaded, grid is editted by user this will be the known entries
                foreach (DataGridViewRow row in Main_DataGridView.Rows)
                {
                    //Ensure it's not the placeholder row
                    if ((row != null) && (row.Cells[MODULE_NAME_COLUMN].Value != null))
                    {
                        // Rows for selected IDs missing from the map hold an empty module name
                        // rather than null, so they are kept.
                        FieldDetails field_details = new FieldDetails();
                        field_details.ModuleName = row.Cells[MODULE_NAME_COLUMN].FormattedValue.ToString();
                        field_details.ModuleID = row.Cells[MODULE_ID_COLUMN].FormattedValue.ToString();
                        field_details.EntityName = row.Cells[ENTITY_NAME_COLUMN].FormattedValue.ToString();
                        field_details.FieldName = row.Cells[FIELD_NAME_COLUMN].FormattedValue.ToString();
                        field_details.FieldId = row.Cells[FIELD_ID_COLUMN].FormattedValue.ToString();

                        field_details_list.Add(field_details);
                    }
                }

            }
            catch (Exception ex)
            {
                // On failure the rows read so far are returned, and UpdateFieldMap rebuilds the
                // map from that partial list.
                _pluginLogger.LogException(ex);
            }

            return field_details_list;
        }

        private void OK_Button_Click(object sender, EventArgs e)
        {
            _pluginLogger.LogInfoNormal("OK Button clicked");

            // When no change was recorded the dialog stays open, because OK_Button has no
            // DialogResult of its own.
            if (_rowsChanged)
            {
                _pluginLogger.LogInfoNormal("Rows Changed");
                if (UpdateFieldMap())
                {
                    this.DialogResult = DialogResult.OK;
                }
                else
                {
                    this.DialogResult = DialogResult.Abort;
                }
            }
        }

        private void Main_DataGridView_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            _rowsChanged = true;
        }
    }
}

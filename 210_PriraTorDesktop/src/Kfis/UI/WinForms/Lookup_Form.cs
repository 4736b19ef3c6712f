/*
 * Runs a dialog for editing the lookup tables held in the application's shared CSV-backed lookup
 * cache. It lets the user pick, create, copy, rename, delete, import and export whole lookups, and
 * add, alter and drop their columns. The constructor picks a table editor from the configured
 * backing database. That editor opens each lookup as a DataTable bound to the grid and writes grid
 * edits back, after which the cache saves that table. The handlers share _dataTable and
 * _currentColumn, and _refreshHold makes the combo-box and column-panel handlers skip their work
 * while code is changing the list or rebinding the grid. Most actions follow the same order:
 * commit or save pending edits, change the cache, then call ShowLookup to rebind the grid to a
 * fresh table.
 */
using System.Data;
using PriraTor.Data.CsvDb;
using PriraTor.Desktop.Data.CsvDb;
using PriraTor.Desktop.UI.WinForms;
using Microsoft.Extensions.Logging;

namespace PriraTor.Desktop.Kfis.UI.WinForms;

internal class Lookup_Form : FenveTia
{
    /// <summary>
    /// Grid column index shown in the Column Details panel when the grid has no current cell; -1
    /// means none, which makes RefreshColumnInformation clear the panel. Delete Column and Apply
    /// Changes act on this index.
    /// </summary>
    private int _currentColumn = -1;
    /// <summary>
    /// Table currently bound to the grid; null until the first lookup is shown. ShowLookup replaces
    /// and disposes it on every reload.
    /// </summary>
    private DataTable? _dataTable;
    /// <summary>
    /// Shared lookup cache from the app context; it supplies the lookup names and does create,
    /// copy, rename, delete, import, export, load and per-table save.
    /// </summary>
    private readonly CsvDatabase _lookupsCache;
    private readonly CsvDbTableEditor _lookupsEditor;
    /// <summary>
    /// Handlers that check IsOnHold (lookup selection and column-panel refresh) do nothing while a
    /// token from GrabToken is held, so programmatic list refills and rebinds don't trigger a save
    /// and reload partway through.
    /// </summary>
    private readonly ProcessingHold _refreshHold = new();

    public Lookup_Form(PriraTor.Core.Common.AppContext app_context, Microsoft.Extensions.Logging.ILogger logger) : base(app_context, logger)
    {
        InitializeComponent();
        _lookupsCache = app_context.Lookups;

        // Both Sqlite settings get the Sqlite editor; any other setting falls through to the
        // Access editor.
        switch (app_context.AppConfig.LookupsBackingDatabase)
        {
            case PriraTor.Configuration.Models.LookupsBackingDatabase.Sqlite:
            case PriraTor.Configuration.Models.LookupsBackingDatabase.SqliteWithoutSaving:
                _lookupsEditor = new CsvDbSqliteTableEditor(_lookupsCache);
                break;
            default:
                _lookupsEditor = new CsvDbAccessTableEditor(_lookupsCache);
                break;
        }
    }

    internal void ShowLookupsEditor(IWin32Window? owner)
    {
        // SetupForm is passed in as the setup callback and returns false if anything during setup
        // throws.
        ShowOIDialog(owner, SetupForm);
    }

    /// <summary>
    /// Setting the combo selection here raises SelectedIndexChanged, which saves, loads the lookup
    /// through ShowLookup and refreshes the panel. Only after that does the grid have columns, so
    /// the first-cell selection and panel refresh must come afterwards.
    /// </summary>
    private bool SetupForm()
    {
        try
        {
            FillLookups_ComboBox();
            Type_ComboBox.Items.AddRange(_lookupsEditor.AvailableColumnTypeNames.ToArray());

            // The last edited lookup is restored only while it still exists; if it was deleted or
            // renamed, the first name in the sorted list is used instead.
            if (!string.IsNullOrEmpty(_appContext.AppConfig.LastEditedLookup) && Lookups_ComboBox.Items.Contains(_appContext.AppConfig.LastEditedLookup))
            {
                Lookups_ComboBox.SelectedItem = _appContext.AppConfig.LastEditedLookup;
            }
            else if (Lookups_ComboBox.Items.Count > 0)
            {
                Lookups_ComboBox.SelectedIndex = 0;
            }

            if (Lookup_GridView.ColumnCount > 0 && Lookup_GridView.RowCount > 0)
            {
                Lookup_GridView.CurrentCell = Lookup_GridView[0, 0];
            }

            RefreshColumnInformation();
            EnableControlsIfThereAreLookups();
            // With the hidden primary key column counted, more than two grid columns means a
            // delete still leaves at least one visible column.
            DeleteColumn_Button.Enabled = Lookup_GridView.ColumnCount > 2;
            return true;
        }
        catch (Exception e)
        {
            _logger.LogError("{ex}", e);
        }

        return false;
    }

    private void ShowLookup(string lookup_name)
    {
        // The token is held for the whole method so that setting SelectedItem and changing
        // DataSource don't re-enter the selection and panel handlers.
        using var hold = _refreshHold.GrabToken();

        try
        {
            _logger.LogInformation("Show Lookup '" + lookup_name + "'");

            // SelectedItem is only assigned when it differs, so a load started by the combo box
            // itself doesn't reselect the same item.
            if ((Lookups_ComboBox.SelectedItem == null) ||
                (Lookups_ComboBox.SelectedItem.ToString() != lookup_name))
            {
                Lookups_ComboBox.SelectedItem = lookup_name;
            }

            _appContext.AppConfig.LastEditedLookup = lookup_name;

            // The grid is unbound before the old table is disposed, so it is never bound to a
            // disposed table; the new table is bound last.
            var old_table = _dataTable;
            _dataTable = _lookupsEditor.OpenTable(lookup_name);
            Lookup_GridView.DataSource = null;
            old_table?.Dispose();
            Lookup_GridView.DataSource = _dataTable;

            // The editor's key column stays in the table but is hidden in the grid, so it can't be
            // edited.
            if (Lookup_GridView.Columns.Contains(_lookupsEditor.PrimaryKeyColumnName))
            {
                Lookup_GridView.Columns[_lookupsEditor.PrimaryKeyColumnName].Visible = false;
            }

            // With the default add-row enabled, one grid row is just the empty new-row, meaning
            // the table has no data and no current cell. The panel then falls back to the
            // second-to-last column; for example, a ColumnCount of 4 gives _currentColumn 2.
            if (Lookup_GridView.RowCount == 1 && Lookup_GridView.ColumnCount > 1)
            {
                _currentColumn = Lookup_GridView.ColumnCount - 2;
            }

            DeleteColumn_Button.Enabled = Lookup_GridView.ColumnCount > 2;
        }
        catch (Exception ex)
        {
            // Load failures are logged together with the lookup name, and the grid keeps whatever
            // binding it had before the exception.
            _logger.LogError("{ex}", ex);
            _logger.LogError(lookup_name);
        }
    }

    /// <summary>
    /// Returns true when there is nothing to save or the save worked, and false only when something
    /// throws. The editor first writes the table back, then the cache saves that table by name.
    /// </summary>
    private bool SaveAnyTableChanges()
    {
        try
        {
            if ((_dataTable != null) && HasChanges(_dataTable))
            {
                _lookupsEditor.SaveTableChanges(_dataTable);
                SaveBackingTable(_dataTable.TableName);
            }
            return true;
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
            return false;
        }
    }

    private void SaveBackingTable(string table_name)
    {
        _lookupsCache.Save(table_name);
    }

    /// <summary>
    /// Any row that is added, modified or deleted counts as a change. The final Select also looks
    /// at rows in the Deleted state only.
    /// </summary>
    private static bool HasChanges(DataTable data_table)
    {
        foreach (DataRow row in data_table.Rows)
        {
            if(row.RowState != DataRowState.Unchanged)
            {
                return true;
            }
        }
        return data_table.Select(string.Empty, string.Empty, DataViewRowState.Deleted).Any();
    }

    #region Event Handlers

    /// <summary>
    /// Pending editor changes for the current table are rejected on every close. OK saves before
    /// closing, so only edits left unsaved are discarded (Cancel or the window close box). An empty
    /// name is passed when no table is loaded.
    /// </summary>
    private void Lookup_Form_FormClosing(object sender, FormClosingEventArgs e)
    {
        try
        {
            _lookupsEditor.RejectChanges(_dataTable?.TableName ?? string.Empty);
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
    }

    private void Lookups_ComboBox_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Skipped while on hold or when the list is empty. The outgoing lookup is saved before
        // switching so its edits aren't lost.
        if ((Lookups_ComboBox.Items.Count > 0) && (!_refreshHold.IsOnHold))
        {
            SaveAnyTableChanges();
            ShowLookup(Lookups_ComboBox.SelectedItem?.ToString() ?? string.Empty);
            RefreshColumnInformation();
        }
    }

    private void Lookup_GridView_CurrentCellChanged(object sender, EventArgs e)
    {
        RefreshColumnInformation();
    }

    /// <summary>
    /// Fills the Name and Type fields from the current cell's column. If there is no current cell
    /// it uses the remembered _currentColumn, and otherwise it clears the fields and disables Apply
    /// Changes. The type name comes from the editor's mapping of the DataTable column's DataType,
    /// found through the grid column's DataPropertyName.
    /// </summary>
    private void RefreshColumnInformation()
    {
        try
        {
            if (!_refreshHold.IsOnHold)
            {
                if (Lookup_GridView.CurrentCell != null)
                {
                    Name_TextBox.Text = Lookup_GridView.CurrentCell.OwningColumn.DataPropertyName;
                    Type_ComboBox.Text = _lookupsEditor.ColumnTypeNameForType(_dataTable!.Columns[Lookup_GridView.CurrentCell.OwningColumn.DataPropertyName]!.DataType);

                    _currentColumn = Lookup_GridView.CurrentCell.ColumnIndex;
                    ApplyChanges_Button.Enabled = true;
                }
                else if (_currentColumn >= 0)
                {
                    Name_TextBox.Text = Lookup_GridView.Columns[_currentColumn].DataPropertyName;
                    Type_ComboBox.Text = _lookupsEditor.ColumnTypeNameForType(_dataTable!.Columns[Lookup_GridView.Columns[_currentColumn].DataPropertyName]!.DataType);

                    ApplyChanges_Button.Enabled = true;
                }
                else
                {
                    Name_TextBox.Text = string.Empty;
                    Type_ComboBox.SelectedIndex = -1;
                    ApplyChanges_Button.Enabled = false;
                }

                ShowWarningLabel();
            }
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
    }

    private void AddColumn_Button_Click(object sender, EventArgs e)
    {
        try
        {
            // A cell still being edited is committed first so that SaveAnyTableChanges sees its
            // value.
            if (Lookup_GridView.IsCurrentCellDirty)
            {
                Lookup_GridView.CommitEdit(DataGridViewDataErrorContexts.Commit);
            }

            SaveAnyTableChanges();

            // The name comes from ColumnNameToAdd and the type from the Type box text. The backing
            // table is then saved and the grid reloaded so it shows the new schema.
            _lookupsEditor.AddColumn(_dataTable, ColumnNameToAdd(), Type_ComboBox.Text);

            SaveBackingTable(_dataTable.TableName);

            ShowLookup(Lookups_ComboBox.SelectedItem?.ToString() ?? string.Empty);

            // Moves to the second-to-last grid column in the current row; for example, with 5
            // columns that is index 3.
            Lookup_GridView.CurrentCell = Lookup_GridView[(Lookup_GridView.Columns.Count - 2), CurrentRow];
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
            // After a failure the lookup is reloaded so the grid matches whatever actually reached
            // the cache.
            ShowLookup(Lookups_ComboBox.SelectedItem?.ToString() ?? string.Empty);
        }
    }

    /// <summary>
    /// Uses the typed name if it is not blank and not already a column. Otherwise it generates
    /// "Column N", starting N at the current column count; for example, with 3 columns and "Column
    /// 3" already taken, it returns "Column 4".
    /// </summary>
    public string ColumnNameToAdd()
    {
        if (string.IsNullOrWhiteSpace(Name_TextBox.Text) || _dataTable.Columns.Contains(Name_TextBox.Text))
        {
            int col = _dataTable.Columns.Count;

            while (_dataTable.Columns.Contains($"Column {col}"))
            {
                col++;
            }

            return $"Column {col}";
        }
        else
        {
            return Name_TextBox.Text;
        }
    }

    /// <summary>
    /// Falls back to row 0 when the grid has no current row.
    /// </summary>
    private int CurrentRow => Lookup_GridView.CurrentRow?.Index ?? 0;

    private void DeleteColumn_Button_Click(object sender, EventArgs e)
    {
        try
        {
            // Deleting is refused unless the table has more than two columns and the remembered
            // grid column maps to a table column.
            if (_dataTable is { Columns.Count: > 2 } && _dataTable.Columns.Contains(Lookup_GridView.Columns[_currentColumn].Name))
            {
                int goto_col = _currentColumn;
                SaveAnyTableChanges();

                // The drop runs under the hold so that grid events raised while the schema changes
                // don't refresh the panel against a half-updated table.
                using (_refreshHold.GrabToken())
                {
                    _lookupsEditor.DropColumn(_dataTable, Lookup_GridView.Columns[_currentColumn].Name);
                }

                SaveBackingTable(_dataTable.TableName);
                ShowLookup(Lookups_ComboBox.SelectedItem?.ToString() ?? string.Empty);

                // After the reload, the cursor moves to the first visible column at or right of
                // the old index; if there is none, it moves to the rightmost visible column. For
                // example, if reloaded columns are [A, B, key(hidden)] and the old index was 2,
                // the key is skipped, the index reaches 3, and the reverse scan picks 1. If no
                // column is visible, FirstOrDefault yields 0.
                while (goto_col < Lookup_GridView.Columns.Count && Lookup_GridView.Columns[goto_col].Visible == false)
                {
                    goto_col++;
                }

                if (goto_col >= Lookup_GridView.Columns.Count)
                {
                    goto_col = Enumerable.Range(0, Lookup_GridView.Columns.Count).Reverse().FirstOrDefault(i => Lookup_GridView.Columns[i].Visible);
                }

                Lookup_GridView.CurrentCell = Lookup_GridView[goto_col, CurrentRow];
                DeleteColumn_Button.Enabled = _dataTable.Columns.Count > 2;
            }
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
    }

    /// <summary>
    /// Renames and/or retypes the column at _currentColumn using the Name and Type fields, then
    /// reloads and puts the cursor back on the same column index in the current row.
    /// </summary>
    private void ApplyChanges_Button_Click(object sender, EventArgs e)
    {
        try
        {
            var current_col = _currentColumn;
            string old_name = Lookup_GridView.Columns[current_col].DataPropertyName;

            if (old_name == Name_TextBox.Text && Type_ComboBox.Text == _lookupsEditor.ColumnTypeNameForType(_dataTable.Columns[old_name].DataType))
            {
                // Nothing is really changing
                return;
            }

            // A change that only alters letter case (for example, "code" to "Code") is allowed
            // even though Contains finds the existing column.
            bool new_name_is_case_change = old_name.Equals(Name_TextBox.Text, StringComparison.CurrentCultureIgnoreCase);
            if (!_dataTable.Columns.Contains(Name_TextBox.Text) | new_name_is_case_change)
            {
                SaveAnyTableChanges();

                _lookupsEditor.AlterColumn(_dataTable, old_name, Name_TextBox.Text, Type_ComboBox.Text);

                SaveBackingTable(_dataTable.TableName);
                ShowLookup(Lookups_ComboBox.SelectedItem?.ToString() ?? string.Empty);
                Lookup_GridView.CurrentCell = Lookup_GridView[current_col, CurrentRow];
            }
            else
            {
                PriraTor.Desktop.Logging.LoggingNotification.LogWarningAndShowUser($"Column \"{Name_TextBox.Text}\" already exists.", "Add Column Error");
            }
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
    }

    private void New_Button_Click(object sender, EventArgs e)
    {
        try
        {
            // The suggested name is made unique before the prompt opens; an empty result means the
            // user cancelled.
            string lookup_name = PromptForName("New Lookup Name", _lookupsCache.Names.ToArray(), "Lookup Name", "Enter a name for the new Lookup", false);

            if (!string.IsNullOrEmpty(lookup_name))
            {
                // The list refill clears the selection, which would otherwise fire the selection
                // handler. Holding the token keeps that refill from saving and loading a lookup on
                // its own.
                using (_refreshHold.GrabToken())
                {
                    SaveAnyTableChanges();
                    _lookupsCache.CreateEmptyTable(lookup_name, "Local");
                    FillLookups_ComboBox();
                }

                ShowLookup(lookup_name);
                EnableControlsIfThereAreLookups();
                Lookup_GridView.CurrentCell = Lookup_GridView[0, 0];
            }
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
    }

    /// <summary>
    /// Returns the chosen name, or an empty string if the user cancels. First, unless case changes
    /// are allowed, it adds a numeric suffix until the suggestion is unused ignoring case; for
    /// example, "New Lookup Name" is taken, so it suggests "New Lookup Name 2", then "New Lookup
    /// Name 3". Each entry is trimmed and stripped of characters not valid in file names. Blank or
    /// already used names (ignoring case) show a warning and re-prompt with the cleaned text.
    /// </summary>
    private string PromptForName(string default_name, string[] existing_names, string object_name, string name_prompt, bool allow_case_change)
    {
        int name_adder = 1;
        string new_name = default_name;
        while (!allow_case_change && existing_names.Any(n => string.Equals(n, new_name, StringComparison.CurrentCultureIgnoreCase)))
        {
            name_adder++;
            new_name = $"{default_name} {name_adder}";
        }

        bool re_prompt = true;
        PriraTor.IO.InvalidCharacters filename_cleaner = new(_logger);

        while (re_prompt)
        {
            if (InputBox_Dialog.InputBox(name_prompt, $"New {object_name}", ref new_name) == DialogResult.OK)
            {
                new_name = filename_cleaner.RemoveFromFilename(new_name.Trim());

                // The one exception to the in-use check is renaming to the starting name with
                // different letter case, which is accepted as typed. Entering the starting name
                // unchanged is still reported as in use.
                if (allow_case_change && new_name.Equals(default_name, StringComparison.CurrentCultureIgnoreCase) && (new_name != default_name))
                {
                    // This is the special case where the name is changing to a different case,
                    // we changing to the case the user specified and make no further checks
                    re_prompt = false;
                }
                else
                {
                    re_prompt = (string.IsNullOrEmpty(new_name) || existing_names.Any(n => string.Equals(n, new_name, StringComparison.CurrentCultureIgnoreCase)));
                }

                if (!re_prompt)
                {
                    return new_name;
                }

                if (new_name.Length == 0)
                {
                    MessageBox.Show("The " + object_name + " can not be blank.  Please choose another name.", object_name + " must not be Blank",
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                else
                {
                    MessageBox.Show($"The {object_name} {new_name} is already in-use.  Please choose another name.", object_name + " must be Unique",
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            else
            {
                re_prompt = false;
            }
        }

        return string.Empty;
    }

    private void Copy_Button_Click(object sender, EventArgs e)
    {
        try
        {
            // The suggestion is the current lookup's name with a suffix; for example, copying
            // "Rates" suggests "Rates 2".
            string lookup_name = PromptForName(Lookups_ComboBox.Text, _lookupsCache.Names.ToArray(), "Lookup Name", "Enter a name for the new Lookup", false);

            if (!string.IsNullOrEmpty(lookup_name))
            {
                using (_refreshHold.GrabToken())
                {
                    SaveAnyTableChanges();
                    _lookupsCache.CopyLookup(lookup_name, Lookups_ComboBox.Text, "Local");
                    FillLookups_ComboBox();
                }

                ShowLookup(lookup_name);
            }
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
    }

    private void FillLookups_ComboBox()
    {
        // Clearing resets the selection and raises SelectedIndexChanged, so callers that must not
        // reload hold _refreshHold around this call.
        Lookups_ComboBox.Items.Clear();

        string[] items = _lookupsCache.Names.ToArray();
        if (items != null)
        {
            Lookups_ComboBox.Items.AddRange(items);
        }
    }

    /// <summary>
    /// Whole-lookup actions and the column panel are only usable when at least one lookup exists;
    /// New stays enabled so the first lookup can be created.
    /// </summary>
    private void EnableControlsIfThereAreLookups()
    {
        bool has_lookups = Lookups_ComboBox.Items.Count > 0;

        Lookups_ComboBox.Enabled = has_lookups;
        Copy_Button.Enabled = has_lookups;
        Delete_Button.Enabled = has_lookups;
        Rename_Button.Enabled = has_lookups;
        Column_GroupBox.Enabled = has_lookups;
    }

    private void Delete_Button_Click(object sender, EventArgs e)
    {
        try
        {
            // The deleted item's index is kept so a neighbour can be shown; it is clamped to the
            // new last index. For example, deleting index 2 of 3 leaves 2 items and shows index 1.
            var removed_item = Lookups_ComboBox.SelectedIndex;

            using (_refreshHold.GrabToken())
            {
                _lookupsCache.DeleteTable(Lookups_ComboBox.Text);
                FillLookups_ComboBox();

                if (removed_item >= Lookups_ComboBox.Items.Count)
                    removed_item = Lookups_ComboBox.Items.Count - 1;
            }

            if (Lookups_ComboBox.Items.Count > 0)
            {
                ShowLookup(Lookups_ComboBox.Items[removed_item]?.ToString() ?? string.Empty);
            }
            else
            {
                // With no lookups left, the grid is unbound and the lookup controls are disabled.
                Lookup_GridView.DataSource = null;
                EnableControlsIfThereAreLookups();
            }

        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
    }

    private void Rename_Button_Click(object sender, EventArgs e)
    {
        try
        {
            // Case changes are allowed here, so the current name with different letter case is
            // accepted.
            string lookup_name = PromptForName(Lookups_ComboBox.Text, _lookupsCache.Names.ToArray(), "Lookup Name", "Enter a new name for the Lookup", true);

            if (!string.IsNullOrEmpty(lookup_name))
            {
                using (_refreshHold.GrabToken())
                {
                    SaveAnyTableChanges();

                    // The combo box text still holds the old name at this point. Button references
                    // are renamed from that old name before FillLookups_ComboBox changes the list,
                    // and only when the cache reports that the rename worked.
                    if (_lookupsCache.RenameLookup(Lookups_ComboBox.Text, lookup_name))
                    {
                        PriraTor.Core.Settings.ConfigurationReferenceRenamer.RenameReferencesOnButtons(_appContext.AppConfig, PriraTor.Configuration.Models.JobButtonTypes.Lookup,
                            Lookups_ComboBox.Text, lookup_name, string.Empty, _logger);
                    }

                    FillLookups_ComboBox();
                }

                ShowLookup(lookup_name);
            }
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
    }

    private void OK_Button_Click(object sender, EventArgs e)
    {
        // If saving fails, the dialog stays open so the edits aren't discarded by the rejection in
        // FormClosing.
        if (!SaveAnyTableChanges())
        {
            MessageBox.Show("Failed to save the Lookup changes.", "PriraTor", MessageBoxButtons.OK, MessageBoxIcon.Error);
            return;
        }
        Close();
    }

    private void Cancel_Button_Click(object sender, EventArgs e)
    {
        Close();
    }

    private void Apply_Button_Click(object sender, EventArgs e)
    {
        SaveAnyTableChanges();
        // After saving, the editor is asked to add its temporary primary index to the current
        // lookup by name.
        _lookupsEditor.AddTemporaryPrimaryIndex(Lookups_ComboBox.SelectedItem?.ToString() ?? string.Empty);
    }

    private void Lookup_GridView_DataError(object sender, DataGridViewDataErrorEventArgs e)
    {
        try
        {
            // Cancelling and not throwing keeps the invalid value from crashing the grid. The user
            // is told which column type rejected it, and the cell edit is rolled back.
            e.Cancel = true;
            e.ThrowException = false;
            string col_name = Lookup_GridView.Columns[e.ColumnIndex].DataPropertyName;
            string type_name = _lookupsEditor.ColumnTypeNameForType(_dataTable.Columns[col_name].DataType);

            PriraTor.Desktop.Logging.LoggingNotification.LogWarningAndShowUser($"The value \"{Lookup_GridView.CurrentCell.EditedFormattedValue}\" is not valid for the {type_name} column [{col_name}].\n\n" +
                $"Please specify a valid value or change the column type from {type_name} to a less restrictive type (e.g String)", "Invalid Value");

            Lookup_GridView.CancelEdit();
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
    }

    private void Type_ComboBox_SelectedIndexChanged(object sender, EventArgs e)
    {
        ShowWarningLabel();
    }

    /// <summary>
    /// The warning appears only when a non-String type is selected and the grid has just its
    /// new-row, meaning the lookup has no data rows, which matches the label's text.
    /// </summary>
    private void ShowWarningLabel()
    {
        try
        {
            bool type_selected = Type_ComboBox.SelectedIndex > -1;
            bool non_string = Type_ComboBox.SelectedItem != null && Type_ComboBox.SelectedItem.ToString() != "String";
            bool no_rows = Lookup_GridView.Rows.Count == 1;

            Warning_Label.Visible = type_selected && non_string && no_rows;
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
    }

    private void Export_Button_Click(object sender, EventArgs e)
    {
        try
        {
            // Ensure any changes to the lookup table are saved
            if (Lookup_GridView.IsCurrentCellDirty)
            {
                Lookup_GridView.CommitEdit(DataGridViewDataErrorContexts.Commit);
            }

            SaveAnyTableChanges();

            // The dialog starts in the remembered import/export folder if it still exists, and in
            // My Documents otherwise.
            using (SaveFileDialog export_dlg = new())
            {
                export_dlg.Title = "Save Lookup As";
                export_dlg.OverwritePrompt = true;
                export_dlg.AddExtension = true;
                export_dlg.AutoUpgradeEnabled = true;
                export_dlg.FileName = Lookups_ComboBox.Text;
                export_dlg.DefaultExt = "txt";
                export_dlg.Filter = "Text files (*.txt)|*.txt";
                export_dlg.RestoreDirectory = true;

                if (string.IsNullOrEmpty(_appContext.AppConfig.LookupImportExportFolder) || !Directory.Exists(_appContext.AppConfig.LookupImportExportFolder))
                {
                    export_dlg.InitialDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments);
                }
                else
                {
                    export_dlg.InitialDirectory = _appContext.AppConfig.LookupImportExportFolder;
                }

                if (export_dlg.ShowDialog(this) == DialogResult.OK)
                {
                    // After a successful export, the file's folder is stored as the new default
                    // and the app settings are saved.
                    _lookupsCache.ExportTable(Lookups_ComboBox.Text, export_dlg.FileName);
                    _appContext.AppConfig.LookupImportExportFolder = new PriraTor.Configuration.Models.PathSetting(Path.GetDirectoryName(export_dlg.FileName));
                    PriraTor.Core.Settings.SettingsUtil.SerialiseAndSaveAppSettings(_appContext, _logger);
                }
            }

            // The lookup is reloaded after saving, whether or not the export went ahead.
            ShowLookup(Lookups_ComboBox.SelectedItem?.ToString() ?? string.Empty);
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
    }

    private void Import_Button_Click(object sender, EventArgs e)
    {
        try
        {
            // Ensure any changes to the lookup table are saved
            if (Lookup_GridView.IsCurrentCellDirty)
            {
                Lookup_GridView.CommitEdit(DataGridViewDataErrorContexts.Commit);
            }

            SaveAnyTableChanges();

            using OpenFileDialog import_dlg = new();
            import_dlg.Title = "Import Lookup";
            import_dlg.AutoUpgradeEnabled = true;

            import_dlg.DefaultExt = "txt";
            import_dlg.Filter = "Text files (*.txt; *.csv)|*.txt;*.csv|All files (*.*)|*.*";
            import_dlg.FilterIndex = 1;
            import_dlg.RestoreDirectory = true;
            import_dlg.Multiselect = true;
            import_dlg.CheckFileExists = true;

            if (_appContext.AppConfig.LookupImportExportFolder == null || !Directory.Exists(_appContext.AppConfig.LookupImportExportFolder))
            {
                import_dlg.InitialDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments);
            }
            else
            {
                import_dlg.InitialDirectory = _appContext.AppConfig.LookupImportExportFolder;
            }

            if (import_dlg.ShowDialog(this) == DialogResult.OK)
            {
                // Each selected file becomes a lookup named after its file name without the
                // extension. An existing lookup of that name is replaced only if the user answers
                // Yes.
                foreach (string filename in import_dlg.FileNames)
                {
                    string lookup_name = Path.GetFileNameWithoutExtension(filename);

                    if (!_lookupsCache.Contains(lookup_name) ||
                        MessageBox.Show("Replace existing lookup '" + lookup_name + "' ?", "Replace Lookup", MessageBoxButtons.YesNo) == DialogResult.Yes)
                    {
                        _lookupsCache.ImportTable("Local", filename);
                    }
                }

                // The folder of the first selected file is remembered, and the first file's lookup
                // is shown even if its import was skipped.
                string? directory = Path.GetDirectoryName(import_dlg.FileNames[0]);
                _appContext.AppConfig.LookupImportExportFolder = new PriraTor.Configuration.Models.PathSetting(directory);
                PriraTor.Core.Settings.SettingsUtil.SerialiseAndSaveAppSettings(_appContext, _logger);

                if (RefreshLookups())
                {
                    ShowLookup(Path.GetFileNameWithoutExtension(import_dlg.FileNames[0]));
                }
            }
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
    }

    /// <summary>
    /// Reloads the cache and refills the list. It returns false only when the load fails; invalid
    /// tables are reported to the user but still count as a success.
    /// </summary>
    private bool RefreshLookups()
    {
        if (_lookupsCache.Load(false))
        {
            if (_lookupsCache.InvalidTables.Any())
            {
                LookupsEditorUtil.ShowInvalidLookupsMessage(_lookupsCache.InvalidTables);
            }
            else
            {
                _logger.LogInformation("Refreshed Lookups");
            }
        }
        else
        {
            MessageBox.Show("Failed to Refresh the Lookups", "PriraTor", MessageBoxButtons.OK, MessageBoxIcon.Error);
            return false;
        }

        FillLookups_ComboBox();

        return true;
    }

    /// <summary>
    /// While the current row is selected (for example, after a row-header click), edit-on-enter is
    /// turned off and any edit is ended, so the row can be deleted instead of opening a cell
    /// editor. Edit-on-enter comes back once the row is no longer selected.
    /// </summary>
    private void Lookup_GridView_SelectionChanged(object sender, EventArgs e)
    {
        DataGridViewRow? current_row = Lookup_GridView.CurrentRow;

        if (current_row != null)
        {
            if (current_row.Selected)
            {
                if (Lookup_GridView.EditMode == DataGridViewEditMode.EditOnEnter)
                {
                    Lookup_GridView.EditMode = DataGridViewEditMode.EditOnKeystrokeOrF2;
                    Lookup_GridView.EndEdit();
                }
            }
            else if (Lookup_GridView.EditMode != DataGridViewEditMode.EditOnEnter)
            {
                Lookup_GridView.EditMode = DataGridViewEditMode.EditOnEnter;
            }
        }
    }

    private void Lookup_GridView_RowHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
    {
        if (e.Button == MouseButtons.Right)
        {
            // Right-clicking a row that is already selected keeps the existing multi-row
            // selection; any other row replaces the selection. The menu opens at the cursor.
            if (!Lookup_GridView.Rows[e.RowIndex].Selected)
            {
                Lookup_GridView.ClearSelection();
                Lookup_GridView.Rows[e.RowIndex].Selected = true;
            }
            Lookup_ContextMenuStrip.Show(Lookup_GridView, Lookup_GridView.PointToClient(Cursor.Position));
        }
    }

    private void Delete_ToolStripMenuItem_Click(object sender, EventArgs e)
    {
        // The new-row placeholder is always skipped. Removing bound rows goes through the bound
        // table, so HasChanges sees the deletions and they are written on the next save.
        if (Lookup_GridView.SelectedRows.Count > 0)
        {
            foreach (DataGridViewRow s_row in Lookup_GridView.SelectedRows)
            {
                if (!(s_row.IsNewRow))
                {
                    Lookup_GridView.Rows.Remove(s_row);
                }
            }
        }
        else if (Lookup_GridView.CurrentRow != null && !Lookup_GridView.CurrentRow.IsNewRow)
        {
            Lookup_GridView.Rows.Remove(Lookup_GridView.CurrentRow);
        }
    }
    #endregion

    #region Windows Form Designer generated code

    /// <summary>
    /// Container for the tooltip and context menu created in InitializeComponent, disposed with the
    /// form.
    /// </summary>
    private System.ComponentModel.IContainer components;

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        components = new System.ComponentModel.Container();
        System.ComponentModel.ComponentResourceManager resources = new(typeof(Lookup_Form));
        Lookup_GridView = new DataGridView();
        Lookups_ComboBox = new ComboBox();
        Column_GroupBox = new GroupBox();
        ColumnDetails_TableLayoutPanel = new TableLayoutPanel();
        Warning_Label = new Label();
        ApplyChanges_Button = new Button();
        DeleteColumn_Button = new Button();
        Type_ComboBox = new ComboBox();
        AddColumn_Button = new Button();
        Type_Label = new Label();
        Name_TextBox = new TextBox();
        Name_Label = new Label();
        Cancel_Button = new Button();
        Apply_Button = new Button();
        OK_Button = new Button();
        Lookups_ToolTips = new ToolTip(components);
        Import_Button = new Button();
        Export_Button = new Button();
        Delete_Button = new PriraTor.Desktop.UI.WinForms.Controls.IconButton();
        Rename_Button = new PriraTor.Desktop.UI.WinForms.Controls.IconButton();
        Copy_Button = new PriraTor.Desktop.UI.WinForms.Controls.IconButton();
        New_Button = new PriraTor.Desktop.UI.WinForms.Controls.IconButton();
        Lookup_Label = new Label();
        TopButtons_FlowLayoutPanel = new FlowLayoutPanel();
        ImportExport_FlowLayoutPanel = new FlowLayoutPanel();
        Main_TableLayoutPanel = new TableLayoutPanel();
        Buttons_FlowLayoutPanel = new FlowLayoutPanel();
        Lookup_ContextMenuStrip = new ContextMenuStrip(components);
        Delete_ToolStripMenuItem = new ToolStripMenuItem();
        ((System.ComponentModel.ISupportInitialize)Lookup_GridView).BeginInit();
        Column_GroupBox.SuspendLayout();
        ColumnDetails_TableLayoutPanel.SuspendLayout();
        TopButtons_FlowLayoutPanel.SuspendLayout();
        ImportExport_FlowLayoutPanel.SuspendLayout();
        Main_TableLayoutPanel.SuspendLayout();
        Buttons_FlowLayoutPanel.SuspendLayout();
        Lookup_ContextMenuStrip.SuspendLayout();
        SuspendLayout();
        // 
        // Lookup_GridView
        // 
        Lookup_GridView.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        Lookup_GridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
        Lookup_GridView.EditMode = DataGridViewEditMode.EditOnEnter;
        Lookup_GridView.Location = new System.Drawing.Point(3, 43);
        Lookup_GridView.Name = "Lookup_GridView";
        Main_TableLayoutPanel.SetRowSpan(Lookup_GridView, 2);
        Lookup_GridView.Size = new System.Drawing.Size(447, 430);
        Lookup_GridView.TabIndex = 6;
        Lookup_GridView.CurrentCellChanged += Lookup_GridView_CurrentCellChanged;
        Lookup_GridView.DataError += Lookup_GridView_DataError;
        Lookup_GridView.RowHeaderMouseClick += Lookup_GridView_RowHeaderMouseClick;
        Lookup_GridView.SelectionChanged += Lookup_GridView_SelectionChanged;
        // 
        // Lookups_ComboBox
        // 
        Lookups_ComboBox.Anchor = AnchorStyles.Left;
        Lookups_ComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
        Lookups_ComboBox.FormattingEnabled = true;
        Lookups_ComboBox.Location = new System.Drawing.Point(57, 5);
        Lookups_ComboBox.Name = "Lookups_ComboBox";
        Lookups_ComboBox.Size = new System.Drawing.Size(398, 23);
        Lookups_ComboBox.Sorted = true;
        Lookups_ComboBox.TabIndex = 1;
        Lookups_ToolTips.SetToolTip(Lookups_ComboBox, "Choose an existing lookup from this list");
        Lookups_ComboBox.SelectedIndexChanged += Lookups_ComboBox_SelectedIndexChanged;
        // 
        // Column_GroupBox
        // 
        Column_GroupBox.AutoSize = true;
        Column_GroupBox.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        Column_GroupBox.Controls.Add(ColumnDetails_TableLayoutPanel);
        Column_GroupBox.Dock = DockStyle.Fill;
        Column_GroupBox.Location = new System.Drawing.Point(456, 85);
        Column_GroupBox.Name = "Column_GroupBox";
        Column_GroupBox.Size = new System.Drawing.Size(338, 388);
        Column_GroupBox.TabIndex = 7;
        Column_GroupBox.TabStop = false;
        Column_GroupBox.Text = "Column Details";
        // 
        // ColumnDetails_TableLayoutPanel
        // 
        ColumnDetails_TableLayoutPanel.AutoSize = true;
        ColumnDetails_TableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        ColumnDetails_TableLayoutPanel.ColumnCount = 3;
        ColumnDetails_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
        ColumnDetails_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
        ColumnDetails_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
        ColumnDetails_TableLayoutPanel.Controls.Add(Warning_Label, 0, 5);
        ColumnDetails_TableLayoutPanel.Controls.Add(ApplyChanges_Button, 2, 0);
        ColumnDetails_TableLayoutPanel.Controls.Add(DeleteColumn_Button, 1, 0);
        ColumnDetails_TableLayoutPanel.Controls.Add(Type_ComboBox, 0, 4);
        ColumnDetails_TableLayoutPanel.Controls.Add(AddColumn_Button, 0, 0);
        ColumnDetails_TableLayoutPanel.Controls.Add(Type_Label, 0, 3);
        ColumnDetails_TableLayoutPanel.Controls.Add(Name_TextBox, 0, 2);
        ColumnDetails_TableLayoutPanel.Controls.Add(Name_Label, 0, 1);
        ColumnDetails_TableLayoutPanel.Dock = DockStyle.Fill;
        ColumnDetails_TableLayoutPanel.Location = new System.Drawing.Point(3, 17);
        ColumnDetails_TableLayoutPanel.Name = "ColumnDetails_TableLayoutPanel";
        ColumnDetails_TableLayoutPanel.RowCount = 6;
        ColumnDetails_TableLayoutPanel.RowStyles.Add(new RowStyle());
        ColumnDetails_TableLayoutPanel.RowStyles.Add(new RowStyle());
        ColumnDetails_TableLayoutPanel.RowStyles.Add(new RowStyle());
        ColumnDetails_TableLayoutPanel.RowStyles.Add(new RowStyle());
        ColumnDetails_TableLayoutPanel.RowStyles.Add(new RowStyle());
        ColumnDetails_TableLayoutPanel.RowStyles.Add(new RowStyle());
        ColumnDetails_TableLayoutPanel.Size = new System.Drawing.Size(332, 368);
        ColumnDetails_TableLayoutPanel.TabIndex = 8;
        // 
        // Warning_Label
        // 
        ColumnDetails_TableLayoutPanel.SetColumnSpan(Warning_Label, 3);
        Warning_Label.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
        Warning_Label.ForeColor = System.Drawing.Color.DarkOrange;
        Warning_Label.Location = new System.Drawing.Point(3, 122);
        Warning_Label.Name = "Warning_Label";
        Warning_Label.Size = new System.Drawing.Size(325, 151);
        Warning_Label.TabIndex = 7;
        Warning_Label.Text = "Warning: This lookup has no rows.\r\n\r\nColumns with no values will revert back to the type \"String\" when this lookup is closed.";
        Warning_Label.Visible = false;
        // 
        // ApplyChanges_Button
        // 
        ApplyChanges_Button.Anchor = AnchorStyles.Left;
        ApplyChanges_Button.AutoSize = true;
        ApplyChanges_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        ApplyChanges_Button.Location = new System.Drawing.Point(209, 3);
        ApplyChanges_Button.MinimumSize = new System.Drawing.Size(95, 30);
        ApplyChanges_Button.Name = "ApplyChanges_Button";
        ApplyChanges_Button.Size = new System.Drawing.Size(98, 30);
        ApplyChanges_Button.TabIndex = 4;
        ApplyChanges_Button.Text = "A&pply Changes";
        Lookups_ToolTips.SetToolTip(ApplyChanges_Button, "Apply the changes to the selected column");
        ApplyChanges_Button.UseVisualStyleBackColor = true;
        ApplyChanges_Button.Click += ApplyChanges_Button_Click;
        // 
        // DeleteColumn_Button
        // 
        DeleteColumn_Button.Anchor = AnchorStyles.None;
        DeleteColumn_Button.AutoSize = true;
        DeleteColumn_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        DeleteColumn_Button.Location = new System.Drawing.Point(104, 3);
        DeleteColumn_Button.MinimumSize = new System.Drawing.Size(95, 30);
        DeleteColumn_Button.Name = "DeleteColumn_Button";
        DeleteColumn_Button.Size = new System.Drawing.Size(99, 30);
        DeleteColumn_Button.TabIndex = 6;
        DeleteColumn_Button.Text = "&Delete Column";
        Lookups_ToolTips.SetToolTip(DeleteColumn_Button, "Delete the selected column");
        DeleteColumn_Button.UseVisualStyleBackColor = true;
        DeleteColumn_Button.Click += DeleteColumn_Button_Click;
        // 
        // Type_ComboBox
        // 
        ColumnDetails_TableLayoutPanel.SetColumnSpan(Type_ComboBox, 3);
        Type_ComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
        Type_ComboBox.FormattingEnabled = true;
        Type_ComboBox.Location = new System.Drawing.Point(3, 96);
        Type_ComboBox.Name = "Type_ComboBox";
        Type_ComboBox.Size = new System.Drawing.Size(326, 23);
        Type_ComboBox.TabIndex = 3;
        Lookups_ToolTips.SetToolTip(Type_ComboBox, "Select a new type for a new column or a new type for the selected column");
        Type_ComboBox.SelectedIndexChanged += Type_ComboBox_SelectedIndexChanged;
        // 
        // AddColumn_Button
        // 
        AddColumn_Button.Anchor = AnchorStyles.Right;
        AddColumn_Button.AutoSize = true;
        AddColumn_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        AddColumn_Button.Location = new System.Drawing.Point(3, 3);
        AddColumn_Button.MinimumSize = new System.Drawing.Size(95, 30);
        AddColumn_Button.Name = "AddColumn_Button";
        AddColumn_Button.Size = new System.Drawing.Size(95, 30);
        AddColumn_Button.TabIndex = 5;
        AddColumn_Button.Text = "Add Colu&mn";
        Lookups_ToolTips.SetToolTip(AddColumn_Button, "Add a new column to the lookup");
        AddColumn_Button.UseVisualStyleBackColor = true;
        AddColumn_Button.Click += AddColumn_Button_Click;
        // 
        // Type_Label
        // 
        Type_Label.AutoSize = true;
        ColumnDetails_TableLayoutPanel.SetColumnSpan(Type_Label, 3);
        Type_Label.Location = new System.Drawing.Point(3, 78);
        Type_Label.Name = "Type_Label";
        Type_Label.Size = new System.Drawing.Size(33, 15);
        Type_Label.TabIndex = 2;
        Type_Label.Text = "Type";
        // 
        // Name_TextBox
        // 
        ColumnDetails_TableLayoutPanel.SetColumnSpan(Name_TextBox, 3);
        Name_TextBox.Location = new System.Drawing.Point(3, 54);
        Name_TextBox.Name = "Name_TextBox";
        Name_TextBox.Size = new System.Drawing.Size(325, 21);
        Name_TextBox.TabIndex = 1;
        Lookups_ToolTips.SetToolTip(Name_TextBox, "Enter a new name for a new column or a new name for the selected column");
        // 
        // Name_Label
        // 
        Name_Label.AutoSize = true;
        ColumnDetails_TableLayoutPanel.SetColumnSpan(Name_Label, 3);
        Name_Label.Location = new System.Drawing.Point(3, 36);
        Name_Label.Name = "Name_Label";
        Name_Label.Size = new System.Drawing.Size(41, 15);
        Name_Label.TabIndex = 0;
        Name_Label.Text = "Name";
        // 
        // Cancel_Button
        // 
        Cancel_Button.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        Cancel_Button.AutoSize = true;
        Cancel_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        Cancel_Button.Location = new System.Drawing.Point(693, 3);
        Cancel_Button.MinimumSize = new System.Drawing.Size(95, 30);
        Cancel_Button.Name = "Cancel_Button";
        Cancel_Button.Size = new System.Drawing.Size(95, 30);
        Cancel_Button.TabIndex = 10;
        Cancel_Button.Text = "&Cancel";
        Lookups_ToolTips.SetToolTip(Cancel_Button, "Cancel any changes to this lookup and close this window");
        Cancel_Button.UseVisualStyleBackColor = true;
        Cancel_Button.Click += Cancel_Button_Click;
        // 
        // Apply_Button
        // 
        Apply_Button.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        Apply_Button.AutoSize = true;
        Apply_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        Apply_Button.Location = new System.Drawing.Point(592, 3);
        Apply_Button.MinimumSize = new System.Drawing.Size(95, 30);
        Apply_Button.Name = "Apply_Button";
        Apply_Button.Size = new System.Drawing.Size(95, 30);
        Apply_Button.TabIndex = 9;
        Apply_Button.Text = "&Apply";
        Lookups_ToolTips.SetToolTip(Apply_Button, "Save changes made to lookup");
        Apply_Button.UseVisualStyleBackColor = true;
        Apply_Button.Click += Apply_Button_Click;
        // 
        // OK_Button
        // 
        OK_Button.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        OK_Button.AutoSize = true;
        OK_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        OK_Button.Location = new System.Drawing.Point(491, 3);
        OK_Button.MinimumSize = new System.Drawing.Size(95, 30);
        OK_Button.Name = "OK_Button";
        OK_Button.Size = new System.Drawing.Size(95, 30);
        OK_Button.TabIndex = 8;
        OK_Button.Text = "&OK";
        Lookups_ToolTips.SetToolTip(OK_Button, "Save changes made to lookup and close this window");
        OK_Button.UseVisualStyleBackColor = true;
        OK_Button.Click += OK_Button_Click;
        // 
        // Import_Button
        // 
        Import_Button.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        Import_Button.AutoSize = true;
        Import_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        Import_Button.Location = new System.Drawing.Point(139, 3);
        Import_Button.MinimumSize = new System.Drawing.Size(95, 30);
        Import_Button.Name = "Import_Button";
        Import_Button.Size = new System.Drawing.Size(95, 30);
        Import_Button.TabIndex = 11;
        Import_Button.Text = "&Import";
        Lookups_ToolTips.SetToolTip(Import_Button, "Import a lookup");
        Import_Button.UseVisualStyleBackColor = true;
        Import_Button.Click += Import_Button_Click;
        // 
        // Export_Button
        // 
        Export_Button.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        Export_Button.AutoSize = true;
        Export_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        Export_Button.Location = new System.Drawing.Point(240, 3);
        Export_Button.MinimumSize = new System.Drawing.Size(95, 30);
        Export_Button.Name = "Export_Button";
        Export_Button.Size = new System.Drawing.Size(95, 30);
        Export_Button.TabIndex = 12;
        Export_Button.Text = "&Export";
        Lookups_ToolTips.SetToolTip(Export_Button, "Export the current lookup");
        Export_Button.UseVisualStyleBackColor = true;
        Export_Button.Click += Export_Button_Click;
        // 
        // Delete_Button
        // 
        Delete_Button.Anchor = AnchorStyles.Left;
        Delete_Button.AutoSize = true;
        Delete_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        Delete_Button.Icon = (System.Drawing.Icon)resources.GetObject("Delete_Button.Icon");
        Delete_Button.IconAlignment = System.Drawing.ContentAlignment.MiddleLeft;
        Delete_Button.IconMargin = 6;
        Delete_Button.IconSize = 16;
        Delete_Button.Location = new System.Drawing.Point(723, 3);
        Delete_Button.MinimumSize = new System.Drawing.Size(78, 28);
        Delete_Button.Name = "Delete_Button";
        Delete_Button.Padding = new Padding(23, 0, 0, 0);
        Delete_Button.Size = new System.Drawing.Size(78, 28);
        Delete_Button.TabIndex = 5;
        Delete_Button.Text = "&Delete";
        Delete_Button.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        Lookups_ToolTips.SetToolTip(Delete_Button, "Delete the current lookup");
        Delete_Button.UseVisualStyleBackColor = true;
        Delete_Button.Click += Delete_Button_Click;
        // 
        // Rename_Button
        // 
        Rename_Button.Anchor = AnchorStyles.Left;
        Rename_Button.AutoSize = true;
        Rename_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        Rename_Button.Icon = (System.Drawing.Icon)resources.GetObject("Rename_Button.Icon");
        Rename_Button.IconAlignment = System.Drawing.ContentAlignment.MiddleLeft;
        Rename_Button.IconMargin = 6;
        Rename_Button.IconSize = 16;
        Rename_Button.Location = new System.Drawing.Point(629, 3);
        Rename_Button.MinimumSize = new System.Drawing.Size(78, 28);
        Rename_Button.Name = "Rename_Button";
        Rename_Button.Padding = new Padding(23, 0, 0, 0);
        Rename_Button.Size = new System.Drawing.Size(88, 28);
        Rename_Button.TabIndex = 4;
        Rename_Button.Text = "&Rename";
        Rename_Button.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        Lookups_ToolTips.SetToolTip(Rename_Button, "Rename the current lookup");
        Rename_Button.UseVisualStyleBackColor = true;
        Rename_Button.Click += Rename_Button_Click;
        // 
        // Copy_Button
        // 
        Copy_Button.Anchor = AnchorStyles.Left;
        Copy_Button.AutoSize = true;
        Copy_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        Copy_Button.Icon = (System.Drawing.Icon)resources.GetObject("Copy_Button.Icon");
        Copy_Button.IconAlignment = System.Drawing.ContentAlignment.MiddleLeft;
        Copy_Button.IconMargin = 6;
        Copy_Button.IconSize = 16;
        Copy_Button.Location = new System.Drawing.Point(545, 3);
        Copy_Button.MinimumSize = new System.Drawing.Size(78, 28);
        Copy_Button.Name = "Copy_Button";
        Copy_Button.Padding = new Padding(23, 0, 0, 0);
        Copy_Button.Size = new System.Drawing.Size(78, 28);
        Copy_Button.TabIndex = 3;
        Copy_Button.Text = "Co&py";
        Copy_Button.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        Lookups_ToolTips.SetToolTip(Copy_Button, "Create a new lookup by copying the current lookup");
        Copy_Button.UseVisualStyleBackColor = true;
        Copy_Button.Click += Copy_Button_Click;
        // 
        // New_Button
        // 
        New_Button.Anchor = AnchorStyles.Left;
        New_Button.AutoSize = true;
        New_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        New_Button.Icon = (System.Drawing.Icon)resources.GetObject("New_Button.Icon");
        New_Button.IconAlignment = System.Drawing.ContentAlignment.MiddleLeft;
        New_Button.IconMargin = 6;
        New_Button.IconSize = 16;
        New_Button.Location = new System.Drawing.Point(461, 3);
        New_Button.MinimumSize = new System.Drawing.Size(78, 28);
        New_Button.Name = "New_Button";
        New_Button.Padding = new Padding(23, 0, 0, 0);
        New_Button.Size = new System.Drawing.Size(78, 28);
        New_Button.TabIndex = 2;
        New_Button.Text = "&New";
        New_Button.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        Lookups_ToolTips.SetToolTip(New_Button, "Create a new lookup");
        New_Button.UseVisualStyleBackColor = true;
        New_Button.Click += New_Button_Click;
        // 
        // Lookup_Label
        // 
        Lookup_Label.Anchor = AnchorStyles.Left;
        Lookup_Label.AutoSize = true;
        Lookup_Label.Location = new System.Drawing.Point(3, 9);
        Lookup_Label.Name = "Lookup_Label";
        Lookup_Label.Size = new System.Drawing.Size(48, 15);
        Lookup_Label.TabIndex = 0;
        Lookup_Label.Text = "Lookup";
        // 
        // TopButtons_FlowLayoutPanel
        // 
        TopButtons_FlowLayoutPanel.AutoSize = true;
        TopButtons_FlowLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        Main_TableLayoutPanel.SetColumnSpan(TopButtons_FlowLayoutPanel, 2);
        TopButtons_FlowLayoutPanel.Controls.Add(Lookup_Label);
        TopButtons_FlowLayoutPanel.Controls.Add(Lookups_ComboBox);
        TopButtons_FlowLayoutPanel.Controls.Add(New_Button);
        TopButtons_FlowLayoutPanel.Controls.Add(Copy_Button);
        TopButtons_FlowLayoutPanel.Controls.Add(Rename_Button);
        TopButtons_FlowLayoutPanel.Controls.Add(Delete_Button);
        TopButtons_FlowLayoutPanel.Dock = DockStyle.Fill;
        TopButtons_FlowLayoutPanel.Location = new System.Drawing.Point(3, 3);
        TopButtons_FlowLayoutPanel.Name = "TopButtons_FlowLayoutPanel";
        TopButtons_FlowLayoutPanel.Size = new System.Drawing.Size(791, 34);
        TopButtons_FlowLayoutPanel.TabIndex = 13;
        TopButtons_FlowLayoutPanel.WrapContents = false;
        // 
        // ImportExport_FlowLayoutPanel
        // 
        ImportExport_FlowLayoutPanel.AutoSize = true;
        ImportExport_FlowLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        ImportExport_FlowLayoutPanel.Controls.Add(Export_Button);
        ImportExport_FlowLayoutPanel.Controls.Add(Import_Button);
        ImportExport_FlowLayoutPanel.Dock = DockStyle.Fill;
        ImportExport_FlowLayoutPanel.FlowDirection = FlowDirection.RightToLeft;
        ImportExport_FlowLayoutPanel.Location = new System.Drawing.Point(456, 43);
        ImportExport_FlowLayoutPanel.Name = "ImportExport_FlowLayoutPanel";
        ImportExport_FlowLayoutPanel.Size = new System.Drawing.Size(338, 36);
        ImportExport_FlowLayoutPanel.TabIndex = 14;
        ImportExport_FlowLayoutPanel.WrapContents = false;
        // 
        // Main_TableLayoutPanel
        // 
        Main_TableLayoutPanel.AutoSize = true;
        Main_TableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        Main_TableLayoutPanel.ColumnCount = 2;
        Main_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
        Main_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
        Main_TableLayoutPanel.Controls.Add(Buttons_FlowLayoutPanel, 0, 3);
        Main_TableLayoutPanel.Controls.Add(TopButtons_FlowLayoutPanel, 0, 0);
        Main_TableLayoutPanel.Controls.Add(ImportExport_FlowLayoutPanel, 1, 1);
        Main_TableLayoutPanel.Controls.Add(Column_GroupBox, 1, 2);
        Main_TableLayoutPanel.Controls.Add(Lookup_GridView, 0, 1);
        Main_TableLayoutPanel.Dock = DockStyle.Fill;
        Main_TableLayoutPanel.Location = new System.Drawing.Point(0, 0);
        Main_TableLayoutPanel.Name = "Main_TableLayoutPanel";
        Main_TableLayoutPanel.RowCount = 4;
        Main_TableLayoutPanel.RowStyles.Add(new RowStyle());
        Main_TableLayoutPanel.RowStyles.Add(new RowStyle());
        Main_TableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
        Main_TableLayoutPanel.RowStyles.Add(new RowStyle());
        Main_TableLayoutPanel.Size = new System.Drawing.Size(797, 518);
        Main_TableLayoutPanel.TabIndex = 15;
        // 
        // Buttons_FlowLayoutPanel
        // 
        Buttons_FlowLayoutPanel.AutoSize = true;
        Buttons_FlowLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        Main_TableLayoutPanel.SetColumnSpan(Buttons_FlowLayoutPanel, 2);
        Buttons_FlowLayoutPanel.Controls.Add(Cancel_Button);
        Buttons_FlowLayoutPanel.Controls.Add(Apply_Button);
        Buttons_FlowLayoutPanel.Controls.Add(OK_Button);
        Buttons_FlowLayoutPanel.Dock = DockStyle.Fill;
        Buttons_FlowLayoutPanel.FlowDirection = FlowDirection.RightToLeft;
        Buttons_FlowLayoutPanel.Location = new System.Drawing.Point(3, 479);
        Buttons_FlowLayoutPanel.Name = "Buttons_FlowLayoutPanel";
        Buttons_FlowLayoutPanel.Size = new System.Drawing.Size(791, 36);
        Buttons_FlowLayoutPanel.TabIndex = 16;
        Buttons_FlowLayoutPanel.WrapContents = false;
        // 
        // Lookup_ContextMenuStrip
        // 
        Lookup_ContextMenuStrip.Items.AddRange(new ToolStripItem[] { Delete_ToolStripMenuItem });
        Lookup_ContextMenuStrip.Name = "Lookup_ContextMenuStrip";
        Lookup_ContextMenuStrip.Size = new System.Drawing.Size(108, 26);
        // 
        // Delete_ToolStripMenuItem
        // 
        Delete_ToolStripMenuItem.Name = "Delete_ToolStripMenuItem";
        Delete_ToolStripMenuItem.Size = new System.Drawing.Size(107, 22);
        Delete_ToolStripMenuItem.Text = "Delete";
        Delete_ToolStripMenuItem.Click += Delete_ToolStripMenuItem_Click;
        // 
        // Lookup_Form
        // 
        AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
        AutoScaleMode = AutoScaleMode.Dpi;
        ClientSize = new System.Drawing.Size(797, 518);
        Controls.Add(Main_TableLayoutPanel);
        Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
        Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
        MinimumSize = new System.Drawing.Size(813, 556);
        Name = "Lookup_Form";
        Text = "Lookup Editor";
        FormClosing += Lookup_Form_FormClosing;
        ((System.ComponentModel.ISupportInitialize)Lookup_GridView).EndInit();
        Column_GroupBox.ResumeLayout(false);
        Column_GroupBox.PerformLayout();
        ColumnDetails_TableLayoutPanel.ResumeLayout(false);
        ColumnDetails_TableLayoutPanel.PerformLayout();
        TopButtons_FlowLayoutPanel.ResumeLayout(false);
        TopButtons_FlowLayoutPanel.PerformLayout();
        ImportExport_FlowLayoutPanel.ResumeLayout(false);
        ImportExport_FlowLayoutPanel.PerformLayout();
        Main_TableLayoutPanel.ResumeLayout(false);
        Main_TableLayoutPanel.PerformLayout();
        Buttons_FlowLayoutPanel.ResumeLayout(false);
        Buttons_FlowLayoutPanel.PerformLayout();
        Lookup_ContextMenuStrip.ResumeLayout(false);
        ResumeLayout(false);
        PerformLayout();

    }

    /// <summary>
    /// Controls built in InitializeComponent, where the handlers above are also attached to their
    /// events.
    /// </summary>
    private DataGridView Lookup_GridView;
    private ComboBox Lookups_ComboBox;
    private PriraTor.Desktop.UI.WinForms.Controls.IconButton New_Button;
    private PriraTor.Desktop.UI.WinForms.Controls.IconButton Copy_Button;
    private PriraTor.Desktop.UI.WinForms.Controls.IconButton Rename_Button;
    private PriraTor.Desktop.UI.WinForms.Controls.IconButton Delete_Button;
    private GroupBox Column_GroupBox;
    private ComboBox Type_ComboBox;
    private Label Type_Label;
    private TextBox Name_TextBox;
    private Label Name_Label;
    private Button ApplyChanges_Button;
    private Button AddColumn_Button;
    private Button DeleteColumn_Button;
    internal Button Cancel_Button;
    internal Button Apply_Button;
    internal Button OK_Button;
    private ToolTip Lookups_ToolTips;
    private Label Lookup_Label;
    private Label Warning_Label;
    private Button Import_Button;
    private Button Export_Button;
    private FlowLayoutPanel TopButtons_FlowLayoutPanel;
    private TableLayoutPanel Main_TableLayoutPanel;
    private FlowLayoutPanel Buttons_FlowLayoutPanel;
    private FlowLayoutPanel ImportExport_FlowLayoutPanel;
    private TableLayoutPanel ColumnDetails_TableLayoutPanel;
    private ContextMenuStrip Lookup_ContextMenuStrip;
    private ToolStripMenuItem Delete_ToolStripMenuItem;
    #endregion
}

/*
 * Saves a local document file into the ECM from a dialog, in one of two modes: upload it as a new
 * revision of an existing document number, or create a new document from selected indexes, field
 * values typed into a grid, and an optional list of tasks. Load runs SetupForm, which builds the
 * grid's two columns, adds one row per field definition fetched from the client and then calls
 * UpdateControls to enable the matching panel and set the OK button's state. The two search
 * buttons open SearchIndexes_Form to pick a document number or a set of indexes, and the tasks
 * button edits the task list through a joined-string round trip. OK runs SaveDocument; on success
 * the created or updated ids are exposed through DocumentId and DocumentSetId and the dialog
 * closes with OK. The _documentCreated and _tasksCreated fields carry progress across repeated OK
 * clicks, so a retry after a failed task neither creates the document again nor repeats tasks
 * already created.
 */
using PriraTor.Connectors.VelviNix.Ecm.Common;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.VelviNix.Ecm.Library;
using PriraTor.Connectors.VelviNix.Ecm.Library.Models;
using PriraTor.Connectors.VelviNix.Ecm.Settings;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace PriraTor.Connectors.VelviNix.Ecm.UI.Forms;

internal partial class OutputDocument_Form : BaseForm
{
    #region Constants ..............................................................

    /// <summary>
    /// View name handed to the document search dialog as its default view, so the document picker
    /// opens on document results.
    /// </summary>
    private const string DOCUMENT_VIEW_NAME = "docs";

    #endregion

    #region Private Members ..............................................................

    /// <summary>
    /// Chooses the starting mode in SetupForm: a value above 0 checks the new-version radio and
    /// pre-fills the document number, and 0 checks the new-document radio.
    /// </summary>
    private int _previousDocumentId;
    private string _documentPath;
    /// <summary>
    /// True only while SetupForm runs, so the radio CheckedChanged handlers and the grid's
    /// CellEnter redirect stay idle during setup.
    /// </summary>
    private bool _isLoading;
    /// <summary>
    /// Index strings returned by the index search dialog; null until the first selection. They are
    /// passed back to that dialog as its preselection and parsed into index ids by SaveDocument.
    /// </summary>
    private string[] _selectedIndexes;
    private SearchFormProfile _searchIndexesProfile;
    /// <summary>
    /// Task options built by the task form; SaveDocument creates one task per element after the
    /// document exists.
    /// </summary>
    private CreateTaskOptions[] _taskOptionsArray; //use array to support multiple tasks
    /// <summary>
    /// Set once CreateDocument succeeds, so a later OK click skips document creation and only
    /// creates outstanding tasks.
    /// </summary>
    private bool _documentCreated;
    /// <summary>
    /// Number of tasks, counted from the start of _taskOptionsArray, already created for the saved
    /// document; the task loop in SaveDocument resumes at this index.
    /// </summary>
    private int _tasksCreated;
    /// <summary>
    /// Chunk size handed to both UploadRevision and CreateDocument.
    /// </summary>
    private int _uploadChunkSize;
    private IContext _context;
    /// <summary>
    /// Holds the saved searches and last index view name; the search handlers write the dialog's
    /// values back into it after an OK.
    /// </summary>
    private OutputFormSettings _formSettings;
    private EcmSettings _ecmSettings;
    
    #endregion

    #region Properties ..............................................................

    public EcmSettings EcmSettingsFile
    {
        get { return _ecmSettings; }
    }

    /// <summary>
    /// Id of the revised or created document, filled by SaveDocument; read it after the dialog
    /// returns OK.
    /// </summary>
    public int DocumentId
    {
        get { return _documentId; }
    }

    /// <summary>
    /// Document set id returned by the upload or creation call, filled by SaveDocument alongside
    /// DocumentId.
    /// </summary>
    public int DocumentSetId
    {
        get { return _documentSetId; }
    }

    private int _documentId;

    private int _documentSetId;
    
    #endregion

    #region Constructors ..............................................................

    /// <summary>
    /// Only stores its arguments and builds the designer controls; the grid rows and mode selection
    /// are filled later, in the Load handler.
    /// </summary>
    internal OutputDocument_Form(IEcmClient client, IContext context, EcmSettings ecmSettings, OutputFormSettings output_settings, string document_path, int previous_doc_id, SearchFormProfile search_indexes_profile, int upload_chunk_size) : base(context.Logger, client)
    {
        _context = context;
        _ecmSettings = ecmSettings;
        _formSettings = output_settings;
        _documentPath = document_path;
        _previousDocumentId = previous_doc_id;
        _selectedIndexes = null;
        _searchIndexesProfile = search_indexes_profile;
        _uploadChunkSize = upload_chunk_size;

        InitializeComponent();
    }

    #endregion

    #region Private Methods ..............................................................

    /// <summary>
    /// Builds the field grid and selects the starting mode; any exception is logged as a warning
    /// and the form still opens with whatever was built.
    /// </summary>
    private void SetupForm()
    {
        try
        {
            NewVersion_RadioButton.Checked = _previousDocumentId > 0;
            NewDocument_RadioButton.Checked = _previousDocumentId == 0;

            // Setting a non-empty number fires DocumentNo_TextBox_TextChanged, which looks up and
            // shows the document set id.
            DocumentNo_TextBox.Text = _previousDocumentId > 0 ? _previousDocumentId.ToString() : "";

            // Removes the designer's columns, so every row is laid out with the two columns
            // created below.
            NewDocument_DataGridView.Columns.Clear();
            NewDocument_DataGridView.RowCount = 0;

            DataGridViewTextBoxCell cell1 = new DataGridViewTextBoxCell();
            cell1.Style.BackColor = System.Drawing.Color.LightGray;
            cell1.Style.SelectionBackColor = System.Drawing.Color.LightGray;
            cell1.Style.ForeColor = System.Drawing.Color.Black;
            cell1.Style.SelectionForeColor = System.Drawing.Color.Black;
            cell1.Style.Alignment = DataGridViewContentAlignment.MiddleLeft;
            cell1.Style.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular);
            // Wraps long field captions instead of cutting them off.
            cell1.Style.WrapMode = DataGridViewTriState.True;


            DataGridViewColumn dataGridViewColumn1 = new DataGridViewColumn(cell1);
            // With weights 30 and 70 in Fill mode, the caption column takes 30 / (30 + 70) = 30%
            // of the grid width and the value column the remaining 70%.
            dataGridViewColumn1.FillWeight = 30F;
            dataGridViewColumn1.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            NewDocument_DataGridView.Columns.Add(dataGridViewColumn1);

            DataGridViewTextBoxCell cell2 = new DataGridViewTextBoxCell();
            cell2.Style.BackColor = System.Drawing.Color.White;
            cell2.Style.SelectionBackColor = System.Drawing.Color.White;
            cell2.Style.ForeColor = System.Drawing.Color.Black;
            cell2.Style.SelectionForeColor = System.Drawing.Color.Black;
            cell2.Style.Alignment = DataGridViewContentAlignment.MiddleLeft;
            cell2.Style.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular);

            DataGridViewColumn dataGridViewColumn2 = new DataGridViewColumn(cell2);
            dataGridViewColumn2.FillWeight = 70F;
            dataGridViewColumn2.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            NewDocument_DataGridView.Columns.Add(dataGridViewColumn2);

            // Rows are added before UpdateControls so the grid is complete when the panels are
            // enabled.
            PopulateFieldsGrid();
            UpdateControls();
        }
        catch (Exception ex)
        {
            _logger.LogWarning($"SetupForm Exception: {ex.Message}");
        }
    }

    /// <summary>
    /// Adds one row per field definition returned by the client, with the caption in column 0 and
    /// an editable value cell in column 1, and stores the definition in the row's Tag for
    /// SaveDocument and the DataError handler to read.
    /// </summary>
    void PopulateFieldsGrid()
    {
        try
        {
            _logger.LogInformation($"Getting document field definitions");
            // Any exception here, including from the lookup calls below, stops adding rows and is
            // only logged, so the grid can end up partly filled.
            EcmClientResult<IList<DocumentFieldDefinition>> doc_fields_results = _client.GetDocumentFieldDefinitions(_ecmSettings);

            _logger.LogInformation("Adding document fields to DataGridView");
            foreach (DocumentFieldDefinition field_definition in doc_fields_results.Value)
            {
                var row_index = NewDocument_DataGridView.Rows.Add();
                DataGridViewRow row = NewDocument_DataGridView.Rows[row_index];
                // The Tag is the only link from a row back to its field definition.
                row.Tag = field_definition;

                row.Cells[0] = new DataGridViewTextBoxCell();
                row.Cells[0].Value = field_definition.DisplayName;
                row.Cells[0].ReadOnly = true;

                if (field_definition.IsMandatory)
                {
                    _logger.LogDebug($"Field is mandatory");
                    // Marks mandatory fields on screen only, for example "Author" becomes "Author
                    // *"; the mandatory check itself is done in SaveDocument.
                    row.Cells[0].Value = row.Cells[0].Value + " *";
                }

                //set cell types
                switch (field_definition.DataType)
                {
                    case DocumentFieldTypes.Date:
                        _logger.LogDebug($"Field display type = Date");
                        // Date cells take a DateTime? value, so typed text is converted by the
                        // grid and a failed conversion raises the DataError event handled below.
                        row.Cells[1].Style.Format = "d/M/yyyy";
                        row.Cells[1].ValueType = typeof(DateTime?);
                        break;
                    case DocumentFieldTypes.DateTime:
                        _logger.LogDebug($"Field display type = Date and Time");
                        row.Cells[1].Style.Format = "d/M/yyyy HH:mm";
                        row.Cells[1].ValueType = typeof(DateTime?);
                        break;
                }

                //get lookup types
                if (field_definition.IsLookup)
                {
                    _logger.LogDebug($"Field display type = Combo List Box");
                    // Lookup fields get a combo box cell in column 1, whose stored value is the
                    // chosen item's Value (an id), not its title.
                    var d_cell = new DataGridViewComboBoxCell();

                    ComboBoxItem[] combobox_source = null;
                    switch (field_definition.Field)
                    {
                        case SystemDocumentFields.Class:
                            // Class items are titled "Abbrev - Name" and hold the class id as the
                            // value.
                            combobox_source = _client.GetClasses().Value.Select(ClassificationInfoToComboBoxItem).ToArray();
                            break;
                        case SystemDocumentFields.ResponsibleOfficer:
                            combobox_source = _client.GetMembers(true).Value.Select(MemberInfoToComboBoxItem).ToArray();
                            break;
                        case SystemDocumentFields.CallSite:
                            combobox_source = _client.GetCallSites().Value.Select(CallSiteInfoToComboBoxItem).ToArray();
                            break;
                        case SystemDocumentFields.CallType:
                            combobox_source = _client.GetCallTypes().Value.Select(CallTypeInfoToComboBoxItem).ToArray();
                            break;
                        case SystemDocumentFields.QuickAddProfile:
                            combobox_source = _client.GetQuickAddProfiles().Value.ToArray().Select(QuickAddProfileToComboBoxItem).ToArray();                            
                            break;
                        default:
                            // An unsupported lookup leaves combobox_source null, so the cell ends
                            // up offering only the blank item.
                            _logger.LogWarning($"Lookup for field '{field_definition.Name}' is currently not supported");
                            break;
                    }

                    //sort the array items
                    combobox_source = combobox_source?.OrderBy(i => i.Title).ToArray();

                    // Fills before the cell is put into the row.
                    FillGridViewComboBoxCell(d_cell, combobox_source);

                    row.Cells[1] = d_cell;
                }
            }

        }
        catch (Exception ex)
        {
            _logger.LogWarning($"PopulateFieldsGrid Exception: {ex.Message}");
        }
    }

    /// <summary>
    /// These mappers turn each lookup record into a title shown in the combo box and a value stored
    /// in the cell.
    /// </summary>
    private static ComboBoxItem ClassificationInfoToComboBoxItem(ClassificationInfo class_info)
    {
        return new ComboBoxItem() { Title = $"{class_info.Abbrev} - {class_info.Name}", Value = class_info.ClassID };
    }

    private static ComboBoxItem MemberInfoToComboBoxItem(MemberInfo member_info)
    {
        return new ComboBoxItem() { Title = member_info.MemberName, Value = member_info.MemberID };
    }

    private static ComboBoxItem CallSiteInfoToComboBoxItem(CallSiteInfo call_site)
    {
        return new ComboBoxItem() { Title = call_site.SiteName, Value = call_site.SiteID };
    }
    private static ComboBoxItem CallTypeInfoToComboBoxItem(CallTypeInfo call_type)
    {
        return new ComboBoxItem() { Title = call_type.TypeName, Value = call_type.TypeID };
    }

    private static ComboBoxItem QuickAddProfileToComboBoxItem(QuickAddProfile quick_add_profile)
    {
        return new ComboBoxItem() { Title = quick_add_profile.Name, Value = quick_add_profile.Id };
    }

    /// <summary>
    /// DisplayMember and ValueMember bind by the property names Title and Value, so renaming either
    /// breaks the combo box binding.
    /// </summary>
    public struct ComboBoxItem
    {
        public string Title { get; set; }
        public object Value { get; set; }
    }

    /// <summary>
    /// Copies the items into a new list so the caller's array is not changed, treats null items as
    /// an empty list, and returns without doing anything when the cell is null; exceptions are only
    /// logged.
    /// </summary>
    private void FillGridViewComboBoxCell(DataGridViewComboBoxCell combobox_cell, IList<ComboBoxItem> combobox_items, bool allow_blank_value = true)
    {
        try
        {
            if (combobox_cell == null)
            {
                return;
            }

            List<ComboBoxItem> items = combobox_items != null ? combobox_items.ToList() : null;
            if (items == null)
            {
                items = new List<ComboBoxItem>();
            }

            //insert blank row at top of the list
            if (allow_blank_value)
            {
                // The blank entry has a null Value, which SaveDocument treats as no value, so the
                // user can leave or clear an optional lookup.
                items.Insert(0, new ComboBoxItem() { Title = "", Value = null });
            }

            combobox_cell.DataSource = items.ToArray();
            combobox_cell.DisplayMember = "Title";
            combobox_cell.ValueMember = "Value";
        }
        catch (Exception ex)
        {
            _logger.LogWarning(ex, ex.ToString());
        }
    }

    /// <summary>
    /// Enables OK only when the selected mode has its required input: a document number for a new
    /// version, or at least one index for a new document.
    /// </summary>
    private void UpdateOKButton()
    {
        bool validation_ok = true;

        //mandatory fields check
        if (NewVersion_RadioButton.Checked && DocumentNo_TextBox.Text == "")
        {
            //document number to update is mandatory
            validation_ok = false;
        }

        // Mandatory grid fields are not checked here; SaveDocument checks them when OK is pressed.
        if (NewDocument_RadioButton.Checked)
        {
            if (_selectedIndexes == null || _selectedIndexes.Length == 0)
            {
                //no indexes are selected
                validation_ok = false;
            }
        }

        OK_Button.Enabled = validation_ok;
    }

    /// <summary>
    /// Performs the save for the selected mode and reports the outcome as a result object;
    /// exceptions are caught and returned as an error result carrying the exception message.
    /// </summary>
    private EcmClientResult SaveDocument()
    {
        EcmClientResult client_result = null;

        try
        {
            if (NewVersion_RadioButton.Checked)
            {
                _logger.LogInformation($"Parsing document id");
                // The number comes from the read-only text box, filled from the previous document
                // id or the document search; text that is not a number throws and ends in the
                // catch below.
                _documentId = int.Parse(DocumentNo_TextBox.Text);
                // Set id 0 is passed to UploadRevision; on success both ids are replaced by the
                // values the upload returns.
                _documentSetId = 0;

                _logger.LogInformation($"Executing UploadRevision");
                var createDocInfo = new CreateDocInfo();
                var result = _client.UploadRevision(_documentId, _uploadChunkSize, createDocInfo, _documentSetId, _documentPath);
                if (result.Success)
                {
                    _documentId = result.Value.DocumentId.Value;
                    _documentSetId = result.Value.DocumentSetId.Value;
                    client_result = EcmClientResult.Ok();
                }
                else
                {
                    client_result = EcmClientResult.Error(result.ErrorMessage);
                }
            }
            else
            {
                _logger.LogInformation($"Extracting field values");
                CreateDocInfo create_doc_info = new CreateDocInfo();

                //indexes
                if (_selectedIndexes != null && _selectedIndexes.Length > 0)
                {
                    // Converts each selected index string to an index id through Utilities before
                    // it is added to the new document.
                    foreach (string index_set_string in _selectedIndexes)
                    {
                        var index_id = Utilities.GetIdFromDocumentIndexString(index_set_string);
                        _logger.LogDebug($"Extracted document index: {index_id}");

                        create_doc_info.Indexes.Add(index_id);
                    }
                }

                // Reads every grid row; a row's definition comes from its Tag, set in
                // PopulateFieldsGrid.
                foreach (DataGridViewRow row in NewDocument_DataGridView.Rows)
                {
                    var definition_object = row.Tag as DocumentFieldDefinition;
                    //document fields
                    var has_row_value = row.Cells[1].Value != null && !(row.Cells[1].Value is DBNull);
                    if (has_row_value)
                    {
                        _logger.LogInformation($"Extracting value from DataGridView. Field={definition_object.Name}");

                        // Precis, DocumentDate, Class and Author go into their own CreateDocInfo
                        // properties and continue to the next row; Other, ResponsibleOfficer,
                        // QuickAddProfile and every field not listed fall through and are added as
                        // a generic FieldValue.
                        switch (definition_object.Field)
                        {
                            case SystemDocumentFields.Precis:
                                create_doc_info.Precis = Convert.ToString(row.Cells[1].Value);
                                continue;
                            case SystemDocumentFields.DocumentDate:
                                create_doc_info.DocumentDate = Convert.ToDateTime(row.Cells[1].Value);
                                continue;
                            case SystemDocumentFields.Class:
                                create_doc_info.ClassID = Convert.ToInt32(row.Cells[1].Value);
                                continue;
                            case SystemDocumentFields.Author:
                                create_doc_info.Author = Convert.ToString(row.Cells[1].Value);
                                continue;
                            case SystemDocumentFields.Other:
                                break;
                            case SystemDocumentFields.ResponsibleOfficer:
                                break;
                            case SystemDocumentFields.QuickAddProfile:
                                break;
                        }

                        var field_value = new FieldValue();
                        field_value.Caption = definition_object.Name;
                        field_value.Defintion = definition_object;
                        field_value.Value = row.Cells[1].Value;

                        create_doc_info.Fields.Add(field_value);
                    }

                    // Returns at the first mandatory field left empty, before any upload, so
                    // nothing is created on the server.
                    if (definition_object.IsMandatory && !has_row_value)
                    {
                        return EcmClientResult.Error($"Field '{definition_object.DisplayName}' is mandatory.");
                    }
                }

                _logger.LogInformation($"Executing CreateDocument");
                // On a retry after the document was created, the call is skipped and result stays
                // null; the check below tests _documentCreated first, so the null result is never
                // read. Example: the first OK creates the document and task 2 of 3 fails, leaving
                // _tasksCreated at 1; the next OK skips creation and resumes at task index 1.
                var result = _documentCreated ? null : _client.CreateDocument(_documentPath, true, _uploadChunkSize, create_doc_info);
                if (_documentCreated || result.Success)
                {
                    if (!_documentCreated)
                    {
                        // A missing id in the result becomes 0.
                        _documentId = result.Value.DocumentId.GetValueOrDefault();
                        _documentSetId = result.Value.DocumentSetId.GetValueOrDefault();
                        _documentCreated = true;
                    }

                    //action tasks
                    if (_taskOptionsArray != null && _taskOptionsArray.Length > 0)
                    {
                        // Starts after the tasks already created by an earlier OK click.
                        for (int i = _tasksCreated; i < _taskOptionsArray.Length; i++)
                        {
                            _logger.LogInformation($"Executing CreateTask");
                            var create_task_result = _client.CreateTask(_documentId, _taskOptionsArray[i]);
                            _logger.LogInformation($"CreateTask Success = {create_task_result.Success}");

                            if (!create_task_result.Success)
                            {
                                client_result = EcmClientResult.Error(create_task_result.ErrorMessage);
                                return client_result;
                            }
                            // Recorded after each success, so a failure on the next task keeps the
                            // count of finished ones.
                            _tasksCreated = i + 1;
                        }
                    }

                    client_result = EcmClientResult.Ok();
                }
                else
                {
                    client_result = EcmClientResult.Error(result.ErrorMessage);
                }
            }
        }
        catch (Exception ex)
        {
            _logger.LogWarning(ex, ex.ToString());
            client_result = EcmClientResult<string>.Error(ex.Message);
        }

        return client_result;
    }

    /// <summary>
    /// Enables the panel that matches the checked radio and shows the index count only in
    /// new-document mode, then refreshes the OK button.
    /// </summary>
    private void UpdateControls()
    {
        bool new_doc_radio_checked = NewDocument_RadioButton.Checked;

        //enable panels based on the selected radio button
        NewVersion_TableLayoutPanel.Enabled = !new_doc_radio_checked;
        NewDocument_TableLayoutPanel.Enabled = new_doc_radio_checked;

        IndexCount_Label.Text = "";
        if (new_doc_radio_checked)
        {
            int num_selected = _selectedIndexes != null ? _selectedIndexes.Length : 0;
            IndexCount_Label.Text = $"Index count = {num_selected}";
        }

        //now update ok button state
        UpdateOKButton();
    }

    /// <summary>
    /// Moves the current cell from the caption column to the value cell of the same row and starts
    /// editing, so the user can type at once.
    /// </summary>
    private void SelectCurrentRowFieldValueCell()
    {
        NewDocument_DataGridView.CurrentCell = NewDocument_DataGridView[1, NewDocument_DataGridView.CurrentCell.RowIndex];
        // Passing true selects the cell's existing text when editing starts.
        NewDocument_DataGridView.BeginEdit(true);
    }
    
    #endregion

    #region Event Handlers ..............................................................

    /// <summary>
    /// Runs the save with a wait cursor; on failure the dialog stays open with an error box, so the
    /// user can correct input and press OK again, which resumes from the saved progress.
    /// </summary>
    private void OK_Button_Click(object sender, EventArgs e)
    {
        this.Cursor = Cursors.WaitCursor;
        base.UseWaitCursor = true;

        EcmClientResult result = SaveDocument();

        this.Cursor = Cursors.Default;
        base.UseWaitCursor = false;

        if (result.Success)
        {
            _logger.LogInformation($"CreateDocument successful");

            DialogResult = DialogResult.OK;
            Close();
        }
        else
        {
            System.Windows.Forms.MessageBox.Show(this, result.ErrorMessage, "Save Failed", System.Windows.Forms.MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }

    /// <summary>
    /// Sets _isLoading around SetupForm so the radio changes it makes do not run UpdateControls
    /// early; SetupForm calls UpdateControls itself at the end.
    /// </summary>
    private void OutputDocument_Form_Load(object sender, EventArgs e)
    {
        this.Cursor = Cursors.WaitCursor;
        base.UseWaitCursor = true;

        _isLoading = true;
        SetupForm();
        _isLoading = false;

        this.Cursor = Cursors.Default;
        base.UseWaitCursor = false;
    }
    
    /// <summary>
    /// Closes with Cancel; DocumentId and DocumentSetId are not set by this path.
    /// </summary>
    private void Cancel_Button_Click(object sender, EventArgs e)
    {
        DialogResult = DialogResult.Cancel;
        Close();
    }

    /// <summary>
    /// Switching mode changes both radio buttons, so UpdateControls runs once from each handler.
    /// </summary>
    private void NewVersion_RadioButton_CheckedChanged(object sender, EventArgs e)
    {
        if (!_isLoading)
        {
            UpdateControls();
        }
    }

    private void NewDocument_RadioButton_CheckedChanged(object sender, EventArgs e)
    {
        if (!_isLoading)
        {
            UpdateControls();
        }
    }
    
    /// <summary>
    /// Opens the search dialog in single-select mode on the document view; the first selected index
    /// string is turned into an id and then into a document number, which goes into the text box
    /// and triggers the set id lookup. Exceptions are only logged.
    /// </summary>
    private void SearchDocuments_Button_Click(object sender, EventArgs e)
    {
        try
        {
            using (SearchIndexes_Form form = new SearchIndexes_Form(_client, _context))
            {
                //set form settings

                SearchFormProfile document_search_profile = Utilities.GetDocumentSearchFormProfile(_client);
                form.AllowMultiSelect = false;
                form.DisableViewCombo = true;
                form.DisableAddNewIndex = true;
                form.DefaultViewName = DOCUMENT_VIEW_NAME;
                form.SavedSearches = _formSettings.SavedDocumentSearches;

                //open the form
                if (form.ShowDialog(null, document_search_profile, false, base.Handle) == DialogResult.OK)
                {
                    if (form.SelectedIndexes != null && form.SelectedIndexes.Length > 0)
                    {
                        var index_id = Utilities.GetIdFromDocumentIndexString(form.SelectedIndexes[0]);
                        EcmClientResult<int> result = _client.DocumentIdFromIndexString(index_id);
                        if (result.Success)
                        {
                            DocumentNo_TextBox.Text = result.Value.ToString();
                        }
                        else
                        {
                            MessageBox.Show(this, result.ErrorMessage, "", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }

                    // Saved searches are written back whenever the dialog returns OK, even if
                    // nothing was selected.
                    _formSettings.SavedDocumentSearches = form.SavedSearches;                    
                }
            }
        }
        catch (Exception ex)
        {
            _logger.LogWarning($"SearchDocuments_Button_Click Exception: {ex.Message}");
        }

        // Runs even after an exception, because the document number may have changed.
        UpdateOKButton();
    }

    /// <summary>
    /// Opens the search dialog in multi-select mode with the current selection preloaded; on OK it
    /// replaces the selection and stores the view name and saved searches, while Cancel keeps the
    /// previous selection.
    /// </summary>
    private void SearchIndexes_Button_Click(object sender, EventArgs e)
    {
        using (SearchIndexes_Form form = new SearchIndexes_Form(_client, _context))
        {
            //set form settings
            form.AllowMultiSelect = true;
            form.DisableViewCombo = false;
            form.DisableAddNewIndex = false;
            form.DefaultViewName = _formSettings.LastIndexSearchViewName;
            form.SavedSearches = _formSettings.SavedIndexSearches;

            //open the form
            if (form.ShowDialog(_selectedIndexes, _searchIndexesProfile, false, base.Handle) == DialogResult.OK)
            {
                _logger.LogInformation("Updating selected indexes");
                _selectedIndexes = form.SelectedIndexes;
                _formSettings.LastIndexSearchViewName = form.DefaultViewName;
                _formSettings.SavedIndexSearches = form.SavedSearches;

                UpdateControls();
            }
        }
    }

    /// <summary>
    /// Shows the expected format when a date or date-time value fails to convert; failures on other
    /// field types are only logged.
    /// </summary>
    private void NewDocument_DataGridView_DataError(object sender, DataGridViewDataErrorEventArgs e)
    {
        try
        {
            var definition_object = NewDocument_DataGridView.Rows[e.RowIndex].Tag as DocumentFieldDefinition;

            _logger.LogWarning($"DataError on field '{definition_object.DisplayName}' = {e.Exception.Message}");

            switch (definition_object.DataType)
            {
                case DocumentFieldTypes.Date:
                    MessageBox.Show("Please enter a valid date in format d/M/yyyy", "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    break;
                case DocumentFieldTypes.DateTime:
                    MessageBox.Show("Please enter a valid date in format d/M/yyyy HH:mm", "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    break;
            }


        }
        catch (Exception ex)
        {
            _logger.LogWarning(ex, ex.ToString());
        }
    }

    /// <summary>
    /// Hooks the editing control the grid is about to show: text boxes get the space-key shortcut
    /// for dates, and combo boxes get the select-first-item handler.
    /// </summary>
    private void NewDocument_DataGridView_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
    {
        try
        {
            // Compares exact types, so only the grid's own text box and combo box editing controls
            // are hooked.
            if (e.Control.GetType() == typeof(DataGridViewTextBoxEditingControl))
            {
                DataGridViewTextBoxEditingControl tb = e.Control as DataGridViewTextBoxEditingControl;
                tb.KeyPress += DataGridViewTextBoxEditingControl_KeyPress;
            }

            if (e.Control.GetType() == typeof(DataGridViewComboBoxEditingControl))
            {
                DataGridViewComboBoxEditingControl cb = e.Control as DataGridViewComboBoxEditingControl;
                cb.Enter += DataGridViewComboBoxEditingControl_Enter;
            }
            
        }
        catch (Exception)
        {
        }
    }
    
    /// <summary>
    /// When an empty combo box is entered, selects index 0; with the blank entry added by
    /// FillGridViewComboBoxCell, that first item is the blank one.
    /// </summary>
    private void DataGridViewComboBoxEditingControl_Enter(object sender, EventArgs e)
    {
        try
        {
            var combobox = (DataGridViewComboBoxEditingControl)sender;

            if (combobox.SelectedItem == null && combobox.Items.Count > 0)
            {
                _logger.LogInformation($"Entered DataGridViewComboBoxEditingControl. Selecting first item");
                combobox.SelectedIndex = 0;
            }
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// In a date or date-time cell that is empty or holds a single space, pressing space writes the
    /// current time minus 10 minutes in the cell's format; at 09:05, for example, the time part
    /// becomes 08:55.
    /// </summary>
    private void DataGridViewTextBoxEditingControl_KeyPress(object sender, KeyPressEventArgs e)
    {
        try
        {
            DataGridViewTextBoxEditingControl tb = (DataGridViewTextBoxEditingControl)sender;

            if (e.KeyChar == ' ' && NewDocument_DataGridView.CurrentCell.ValueType == typeof(DateTime?))
            {
                if (tb.Text == "" || tb.Text == " ")
                {
                    _logger.LogInformation($"Space key is down. Populating cell with current Date/Time");
                    tb.Text = DateTime.Now.AddMinutes(-10).ToString(NewDocument_DataGridView.CurrentCell.Style.Format);
                }
            }
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// In new-document mode, focuses the grid and starts editing the first row's value cell; if the
    /// grid has no rows, the indexer throws and the catch leaves focus as it is.
    /// </summary>
    private void OutputDocument_Form_Shown(object sender, EventArgs e)
    {
        try
        {
            //set focus first control / cell (after form is loaded)
            if (NewDocument_RadioButton.Checked)
            {
                this.NewDocument_DataGridView.Focus();
                this.NewDocument_DataGridView.CurrentCell = this.NewDocument_DataGridView[1, 0];
                this.NewDocument_DataGridView.BeginEdit(false);
            }
            else
            {
                this.SearchDocuments_Button.Focus();
            }
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Only entering the caption column triggers the redirect, so moving to the value column does
    /// not call it again.
    /// </summary>
    private void NewDocument_DataGridView_CellEnter(object sender, DataGridViewCellEventArgs e)
    {
        //select the cell so user can enter value straight away
        if (sender == NewDocument_DataGridView && !_isLoading && NewDocument_DataGridView.CurrentCell.ColumnIndex == 0)
        {
            //defer SelectCurrentRowFieldValueCell() so arrow keys can still be used to navigate rows / select cells
            NewDocument_DataGridView.BeginInvoke(new MethodInvoker(SelectCurrentRowFieldValueCell));            
        }
    }
    #endregion

    /// <summary>
    /// Clears the document set box and, when the text parses as an integer, fills it with the set
    /// id looked up from the client; text that is not a number leaves it empty, and empty text
    /// returns without touching the set box.
    /// </summary>
    private void DocumentNo_TextBox_TextChanged(object sender, EventArgs e)
    {
        if (DocumentNo_TextBox.Text != "")
        {
            DocumentSet_TextBox.Clear();
            if (int.TryParse(DocumentNo_TextBox.Text, out int document_id))
            {
                EcmClientResult<int> document_set_result = _client.GetDocumentSetID(document_id);
                if (document_set_result.Success)
                {
                    DocumentSet_TextBox.Text = document_set_result.Value.ToString();
                }
                else
                {
                    MessageBox.Show(this, document_set_result.ErrorMessage, "", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }
    }

    /// <summary>
    /// Turns each task option into a string, joins them for the task form, and on success replaces
    /// the whole array with the parsed result and updates the task count label; on failure or
    /// cancel the array stays as it was.
    /// </summary>
    private void ActionTasks_Button_Click(object sender, EventArgs e)
    {
        //create empty array if null (prevent exception if null)
        if (_taskOptionsArray == null)
        {
            _taskOptionsArray = new CreateTaskOptions[0];
        }

        //convert items to one string
        var task_options_strings = new string[_taskOptionsArray.Length];
        for (int i = 0; i < _taskOptionsArray.Length; i++)
        {
            task_options_strings[i] = Utilities.CreateTaskOptionsToString(_taskOptionsArray[i]);
        }

        // Two tasks serialised as "A" and "B" become "A || B"; an empty array gives an empty
        // string.
        var join_options_string = string.Join(" || ", task_options_strings);

        EcmClientResult<string> taskOptionsResults = Utilities.ShowCreateTaskForm(_context, _client, join_options_string, base.Handle);

        if (taskOptionsResults.Success)
        {
            //convert string back to collection
            join_options_string = taskOptionsResults.Value; //the string of tasks separated by ||           

            //add the task to the collection
            _logger.LogDebug($"Adding items to tasks array");
            // GetCreateTaskOptionsFromString splits the returned string back into task options,
            // one per entry.
            _taskOptionsArray = Utilities.GetCreateTaskOptionsFromString(join_options_string).ToArray();

            TaskCount_Label.Text = $"Task count = {_taskOptionsArray.Length}";
        }
    }
}

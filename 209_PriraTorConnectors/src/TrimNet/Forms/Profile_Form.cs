/*
 * Shows a modal dialog that files one document into a records manager through an
 * IRecordsManagerClient. The document can become a new record, a revision, replacement or
 * rendition of an existing record, or a new record linked to an existing one as related or as a
 * redaction. ShowDialog stores its arguments in fields, calls SetupForm and then LoadSettings, and
 * shows the form through the context's IWindowManager. The user picks or searches a record in a
 * list, and UpdateRecordButtons enables the matching actions. Each action button calls
 * OutputDocument, which saves the settings, hides the form while the client works, and closes with
 * OK only on success. The caller then reads ProfiledRecordId and ProfiledRecordUri.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using Size = System.Drawing.Size;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using Microsoft.Extensions.Logging;

using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.UI;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.TrimNet.Library;
using PriraTor.Connectors.TrimNet.Common;

namespace PriraTor.Connectors.TrimNet.Forms
{
    /// <summary>
    /// Fields are filled by ShowDialog before any other method runs, so every private method
    /// depends on ShowDialog having been called first.
    /// </summary>
    internal class Profile_Form : Form
    {
        #region "Constants"

        /// <summary>
        /// Comma-separated wildcard patterns, passed as they are to BrowseRecords when the record
        /// number box is empty.
        /// </summary>
        private const string DEFAULT_IMPORT_FILE_TYPES = "*.tif,*.pdf,*.bmp,*.gif,*.jpg,*.jp2,*.png";

        /// <summary>
        /// How many record numbers SaveSettings keeps from the top of the list. Searched records
        /// are inserted at the top, so the most recently found ones are kept. With 7 items listed,
        /// only the first 5 are saved.
        /// </summary>
        private const int PREVIOUS_RECORD_NUMBERS_LIMIT = 5;

        #endregion

        #region "Data Types"

        /// <summary>
        /// Defines the action to take when profiling an object into TRIM.
        /// </summary>
        private enum OutputMethods
        {
            /// <summary>
            /// Chosen by NewRecord_Button. It is the only method that needs no selected record.
            /// </summary>
            NewRecord,
            /// <summary>
            /// Chosen by AttachVersion_Button. It calls AttachVersion with its flag false.
            /// </summary>
            Revision,
            /// <summary>
            /// Chosen by ReplaceExisting_Button. It calls the same AttachVersion as Revision, but
            /// with the flag true.
            /// </summary>
            Replace,
            /// <summary>
            /// Chosen by AttachRendition_Button. It asks for a description before calling
            /// AttachRendition.
            /// </summary>
            Rendition,
            /// <summary>
            /// Chosen by CreateRelationship_Button. It creates a new record whose parent is the
            /// selected record, with RelationshipType.RelatedTo.
            /// </summary>
            RelateTo,
            /// <summary>
            /// Chosen by CreateRedaction_Button. It creates a new record whose parent is the
            /// selected record, with RelationshipType.RedactionOf.
            /// </summary>
            RedactionOf
        }

        #endregion

        #region "Declarations"

        /// <summary>
        /// Gives the logger, the services (IWindowManager, IFormTools) and the previous document
        /// references that LoadSettings reads.
        /// </summary>
        private IContext _context;

        /// <summary>
        /// LoadSettings fills the controls from this object. SaveSettings writes the controls back
        /// to it, and GetCreateRecordOptions builds each new record's options from it.
        /// </summary>
        private ProfileFormSettings _formSettings;

        private IRecordsManagerClient _clientProxy;

        /// <summary>
        /// Path of the document being filed. Every client call receives it, and UpdateRecordButtons
        /// compares its extension with the selected record's extension.
        /// </summary>
        private string? _outputFilePath;

        /// <summary>
        /// Owner window handle. It is passed to the client's create, attach and browse-record-type
        /// calls instead of this form's Handle.
        /// </summary>
        private nint _parentHandle;

        /// <summary>
        /// The result for the caller. ShowDialog clears it, and it is set only after a successful
        /// output.
        /// </summary>
        private string? _profiledRecordId;

        /// <summary>
        /// Companion to _profiledRecordId. It stays 0 unless an output succeeds.
        /// </summary>
        private long _profiledRecordUri;

        private IContainer components;

        private GroupBox NewRecord_GroupBox;

        private Button Cancel1_Button;

        private Button NewRecord_Button;

        private ToolTip toolTip1;

        private GroupBox ExistingRecord_GroupBox;

        private Button SearchRecords_Button;

        private Button AttachVersion_Button;

        private Button AttachRendition_Button;

        private Button ReplaceExisting_Button;

        private Button CreateRelationship_Button;

        private Button CreateRedaction_Button;

        private Button Cancel2_Button;

        private TableLayoutPanel tableLayoutPanel1;

        private TableLayoutPanel tableLayoutPanel2;

        private TableLayoutPanel tableLayoutPanel3;

        private FlowLayoutPanel flowLayoutPanel1;

        private Label DefaultContainer_Label;

        private Label Title_Label;

        private Label UseValue_Label;

        private Label InField_Label;

        private CheckBox MakeRecord_CheckBox;

        private TextBox DefaultContainer_TextBox;

        private TableLayoutPanel Records_TableLayoutPanel;

        private Label Record_Label;

        private Label InheritSystemFields_Label;

        private Label InheritUserFields_Label;

        private TextBox DefaultTitle_TextBox;

        private TextBox UseValue_TextBox;

        private TextBox InField_TextBox;

        private TextBox Record_TextBox;

        private TextBox InheritSystemFields_TextBox;

        private TextBox InheritUserFields_TextBox;

        private ListView TrimRecords_ListView;

        private LinkLabel AdvancedOptions_LinkLabel;

        private GroupBox AdvancedOptions_GroupBox;

        private TableLayoutPanel AdvancedOptions_TableLayoutPanel;

        #endregion

        #region "Constructor / Destructor"

        /// <summary>
        /// Initializes a new instance of the <see cref="Profile_Form"/> class.
        /// </summary>
        internal Profile_Form()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Releases the resources used by the form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The designer's container owns the ToolTip, so disposing it releases the tooltip
            // along with the form.
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #endregion

        #region "Public Properties"

        /// <summary>
        /// Gets or sets the profiled record id.
        /// </summary>
        public string? ProfiledRecordId
        {
            // Read by the caller after ShowDialog returns OK. Otherwise it holds the empty string
            // set at the start of ShowDialog.
            get { return _profiledRecordId; }

            set { _profiledRecordId = value; }
        }

        /// <summary>
        /// Gets or sets the profiled record URI.
        /// </summary>
        public long ProfiledRecordUri
        {
            // The URI of the record that the last successful output created or changed.
            get { return _profiledRecordUri; }

            set { _profiledRecordUri = value; }
        }

        #endregion

        #region "Public Methods"

        /// <param name="context">The context.</param>
        internal DialogResult ShowDialog(IContext context, IRecordsManagerClient client_proxy, ProfileFormSettings form_settings, string file_path, nint owner_handle)
        {
            // These assignments must come before SetupForm and LoadSettings, which read
            // _formSettings, _context and _clientProxy.
            _context = context;

            _clientProxy = client_proxy;

            _formSettings = form_settings;

            _outputFilePath = file_path;

            _parentHandle = owner_handle;

            // The results are reset so that a reused form never reports the record from an earlier
            // run when this run is cancelled or fails.
            _profiledRecordId = "";
            _profiledRecordUri = 0;

            DialogResult dialog_result;

            try
            {
                // SetupForm clears the list's columns and items, so it must run before
                // LoadSettings adds the previous records. Swapping the two would wipe the loaded
                // list.
                SetupForm();

                LoadSettings();

                IWindowManager wm = context.GetService<IWindowManager>();

                // The window manager shows the form modally, centred on owner_handle, using the
                // position stored in form_settings. Its result is whatever DialogResult
                // OutputDocument or the Cancel handler set before closing.
                dialog_result = wm.ShowDialog(this, form_settings.PositionSetting,
                    owner_handle, WindowStartupLocation.CenterOwner);
            }
            catch (Exception error)
            {
                // Any failure while preparing or showing the dialog is logged and reported to the
                // caller as Abort rather than thrown.
                _context.Logger.LogWarning(error, "{error}", error);

                dialog_result = DialogResult.Abort;
            }

            return dialog_result;
        }

        #endregion

        #region "Private Methods"

        /// <summary>
        /// Loads the settings.
        /// </summary>
        private void LoadSettings()
        {
            try
            {
                DefaultTitle_TextBox.Text = _formSettings.DefaultTitle;

                DefaultContainer_TextBox.Text = _formSettings.DefaultContainer;

                UseValue_TextBox.Text = _formSettings.UserFieldValue;

                InField_TextBox.Text = _formSettings.UserFieldName;

                InheritSystemFields_TextBox.Text = _formSettings.InheritSdfValues;

                InheritUserFields_TextBox.Text = _formSettings.InheritUdfValues;

                MakeRecord_CheckBox.Checked = _formSettings.MakeRecord;

                string? precord_number = null;

                // A record number from the context's previous OpenTHERM reference becomes the
                // preferred entry. It goes to the front of the list and is the item LoadSettings
                // selects.
                if (_context.PreviousDocumentReferences.ContainsType(DocumentReferenceTypes.OpenTHERM))
                {
                    precord_number = _context.PreviousDocumentReferences.FirstItemByType(DocumentReferenceTypes.OpenTHERM).InternalValue;

                    if (!string.IsNullOrEmpty(precord_number))
                    {
                        // add precord_number to the start of the sequence.
                        _formSettings.PreviousRecordNumbers = new string[] { precord_number }.Concat(_formSettings.PreviousRecordNumbers);
                    }
                }

                // remove any duplicates.
                _formSettings.PreviousRecordNumbers = _formSettings.PreviousRecordNumbers?.Distinct(StringComparer.CurrentCultureIgnoreCase)
                                                        ?? [];

                _context.Logger.LogDebug("Previous document references = " + (string.Join(",", _formSettings.PreviousRecordNumbers)));

                // Each number is looked up again through the client. Numbers that return null are
                // skipped, and lookups that throw are logged on their own, so one bad number does
                // not stop the rest.
                foreach (string record_number in _formSettings.PreviousRecordNumbers)
                {
                    try
                    {
                        RecordInfo? record_info = _clientProxy.GetRecordInfoByNumber(record_number);

                        if (record_info != null)
                        {
                            // Only the entry matching the preferred number is added as selected.
                            // The others are appended unselected, in the order of the list.
                            bool selected = String.Equals(record_number, precord_number, StringComparison.CurrentCultureIgnoreCase);

                            AddRecordInfoToList(record_info, -1, selected);
                        }
                    }
                    catch (Exception error)
                    {
                        _context.Logger.LogWarning(error, "{error}", error);
                    }
                }

                // If no entry matched the preferred number but some records loaded, the last item
                // in the list is selected so that an existing record is always chosen when one is
                // shown.
                if (TrimRecords_ListView.SelectedItems.Count == 0 && TrimRecords_ListView.Items.Count > 0)
                {
                    TrimRecords_ListView.Items[TrimRecords_ListView.Items.Count - 1].Selected = true;
                }
            }
            catch (Exception error)
            {
                _context.Logger.LogWarning(error, "{error}", error);
            }
        }

        /// <summary>
        /// Saves the settings.
        /// </summary>
        private void SaveSettings()
        {
            // Called at the start of OutputDocument, so the edited values are stored even when the
            // output is later cancelled or fails. Cancel_Button_Click never calls it.
            try
            {
                _formSettings.DefaultTitle = DefaultTitle_TextBox.Text;

                _formSettings.DefaultContainer = DefaultContainer_TextBox.Text;

                _formSettings.UserFieldValue = UseValue_TextBox.Text;

                _formSettings.UserFieldName = InField_TextBox.Text;

                _formSettings.InheritSdfValues = InheritSystemFields_TextBox.Text;

                _formSettings.InheritUdfValues = InheritUserFields_TextBox.Text;

                _formSettings.MakeRecord = MakeRecord_CheckBox.Checked;

                // Reads each list item's Tag in display order and keeps the first
                // PREVIOUS_RECORD_NUMBERS_LIMIT numbers. The result becomes the next run's
                // PreviousRecordNumbers for LoadSettings.
                _formSettings.PreviousRecordNumbers = (from ListViewItem i in TrimRecords_ListView.Items
                                                       select (i.Tag as RecordInfo)!.Number).Take(PREVIOUS_RECORD_NUMBERS_LIMIT).ToList();
            }
            catch (Exception error)
            {
                _context.Logger.LogWarning(error, "{error}", error);
            }
        }

        /// <summary>
        /// Setup the form.
        /// </summary>
        private void SetupForm()
        {
            Text = "Profile Document into AlraVia Content Manager";

            TrimRecords_ListView.Columns.Clear();

            // A width of -2 makes the column size itself to its header text.
            TrimRecords_ListView.Columns.Add("Record Number", -2);

            TrimRecords_ListView.Columns.Add("Title", -2);

            TrimRecords_ListView.Items.Clear();

            TrimRecords_ListView.FullRowSelect = true;

            // Single selection matches UpdateRecordButtons and OutputDocument, which act only when
            // exactly one item is selected.
            TrimRecords_ListView.MultiSelect = false;

            // Keeps the selected record highlighted while focus is on other controls, so the user
            // can see which record an action will use.
            TrimRecords_ListView.HideSelection = false;

            // The existing-record buttons start disabled. They become enabled only when
            // UpdateRecordButtons sees a selected record.
            AttachRendition_Button.Enabled = false;

            AttachVersion_Button.Enabled = false;

            ReplaceExisting_Button.Enabled = false;

            CreateRelationship_Button.Enabled = false;

            CreateRedaction_Button.Enabled = false;

            // The Replace button's visibility comes from settings. Its enabled state is still
            // managed by UpdateRecordButtons.
            ReplaceExisting_Button.Visible = _formSettings.ShowReplaceRecordButton;
        }

        /// <summary>
        /// Updates the record buttons.
        /// </summary>
        private void UpdateRecordButtons()
        {
            bool AttachRendition_Enabled = false;
            bool AttachVersion_Enabled = false;
            bool CreateRedaction_Enabled = false;
            bool CreateRelationship_Enabled = false;
            bool Replace_Enabled = false;

            // Every button stays disabled unless exactly one item is selected and its Tag holds a
            // RecordInfo.
            if (TrimRecords_ListView.SelectedItems.Count == 1)
            {
                RecordInfo? record_info = TrimRecords_ListView.SelectedItems[0].Tag as RecordInfo;

                if (record_info != null)
                {
                    AttachVersion_Enabled = true;

                    CreateRedaction_Enabled = true;

                    CreateRelationship_Enabled = true;

                    // Replace and Rendition are offered only for records whose IsElectronic is
                    // true.
                    if (record_info.IsElectronic == true)
                    {
                        string? output_file_path = Path.GetExtension(_outputFilePath);

                        output_file_path = output_file_path?.TrimStart('.');

                        // Rendition is offered only when the extensions differ, compared without
                        // case. For example, output "scan.pdf" gives "pdf". A record with
                        // Extension "PDF" compares equal, so Rendition is disabled, while a "docx"
                        // record enables it.
                        AttachRendition_Enabled = string.Compare(record_info.Extension, output_file_path, true) != 0;

                        Replace_Enabled = true;
                    }
                }
            }

            // The flags are gathered first and applied together at the end, so every button gets a
            // definite state on each call.
            AttachRendition_Button.Enabled = AttachRendition_Enabled;

            AttachVersion_Button.Enabled = AttachVersion_Enabled;

            CreateRedaction_Button.Enabled = CreateRedaction_Enabled;

            CreateRelationship_Button.Enabled = CreateRelationship_Enabled;

            ReplaceExisting_Button.Enabled = Replace_Enabled;
        }

        /// <summary>
        /// Adds the record information to list.
        /// </summary>
        /// <param name="record_info">The record information.</param>
        private void AddRecordInfoToList(RecordInfo record_info, int insert_at = -1, bool selected = true)
        {
            // The RecordInfo is stored in Tag. UpdateRecordButtons, SaveSettings and
            // OutputDocument all read the record back from there.
            ListViewItem newItem = new ListViewItem(new string[] { record_info.Number!, record_info.Title! })
            {
                Tag = record_info,
                Selected = selected
            };

            TrimRecords_ListView.SuspendLayout();

            try
            {
                // A negative insert_at, the default, appends the item. SearchForExistingRecord
                // passes 0 to put new finds at the top.
                if (insert_at > -1)
                {
                    TrimRecords_ListView.Items.Insert(insert_at, newItem);
                }
                else
                {
                    TrimRecords_ListView.Items.Add(newItem);
                }

                // Column 0 is sized to its header and column 1 to its content, so long titles
                // widen the title column.
                TrimRecords_ListView.AutoResizeColumn(0, ColumnHeaderAutoResizeStyle.HeaderSize);

                TrimRecords_ListView.AutoResizeColumn(1, ColumnHeaderAutoResizeStyle.ColumnContent);
            }
            finally
            {
                // Layout is resumed in finally so the list is never left suspended if inserting
                // throws.
                TrimRecords_ListView.ResumeLayout(true);

                TrimRecords_ListView.Focus();
            }
        }

        /// <summary>
        /// Searches for existing TRIM record.
        /// </summary>
        private void SearchForExistingRecord()
        {
            // The wait cursor covers the lookup or browse, and the finally block always restores
            // it.
            UseWaitCursor = true;
            Cursor.Current = Cursors.WaitCursor;

            try
            {
                RecordInfo? record_info = null;

                // Only a truly empty box opens the browse dialog. Text of spaces alone is trimmed
                // to an empty record number and looked up instead.
                if (Record_TextBox.Text == "")
                {
                    // Do a browse for a record
                    record_info = _clientProxy.BrowseRecords(DEFAULT_IMPORT_FILE_TYPES, Handle);
                }
                else
                {
                    // Lookup the record based on a record number
                    string record_number = Record_TextBox.Text.Trim();

                    record_info = _clientProxy.GetRecordInfoByNumber(record_number);

                    if (record_info == null)
                    {
                        MessageBox.Show("No record found that matches the record number.", "Search Records Error",
                            MessageBoxButtons.OK, MessageBoxIcon.Error);

                        _context.Logger.LogWarning("No record found that matches the record number");
                    }
                }

                if (record_info != null)
                {
                    bool add_record_to_results = true;

                    // Records whose record type has no electronic store are rejected with a
                    // message, because every action on this form attaches or creates an electronic
                    // document.
                    if (record_info!.RecordType!.HasElectronicStore == false)
                    {
                        MessageBox.Show("Record does not support electronic files.", "Search Records Error",
                            MessageBoxButtons.OK, MessageBoxIcon.Error);

                        _context.Logger.LogWarning("Record does not support electronic files");

                        add_record_to_results = false;
                    }

                    if (add_record_to_results == true)
                    {
                        // The found record goes to the top of the list and is selected by default.
                        // The buttons are then refreshed to match it.
                        AddRecordInfoToList(record_info, 0);

                        UpdateRecordButtons();
                    }
                }
            }
            catch (Exception error)
            {
                // Lookup and browse errors are only logged here. Unlike OutputDocument, no message
                // box is shown.
                _context.Logger.LogWarning(error, "{error}", error);
            }
            finally
            {
                UseWaitCursor = false;
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Outputs the document.
        /// </summary>
        /// <param name="method">The method.</param>
        private void OutputDocument(OutputMethods method)
        {
            UseWaitCursor = true;
            Cursor.Current = Cursors.WaitCursor;

            try
            {
                RecordInfo? record_info = null;

                bool success = true;

                // Settings are saved before anything else, so the chosen options and the current
                // list persist whatever the outcome.
                SaveSettings();

                // Every method except NewRecord reads its target from the single selected list
                // item.
                if (method != OutputMethods.NewRecord)
                {
                    if (TrimRecords_ListView.SelectedItems.Count == 1)
                    {
                        record_info = TrimRecords_ListView.SelectedItems[0].Tag as RecordInfo;

                        if (record_info == null)
                        {
                            _context.Logger.LogWarning("Selected entry is missing record info");
                            success = false;
                        }
                    }
                }

                if (success == true)
                {
                    TrimActionResult action_result = TrimActionResult.Cancel;

                    string action_error = "";

                    _context.Logger.LogInformation("Hiding Profile_Form");

                    // The form stays hidden while the client runs. It is shown again below unless
                    // the action succeeds.
                    Hide();

                    switch (method)
                    {
                        case OutputMethods.NewRecord:
                            {
                                // A new record gets parent URI 0, meaning no selected record is
                                // used as its parent.
                                CreateRecordOptions options = GetCreateRecordOptions(_formSettings, 0, RelationshipType.RedactionOf);

                                // If the settings give no default record type, the user picks a
                                // document record type. Cancelling that picker ends the action as
                                // Cancel, which reshows the form without an error message.
                                if (string.IsNullOrEmpty(options.RecordType))
                                {
                                    _context.Logger.LogInformation("Prompting user for record type");

                                    RecordTypeInfo? record_type = _clientProxy.BrowseRecordTypes(RecordTypeFilters.DocumentTypes, _parentHandle);

                                    if (record_type != null)
                                    {
                                        _context.Logger.LogInformation("User select record type: {0}", record_type.Name);

                                        options.RecordType = record_type.Name;
                                    }
                                    else
                                    {
                                        _context.Logger.LogWarning("User cancelled browse record types");

                                        action_result = TrimActionResult.Cancel;
                                        success = false;
                                    }
                                }

                                if (success == true)
                                {
                                    // Placeholders in the default title are replaced using the
                                    // container, the chosen record type and the client's current
                                    // user ID, just before the record is created.
                                    options.DefaultTitle = TrimPlaceholderReplacer.ReplacePlaceholders(_context, options.DefaultTitle, options.DefaultContainer, options.RecordType, _clientProxy.CurrentUserID);

                                    _context.Logger.LogInformation("Preforming output method: NewRecord");

                                    // record_info is overwritten with the record the client
                                    // created, so the result properties describe the new record.
                                    action_result = _clientProxy.CreateRecord(_parentHandle, _outputFilePath!, options, true, ref action_error, out record_info);
                                }
                            }
                            break;

                        case OutputMethods.RedactionOf:
                            {
                                // Same flow as NewRecord, but the selected record's URI becomes
                                // the parent with RelationshipType.RedactionOf.
                                CreateRecordOptions options = GetCreateRecordOptions(_formSettings, record_info!.Uri, RelationshipType.RedactionOf);

                                if (string.IsNullOrEmpty(options.RecordType))
                                {
                                    _context.Logger.LogInformation("Prompting user for record type");

                                    RecordTypeInfo? record_type = _clientProxy.BrowseRecordTypes(RecordTypeFilters.DocumentTypes, _parentHandle);

                                    if (record_type != null)
                                    {
                                        _context.Logger.LogInformation("User select record type: {0}", record_type.Name);

                                        options.RecordType = record_type.Name;
                                    }
                                    else
                                    {
                                        _context.Logger.LogWarning("User cancelled browse record types");

                                        action_result = TrimActionResult.Cancel;
                                        success = false;
                                    }
                                }

                                if (success == true)
                                {
                                    options.DefaultTitle = TrimPlaceholderReplacer.ReplacePlaceholders(_context, options.DefaultTitle, options.DefaultContainer, options.RecordType, _clientProxy.CurrentUserID);

                                    _context.Logger.LogInformation("Preforming output method: RedactionOf");

                                    action_result = _clientProxy.CreateRecord(_parentHandle, _outputFilePath!, options, true, ref action_error, out record_info);
                                }
                            }
                            break;

                        case OutputMethods.RelateTo:
                            {
                                // Same flow as RedactionOf, except the relationship passed is
                                // RelatedTo.
                                CreateRecordOptions options = GetCreateRecordOptions(_formSettings, record_info!.Uri, RelationshipType.RelatedTo);

                                if (string.IsNullOrEmpty(options.RecordType))
                                {
                                    _context.Logger.LogInformation("Prompting user for record type");

                                    RecordTypeInfo? record_type = _clientProxy.BrowseRecordTypes(RecordTypeFilters.DocumentTypes, _parentHandle);

                                    if (record_type != null)
                                    {
                                        _context.Logger.LogInformation("User select record type: {0}", record_type.Name);

                                        options.RecordType = record_type.Name;
                                    }
                                    else
                                    {
                                        _context.Logger.LogWarning("User cancelled browse record types");

                                        action_result = TrimActionResult.Cancel;
                                        success = false;
                                    }
                                }

                                if (success == true)
                                {
                                    options.DefaultTitle = TrimPlaceholderReplacer.ReplacePlaceholders(_context, options.DefaultTitle, options.DefaultContainer, options.RecordType, _clientProxy.CurrentUserID);

                                    _context.Logger.LogInformation("Preforming output method: RelateTo");

                                    action_result = _clientProxy.CreateRecord(_parentHandle, _outputFilePath!, options, true, ref action_error, out record_info);
                                }
                            }
                            break;

                        case OutputMethods.Rendition:
                            {
                                // The description box is opened over this form's Handle with a
                                // preset text. A blank or whitespace answer cancels the rendition.
                                _context.GetService<IFormTools>().ShowInputBoxDialog("Description:", "Rendition attached by PriraTor", out string input_value, "Enter The Rendition Description", Handle);

                                if (string.IsNullOrWhiteSpace(input_value) == true)
                                {
                                    _context.Logger.LogWarning("User did not enter a valid rendition name");

                                    action_result = TrimActionResult.Cancel;
                                    success = false;
                                }

                                if (success == true)
                                {
                                    _context.Logger.LogInformation("Preforming output method: Rendition");

                                    // A false return marks the action as Error, so the text the
                                    // client put in action_error is shown to the user below.
                                    if (_clientProxy.AttachRendition(_parentHandle, _outputFilePath!, record_info!.Uri, _formSettings.NotesText!, input_value, ref action_error, out record_info))
                                    {
                                        _context.Logger.LogInformation("Attach rendition completed");

                                        action_result = TrimActionResult.Success;
                                    }
                                    else
                                    {
                                        action_result = TrimActionResult.Error;
                                        success = false;
                                    }
                                }
                            }
                            break;

                        case OutputMethods.Replace:
                            {
                                _context.Logger.LogInformation("Preforming output method: Replace");

                                // The true flag here is the only difference from the Revision
                                // case.
                                if (_clientProxy.AttachVersion(_parentHandle, _outputFilePath!, record_info!.Uri, _formSettings.NotesText!, true, ref action_error, out record_info))
                                {
                                    _context.Logger.LogInformation("Attach version completed");

                                    action_result = TrimActionResult.Success;
                                }
                                else
                                {
                                    success = false;

                                    action_result = TrimActionResult.Error;
                                }
                            }
                            break;

                        case OutputMethods.Revision:
                            {
                                _context.Logger.LogInformation("Preforming output method: Revision");

                                if (_clientProxy.AttachVersion(_parentHandle, _outputFilePath!, record_info!.Uri, _formSettings.NotesText!, false, ref action_error, out record_info))
                                {
                                    _context.Logger.LogInformation("Attach version completed");

                                    action_result = TrimActionResult.Success;
                                }
                                else
                                {
                                    success = false;

                                    action_result = TrimActionResult.Error;
                                }
                            }
                            break;
                    }

                    if (action_result == TrimActionResult.Success)
                    {
                        _context.Logger.LogInformation("Output completed. Closing form");

                        // Number and Uri come from the record the client returned, not from the
                        // list. OK is set before Close so the window manager's dialog returns OK.
                        _profiledRecordId = record_info!.Number;
                        _profiledRecordUri = record_info.Uri;

                        DialogResult = DialogResult.OK;
                        Close();
                    }
                    else
                    {
                        // On Cancel or Error the hidden form comes back so the user can try
                        // another action. Only Error also shows a message.
                        Show();

                        BringToFront();

                        if (action_result == TrimActionResult.Error)
                        {
                            _context.Logger.LogWarning("Output method failed - " + action_error);

                            MessageBox.Show(action_error, "Output document failed",
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }
                }
            }
            catch (Exception error)
            {
                _context.Logger.LogWarning(error, "{error}", error);

                // An exception may occur while the form is hidden, so it is shown again before the
                // error message appears.
                if (Visible == false)
                {
                    Show();

                    BringToFront();
                }

                MessageBox.Show(error.Message, "Output document failed",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                UseWaitCursor = false;
                Cursor.Current = Cursors.Default;
            }
        }

        #endregion

        #region "Events"

        /// <summary>
        /// The following events are added to the forms designer
        /// </summary>
        private void AdvancedOptions_LinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Toggles the hidden advanced options box and changes the link's leading sign to match
            // its state.
            if (AdvancedOptions_GroupBox.Visible == true)
            {
                AdvancedOptions_GroupBox.Visible = false;
                AdvancedOptions_LinkLabel.Text = "+ Advanced Options";
            }
            else
            {
                AdvancedOptions_GroupBox.Visible = true;
                AdvancedOptions_LinkLabel.Text = "- Advanced Options";
            }
        }

        private void SearchRecords_Button_Click(object sender, EventArgs e)
        {
            SearchForExistingRecord();
        }

        private void TrimRecords_ListView_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateRecordButtons();
        }

        private void Record_TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Character 13 is the Enter key, so pressing Enter in the record box runs the same
            // search as the Search button.
            if (e.KeyChar == 13)
            {
                SearchForExistingRecord();
            }
        }

        /// <summary>
        /// Both Cancel buttons share this handler. It sets Cancel before closing, and it does not
        /// call SaveSettings, so edits made in this session are not kept.
        /// </summary>
        private void Cancel_Button_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;

            Close();
        }

        private void ReplaceExisting_Button_Click(object sender, EventArgs e)
        {
            OutputDocument(OutputMethods.Replace);
        }

        private void AttachVersion_Button_Click(object sender, EventArgs e)
        {
            OutputDocument(OutputMethods.Revision);
        }

        private void NewRecord_Button_Click(object sender, EventArgs e)
        {
            OutputDocument(OutputMethods.NewRecord);
        }

        private void CreateRelationship_Button_Click(object sender, EventArgs e)
        {
            OutputDocument(OutputMethods.RelateTo);
        }

        private void CreateRedaction_Button_Click(object sender, EventArgs e)
        {
            OutputDocument(OutputMethods.RedactionOf);
        }

        private void AttachRendition_Button_Click(object sender, EventArgs e)
        {
            OutputDocument(OutputMethods.Rendition);
        }

        #endregion

        /// <summary>
        /// Copies the saved settings into a fresh CreateRecordOptions and adds the parent URI and
        /// relationship given by the caller. OutputDocument may still change RecordType and
        /// DefaultTitle afterwards.
        /// </summary>
        private static CreateRecordOptions GetCreateRecordOptions(ProfileFormSettings output_settings, long parent_record_uri, RelationshipType parent_relationship)
        {
            return new CreateRecordOptions()
            {
                ParentRecordUri = parent_record_uri,
                ParentRelationship = parent_relationship,

                DefaultContainer = output_settings.DefaultContainer,
                DefaultTitle = output_settings.DefaultTitle,

                InField = output_settings.UserFieldName,
                UseValue = output_settings.UserFieldValue!,

                InheritSDFValues = output_settings.InheritSdfValues,
                InheritUDFValues = output_settings.InheritUdfValues,

                MakeRecord = output_settings.MakeRecord,

                RecordType = output_settings.DefaultRecordType,

                NotesText = output_settings.NotesText,

                DefaultTitleToFileName = output_settings.DefaultTitleToFileName
            };
        }

        #region "Designer"

        /// <summary>
        /// Builds the control tree. tableLayoutPanel2 stacks the new-record group, the
        /// existing-record group (which takes the spare height) and the action buttons. The
        /// advanced options box starts hidden, and Cancel2_Button doubles as the form's
        /// CancelButton, so Escape cancels.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(Profile_Form));
            NewRecord_GroupBox = new GroupBox();
            tableLayoutPanel3 = new TableLayoutPanel();
            flowLayoutPanel1 = new FlowLayoutPanel();
            NewRecord_Button = new Button();
            Cancel1_Button = new Button();
            DefaultContainer_Label = new Label();
            Title_Label = new Label();
            UseValue_Label = new Label();
            InField_Label = new Label();
            MakeRecord_CheckBox = new CheckBox();
            DefaultContainer_TextBox = new TextBox();
            DefaultTitle_TextBox = new TextBox();
            UseValue_TextBox = new TextBox();
            InField_TextBox = new TextBox();
            ExistingRecord_GroupBox = new GroupBox();
            Records_TableLayoutPanel = new TableLayoutPanel();
            Record_Label = new Label();
            Record_TextBox = new TextBox();
            SearchRecords_Button = new Button();
            TrimRecords_ListView = new ListView();
            AdvancedOptions_LinkLabel = new LinkLabel();
            AdvancedOptions_GroupBox = new GroupBox();
            AdvancedOptions_TableLayoutPanel = new TableLayoutPanel();
            InheritSystemFields_Label = new Label();
            InheritUserFields_Label = new Label();
            InheritSystemFields_TextBox = new TextBox();
            InheritUserFields_TextBox = new TextBox();
            AttachVersion_Button = new Button();
            AttachRendition_Button = new Button();
            ReplaceExisting_Button = new Button();
            CreateRelationship_Button = new Button();
            CreateRedaction_Button = new Button();
            Cancel2_Button = new Button();
            toolTip1 = new ToolTip();
            tableLayoutPanel1 = new TableLayoutPanel();
            tableLayoutPanel2 = new TableLayoutPanel();
            NewRecord_GroupBox.SuspendLayout();
            tableLayoutPanel3.SuspendLayout();
            flowLayoutPanel1.SuspendLayout();
            ExistingRecord_GroupBox.SuspendLayout();
            Records_TableLayoutPanel.SuspendLayout();
            AdvancedOptions_GroupBox.SuspendLayout();
            AdvancedOptions_TableLayoutPanel.SuspendLayout();
            tableLayoutPanel1.SuspendLayout();
            tableLayoutPanel2.SuspendLayout();
            SuspendLayout();
            //
            // NewRecord_GroupBox
            //
            NewRecord_GroupBox.AutoSize = true;
            NewRecord_GroupBox.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            NewRecord_GroupBox.Controls.Add(tableLayoutPanel3);
            NewRecord_GroupBox.Dock = DockStyle.Fill;
            NewRecord_GroupBox.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            NewRecord_GroupBox.Location = new Point(3, 3);
            NewRecord_GroupBox.MinimumSize = new Size(90, 35);
            NewRecord_GroupBox.Name = "NewRecord_GroupBox";
            NewRecord_GroupBox.Size = new Size(668, 134);
            NewRecord_GroupBox.TabIndex = 0;
            NewRecord_GroupBox.TabStop = false;
            NewRecord_GroupBox.Text = "Profile New Record";
            //
            // tableLayoutPanel3
            //
            tableLayoutPanel3.AutoSize = true;
            tableLayoutPanel3.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            tableLayoutPanel3.ColumnCount = 5;
            tableLayoutPanel3.ColumnStyles.Add(new ColumnStyle());
            tableLayoutPanel3.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            tableLayoutPanel3.ColumnStyles.Add(new ColumnStyle());
            tableLayoutPanel3.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            tableLayoutPanel3.ColumnStyles.Add(new ColumnStyle());
            tableLayoutPanel3.Controls.Add(flowLayoutPanel1, 4, 0);
            tableLayoutPanel3.Controls.Add(DefaultContainer_Label, 0, 0);
            tableLayoutPanel3.Controls.Add(Title_Label, 0, 1);
            tableLayoutPanel3.Controls.Add(UseValue_Label, 0, 2);
            tableLayoutPanel3.Controls.Add(InField_Label, 2, 2);
            tableLayoutPanel3.Controls.Add(MakeRecord_CheckBox, 1, 3);
            tableLayoutPanel3.Controls.Add(DefaultContainer_TextBox, 1, 0);
            tableLayoutPanel3.Controls.Add(DefaultTitle_TextBox, 1, 1);
            tableLayoutPanel3.Controls.Add(UseValue_TextBox, 1, 2);
            tableLayoutPanel3.Controls.Add(InField_TextBox, 3, 2);
            tableLayoutPanel3.Dock = DockStyle.Fill;
            tableLayoutPanel3.Location = new Point(3, 19);
            tableLayoutPanel3.Name = "tableLayoutPanel3";
            tableLayoutPanel3.RowCount = 4;
            tableLayoutPanel3.RowStyles.Add(new RowStyle());
            tableLayoutPanel3.RowStyles.Add(new RowStyle());
            tableLayoutPanel3.RowStyles.Add(new RowStyle());
            tableLayoutPanel3.RowStyles.Add(new RowStyle());
            tableLayoutPanel3.Size = new Size(662, 112);
            tableLayoutPanel3.TabIndex = 0;
            //
            // flowLayoutPanel1
            //
            flowLayoutPanel1.AutoSize = true;
            flowLayoutPanel1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            flowLayoutPanel1.Controls.Add(NewRecord_Button);
            flowLayoutPanel1.Controls.Add(Cancel1_Button);
            flowLayoutPanel1.Location = new Point(466, 3);
            flowLayoutPanel1.Name = "flowLayoutPanel1";
            tableLayoutPanel3.SetRowSpan(flowLayoutPanel1, 4);
            flowLayoutPanel1.Size = new Size(192, 41);
            flowLayoutPanel1.TabIndex = 9;
            flowLayoutPanel1.WrapContents = false;
            //
            // NewRecord_Button
            //
            NewRecord_Button.AutoSize = true;
            NewRecord_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            NewRecord_Button.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            NewRecord_Button.Location = new Point(3, 3);
            NewRecord_Button.MinimumSize = new Size(90, 35);
            NewRecord_Button.Name = "NewRecord_Button";
            NewRecord_Button.Size = new Size(90, 35);
            NewRecord_Button.TabIndex = 0;
            NewRecord_Button.Text = "New Record";
            toolTip1.SetToolTip(NewRecord_Button, "Profile the document as a new record");
            NewRecord_Button.UseVisualStyleBackColor = true;
            NewRecord_Button.Click += NewRecord_Button_Click;
            //
            // Cancel1_Button
            //
            Cancel1_Button.AutoSize = true;
            Cancel1_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Cancel1_Button.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            Cancel1_Button.Location = new Point(99, 3);
            Cancel1_Button.MinimumSize = new Size(90, 35);
            Cancel1_Button.Name = "Cancel1_Button";
            Cancel1_Button.Size = new Size(90, 35);
            Cancel1_Button.TabIndex = 1;
            Cancel1_Button.Text = "Cancel";
            toolTip1.SetToolTip(Cancel1_Button, "Abort the profiling, return to PriraTor");
            Cancel1_Button.UseVisualStyleBackColor = true;
            Cancel1_Button.Click += Cancel_Button_Click;
            //
            // DefaultContainer_Label
            //
            DefaultContainer_Label.Anchor = AnchorStyles.Left;
            DefaultContainer_Label.AutoSize = true;
            DefaultContainer_Label.Location = new Point(3, 7);
            DefaultContainer_Label.Name = "DefaultContainer_Label";
            DefaultContainer_Label.Size = new Size(59, 15);
            DefaultContainer_Label.TabIndex = 0;
            DefaultContainer_Label.Text = "Container";
            //
            // Title_Label
            //
            Title_Label.Anchor = AnchorStyles.Left;
            Title_Label.AutoSize = true;
            Title_Label.Location = new Point(3, 36);
            Title_Label.Name = "Title_Label";
            Title_Label.Size = new Size(70, 15);
            Title_Label.TabIndex = 2;
            Title_Label.Text = "Default Title";
            //
            // UseValue_Label
            //
            UseValue_Label.Anchor = AnchorStyles.Left;
            UseValue_Label.AutoSize = true;
            UseValue_Label.Location = new Point(3, 65);
            UseValue_Label.Name = "UseValue_Label";
            UseValue_Label.Size = new Size(57, 15);
            UseValue_Label.TabIndex = 4;
            UseValue_Label.Text = "Use Value";
            //
            // InField_Label
            //
            InField_Label.Anchor = AnchorStyles.Left;
            InField_Label.AutoSize = true;
            InField_Label.Location = new Point(247, 65);
            InField_Label.Name = "InField_Label";
            InField_Label.Size = new Size(45, 15);
            InField_Label.TabIndex = 7;
            InField_Label.Text = "In Field";
            //
            // MakeRecord_CheckBox
            //
            MakeRecord_CheckBox.Anchor = AnchorStyles.Left;
            MakeRecord_CheckBox.AutoSize = true;
            MakeRecord_CheckBox.Location = new Point(79, 90);
            MakeRecord_CheckBox.Name = "MakeRecord_CheckBox";
            MakeRecord_CheckBox.Size = new Size(105, 19);
            MakeRecord_CheckBox.TabIndex = 6;
            MakeRecord_CheckBox.Text = "Finalise Record";
            toolTip1.SetToolTip(MakeRecord_CheckBox, "Tick this to finalise the record as its saved");
            MakeRecord_CheckBox.UseVisualStyleBackColor = true;
            //
            // DefaultContainer_TextBox
            //
            DefaultContainer_TextBox.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            tableLayoutPanel3.SetColumnSpan(DefaultContainer_TextBox, 3);
            DefaultContainer_TextBox.Location = new Point(79, 3);
            DefaultContainer_TextBox.Name = "DefaultContainer_TextBox";
            DefaultContainer_TextBox.Size = new Size(381, 23);
            DefaultContainer_TextBox.TabIndex = 1;
            toolTip1.SetToolTip(DefaultContainer_TextBox, "Set this value to the desired default container. This can be overridden on the TRIM profile form.");
            //
            // DefaultTitle_TextBox
            //
            DefaultTitle_TextBox.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            tableLayoutPanel3.SetColumnSpan(DefaultTitle_TextBox, 3);
            DefaultTitle_TextBox.Location = new Point(79, 32);
            DefaultTitle_TextBox.Name = "DefaultTitle_TextBox";
            DefaultTitle_TextBox.Size = new Size(381, 23);
            DefaultTitle_TextBox.TabIndex = 3;
            toolTip1.SetToolTip(DefaultTitle_TextBox, "Set this value to the desired default title, otherwise the filename will be used as the title. This can be overridden on the profile form.");
            //
            // UseValue_TextBox
            //
            UseValue_TextBox.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            UseValue_TextBox.Location = new Point(79, 61);
            UseValue_TextBox.Name = "UseValue_TextBox";
            UseValue_TextBox.Size = new Size(162, 23);
            UseValue_TextBox.TabIndex = 5;
            toolTip1.SetToolTip(UseValue_TextBox, "Enter a value, or a placeholder value (<<S2>>, <<NOW>>, <<CONTAINER>>, <<RECORD_TYPE>>)");
            //
            // InField_TextBox
            //
            InField_TextBox.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            InField_TextBox.Location = new Point(298, 61);
            InField_TextBox.Name = "InField_TextBox";
            InField_TextBox.Size = new Size(162, 23);
            InField_TextBox.TabIndex = 8;
            toolTip1.SetToolTip(InField_TextBox, "Enter the field name exactly as it appears in the AlraVia Content Manager user Defined Field");
            //
            // ExistingRecord_GroupBox
            //
            ExistingRecord_GroupBox.Controls.Add(Records_TableLayoutPanel);
            ExistingRecord_GroupBox.Dock = DockStyle.Fill;
            ExistingRecord_GroupBox.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            ExistingRecord_GroupBox.Location = new Point(3, 143);
            ExistingRecord_GroupBox.MinimumSize = new Size(90, 35);
            ExistingRecord_GroupBox.Name = "ExistingRecord_GroupBox";
            ExistingRecord_GroupBox.Size = new Size(668, 358);
            ExistingRecord_GroupBox.TabIndex = 1;
            ExistingRecord_GroupBox.TabStop = false;
            ExistingRecord_GroupBox.Text = "Attach to an existing record / Relate to an existing record";
            //
            // Records_TableLayoutPanel
            //
            Records_TableLayoutPanel.ColumnCount = 4;
            Records_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            Records_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            Records_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            Records_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            Records_TableLayoutPanel.Controls.Add(Record_Label, 0, 0);
            Records_TableLayoutPanel.Controls.Add(Record_TextBox, 1, 0);
            Records_TableLayoutPanel.Controls.Add(SearchRecords_Button, 2, 0);
            Records_TableLayoutPanel.Controls.Add(TrimRecords_ListView, 0, 3);
            Records_TableLayoutPanel.Controls.Add(AdvancedOptions_LinkLabel, 0, 1);
            Records_TableLayoutPanel.Controls.Add(AdvancedOptions_GroupBox, 0, 2);
            Records_TableLayoutPanel.Dock = DockStyle.Fill;
            Records_TableLayoutPanel.Location = new Point(3, 19);
            Records_TableLayoutPanel.Name = "Records_TableLayoutPanel";
            Records_TableLayoutPanel.RowCount = 4;
            Records_TableLayoutPanel.RowStyles.Add(new RowStyle());
            Records_TableLayoutPanel.RowStyles.Add(new RowStyle());
            Records_TableLayoutPanel.RowStyles.Add(new RowStyle());
            Records_TableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            Records_TableLayoutPanel.Size = new Size(662, 336);
            Records_TableLayoutPanel.TabIndex = 0;
            //
            // Record_Label
            //
            Record_Label.Anchor = AnchorStyles.Left;
            Record_Label.AutoSize = true;
            Record_Label.Location = new Point(3, 13);
            Record_Label.Name = "Record_Label";
            Record_Label.Size = new Size(74, 15);
            Record_Label.TabIndex = 0;
            Record_Label.Text = "Record Num";
            //
            // Record_TextBox
            //
            Record_TextBox.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            Record_TextBox.Location = new Point(125, 9);
            Record_TextBox.Name = "Record_TextBox";
            Record_TextBox.Size = new Size(216, 23);
            Record_TextBox.TabIndex = 1;
            toolTip1.SetToolTip(Record_TextBox, "Enter the Record Number, then press <Search>, or just press <Search> to display Record Search form");
            Record_TextBox.KeyPress += Record_TextBox_KeyPress;
            //
            // SearchRecords_Button
            //
            SearchRecords_Button.AutoSize = true;
            SearchRecords_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            SearchRecords_Button.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            SearchRecords_Button.Location = new Point(347, 3);
            SearchRecords_Button.MinimumSize = new Size(90, 35);
            SearchRecords_Button.Name = "SearchRecords_Button";
            SearchRecords_Button.Size = new Size(90, 35);
            SearchRecords_Button.TabIndex = 2;
            SearchRecords_Button.Text = "Search";
            toolTip1.SetToolTip(SearchRecords_Button, "Search for an existing record");
            SearchRecords_Button.UseVisualStyleBackColor = true;
            SearchRecords_Button.Click += SearchRecords_Button_Click;
            //
            // TrimRecords_ListView
            //
            Records_TableLayoutPanel.SetColumnSpan(TrimRecords_ListView, 4);
            TrimRecords_ListView.Dock = DockStyle.Fill;
            TrimRecords_ListView.HideSelection = false;
            TrimRecords_ListView.Location = new Point(3, 145);
            TrimRecords_ListView.Name = "TrimRecords_ListView";
            TrimRecords_ListView.Size = new Size(656, 188);
            TrimRecords_ListView.TabIndex = 5;
            toolTip1.SetToolTip(TrimRecords_ListView, "Select a record from this list");
            TrimRecords_ListView.UseCompatibleStateImageBehavior = false;
            TrimRecords_ListView.View = View.Details;
            TrimRecords_ListView.SelectedIndexChanged += TrimRecords_ListView_SelectedIndexChanged;
            //
            // AdvancedOptions_LinkLabel
            //
            AdvancedOptions_LinkLabel.AutoSize = true;
            AdvancedOptions_LinkLabel.LinkBehavior = LinkBehavior.HoverUnderline;
            AdvancedOptions_LinkLabel.LinkColor = Color.Black;
            AdvancedOptions_LinkLabel.Location = new Point(3, 41);
            AdvancedOptions_LinkLabel.Name = "AdvancedOptions_LinkLabel";
            AdvancedOptions_LinkLabel.Size = new Size(116, 15);
            AdvancedOptions_LinkLabel.TabIndex = 3;
            AdvancedOptions_LinkLabel.TabStop = true;
            AdvancedOptions_LinkLabel.Text = "+ Advanced Options";
            toolTip1.SetToolTip(AdvancedOptions_LinkLabel, "Click to show/hide advanced options");
            AdvancedOptions_LinkLabel.LinkClicked += AdvancedOptions_LinkLabel_LinkClicked;
            //
            // AdvancedOptions_GroupBox
            //
            AdvancedOptions_GroupBox.AutoSize = true;
            AdvancedOptions_GroupBox.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Records_TableLayoutPanel.SetColumnSpan(AdvancedOptions_GroupBox, 4);
            AdvancedOptions_GroupBox.Controls.Add(AdvancedOptions_TableLayoutPanel);
            AdvancedOptions_GroupBox.Dock = DockStyle.Fill;
            AdvancedOptions_GroupBox.Location = new Point(3, 59);
            AdvancedOptions_GroupBox.Name = "AdvancedOptions_GroupBox";
            AdvancedOptions_GroupBox.Size = new Size(656, 80);
            AdvancedOptions_GroupBox.TabIndex = 4;
            AdvancedOptions_GroupBox.TabStop = false;
            AdvancedOptions_GroupBox.Visible = false;
            //
            // AdvancedOptions_TableLayoutPanel
            //
            AdvancedOptions_TableLayoutPanel.AutoSize = true;
            AdvancedOptions_TableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            AdvancedOptions_TableLayoutPanel.ColumnCount = 2;
            AdvancedOptions_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            AdvancedOptions_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            AdvancedOptions_TableLayoutPanel.Controls.Add(InheritSystemFields_Label, 0, 0);
            AdvancedOptions_TableLayoutPanel.Controls.Add(InheritUserFields_Label, 0, 1);
            AdvancedOptions_TableLayoutPanel.Controls.Add(InheritSystemFields_TextBox, 1, 0);
            AdvancedOptions_TableLayoutPanel.Controls.Add(InheritUserFields_TextBox, 1, 1);
            AdvancedOptions_TableLayoutPanel.Dock = DockStyle.Fill;
            AdvancedOptions_TableLayoutPanel.Location = new Point(3, 19);
            AdvancedOptions_TableLayoutPanel.Name = "AdvancedOptions_TableLayoutPanel";
            AdvancedOptions_TableLayoutPanel.RowCount = 3;
            AdvancedOptions_TableLayoutPanel.RowStyles.Add(new RowStyle());
            AdvancedOptions_TableLayoutPanel.RowStyles.Add(new RowStyle());
            AdvancedOptions_TableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            AdvancedOptions_TableLayoutPanel.Size = new Size(650, 58);
            AdvancedOptions_TableLayoutPanel.TabIndex = 0;
            //
            // InheritSystemFields_Label
            //
            InheritSystemFields_Label.Anchor = AnchorStyles.Left;
            InheritSystemFields_Label.AutoSize = true;
            InheritSystemFields_Label.Location = new Point(3, 7);
            InheritSystemFields_Label.Name = "InheritSystemFields_Label";
            InheritSystemFields_Label.Size = new Size(72, 15);
            InheritSystemFields_Label.TabIndex = 0;
            InheritSystemFields_Label.Text = "Inherit SDF's";
            //
            // InheritUserFields_Label
            //
            InheritUserFields_Label.Anchor = AnchorStyles.Left;
            InheritUserFields_Label.AutoSize = true;
            InheritUserFields_Label.Location = new Point(3, 36);
            InheritUserFields_Label.Name = "InheritUserFields_Label";
            InheritUserFields_Label.Size = new Size(74, 15);
            InheritUserFields_Label.TabIndex = 2;
            InheritUserFields_Label.Text = "Inherit UDF's";
            //
            // InheritSystemFields_TextBox
            //
            InheritSystemFields_TextBox.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            InheritSystemFields_TextBox.Location = new Point(83, 3);
            InheritSystemFields_TextBox.Name = "InheritSystemFields_TextBox";
            InheritSystemFields_TextBox.Size = new Size(564, 23);
            InheritSystemFields_TextBox.TabIndex = 1;
            toolTip1.SetToolTip(InheritSystemFields_TextBox, "Enter the field names exactly as they appear in the AlraVia Content Manager System Fields (e.g Title||Author||Container||Retention Schedule)");
            //
            // InheritUserFields_TextBox
            //
            InheritUserFields_TextBox.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            InheritUserFields_TextBox.Location = new Point(83, 32);
            InheritUserFields_TextBox.Name = "InheritUserFields_TextBox";
            InheritUserFields_TextBox.Size = new Size(564, 23);
            InheritUserFields_TextBox.TabIndex = 3;
            toolTip1.SetToolTip(InheritUserFields_TextBox, "Enter the field names exactly as they appear in the AlraVia Content Manager user Defined Field (separated by ||)");
            //
            // AttachVersion_Button
            //
            AttachVersion_Button.Anchor = AnchorStyles.None;
            AttachVersion_Button.AutoSize = true;
            AttachVersion_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            AttachVersion_Button.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            AttachVersion_Button.Location = new Point(3, 3);
            AttachVersion_Button.MinimumSize = new Size(90, 35);
            AttachVersion_Button.Name = "AttachVersion_Button";
            AttachVersion_Button.Size = new Size(90, 35);
            AttachVersion_Button.TabIndex = 0;
            AttachVersion_Button.Text = "Revision";
            toolTip1.SetToolTip(AttachVersion_Button, "Attach the document to the selected record as a new revision");
            AttachVersion_Button.UseVisualStyleBackColor = true;
            AttachVersion_Button.Click += AttachVersion_Button_Click;
            //
            // AttachRendition_Button
            //
            AttachRendition_Button.Anchor = AnchorStyles.None;
            AttachRendition_Button.AutoSize = true;
            AttachRendition_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            AttachRendition_Button.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            AttachRendition_Button.Location = new Point(99, 3);
            AttachRendition_Button.MinimumSize = new Size(90, 35);
            AttachRendition_Button.Name = "AttachRendition_Button";
            AttachRendition_Button.Size = new Size(90, 35);
            AttachRendition_Button.TabIndex = 1;
            AttachRendition_Button.Text = "Rendition";
            toolTip1.SetToolTip(AttachRendition_Button, "Attach the document to the selected record as a new rendition");
            AttachRendition_Button.UseVisualStyleBackColor = true;
            AttachRendition_Button.Click += AttachRendition_Button_Click;
            //
            // ReplaceExisting_Button
            //
            ReplaceExisting_Button.Anchor = AnchorStyles.None;
            ReplaceExisting_Button.AutoSize = true;
            ReplaceExisting_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            ReplaceExisting_Button.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            ReplaceExisting_Button.Location = new Point(195, 3);
            ReplaceExisting_Button.MinimumSize = new Size(90, 35);
            ReplaceExisting_Button.Name = "ReplaceExisting_Button";
            ReplaceExisting_Button.Size = new Size(90, 35);
            ReplaceExisting_Button.TabIndex = 2;
            ReplaceExisting_Button.Text = "Replace";
            toolTip1.SetToolTip(ReplaceExisting_Button, "Replace the document of the selected record with this new document (WARNING! this overwrites the existing document, does not create a new version!)");
            ReplaceExisting_Button.UseVisualStyleBackColor = true;
            ReplaceExisting_Button.Click += ReplaceExisting_Button_Click;
            //
            // CreateRelationship_Button
            //
            CreateRelationship_Button.Anchor = AnchorStyles.None;
            CreateRelationship_Button.AutoSize = true;
            CreateRelationship_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            CreateRelationship_Button.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            CreateRelationship_Button.Location = new Point(3, 44);
            CreateRelationship_Button.MinimumSize = new Size(90, 35);
            CreateRelationship_Button.Name = "CreateRelationship_Button";
            CreateRelationship_Button.Size = new Size(90, 35);
            CreateRelationship_Button.TabIndex = 3;
            CreateRelationship_Button.Text = "Relate To";
            toolTip1.SetToolTip(CreateRelationship_Button, "Create a new record and link as a related record to the selected record");
            CreateRelationship_Button.UseVisualStyleBackColor = true;
            CreateRelationship_Button.Click += CreateRelationship_Button_Click;
            //
            // CreateRedaction_Button
            //
            CreateRedaction_Button.Anchor = AnchorStyles.None;
            CreateRedaction_Button.AutoSize = true;
            CreateRedaction_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            CreateRedaction_Button.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            CreateRedaction_Button.Location = new Point(99, 44);
            CreateRedaction_Button.MinimumSize = new Size(90, 35);
            CreateRedaction_Button.Name = "CreateRedaction_Button";
            CreateRedaction_Button.Size = new Size(90, 35);
            CreateRedaction_Button.TabIndex = 4;
            CreateRedaction_Button.Text = "Redaction Of";
            toolTip1.SetToolTip(CreateRedaction_Button, "Create a new record and link as a redaction to the selected record");
            CreateRedaction_Button.UseVisualStyleBackColor = true;
            CreateRedaction_Button.Click += CreateRedaction_Button_Click;
            //
            // Cancel2_Button
            //
            Cancel2_Button.Anchor = AnchorStyles.Right;
            Cancel2_Button.AutoSize = true;
            Cancel2_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Cancel2_Button.DialogResult = DialogResult.Cancel;
            Cancel2_Button.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            Cancel2_Button.Location = new Point(575, 44);
            Cancel2_Button.MinimumSize = new Size(90, 35);
            Cancel2_Button.Name = "Cancel2_Button";
            Cancel2_Button.Size = new Size(90, 35);
            Cancel2_Button.TabIndex = 5;
            Cancel2_Button.Text = "Cancel";
            toolTip1.SetToolTip(Cancel2_Button, "Abort the profiling, return to PriraTor");
            Cancel2_Button.UseVisualStyleBackColor = true;
            Cancel2_Button.Click += Cancel_Button_Click;
            //
            // tableLayoutPanel1
            //
            tableLayoutPanel1.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            tableLayoutPanel1.AutoSize = true;
            tableLayoutPanel1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            tableLayoutPanel1.ColumnCount = 4;
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tableLayoutPanel1.Controls.Add(AttachVersion_Button, 0, 0);
            tableLayoutPanel1.Controls.Add(Cancel2_Button, 3, 1);
            tableLayoutPanel1.Controls.Add(AttachRendition_Button, 1, 0);
            tableLayoutPanel1.Controls.Add(CreateRedaction_Button, 1, 1);
            tableLayoutPanel1.Controls.Add(ReplaceExisting_Button, 2, 0);
            tableLayoutPanel1.Controls.Add(CreateRelationship_Button, 0, 1);
            tableLayoutPanel1.Location = new Point(3, 507);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 2;
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            tableLayoutPanel1.Size = new Size(668, 82);
            tableLayoutPanel1.TabIndex = 2;
            //
            // tableLayoutPanel2
            //
            tableLayoutPanel2.AutoSize = true;
            tableLayoutPanel2.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            tableLayoutPanel2.ColumnCount = 1;
            tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tableLayoutPanel2.Controls.Add(NewRecord_GroupBox, 0, 0);
            tableLayoutPanel2.Controls.Add(tableLayoutPanel1, 0, 2);
            tableLayoutPanel2.Controls.Add(ExistingRecord_GroupBox, 0, 1);
            tableLayoutPanel2.Dock = DockStyle.Fill;
            tableLayoutPanel2.Location = new Point(6, 6);
            tableLayoutPanel2.Name = "tableLayoutPanel2";
            tableLayoutPanel2.RowCount = 3;
            tableLayoutPanel2.RowStyles.Add(new RowStyle());
            tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            tableLayoutPanel2.RowStyles.Add(new RowStyle());
            tableLayoutPanel2.Size = new Size(674, 592);
            tableLayoutPanel2.TabIndex = 0;
            //
            // Profile_Form
            //
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = Cancel2_Button;
            ClientSize = new Size(686, 604);
            Controls.Add(tableLayoutPanel2);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            Icon = (Icon)resources.GetObject("$this.Icon");
            MaximizeBox = false;
            Name = "Profile_Form";
            Padding = new Padding(6);
            SizeGripStyle = SizeGripStyle.Hide;
            Text = "Profile Document into AlraVia Content Manager";
            NewRecord_GroupBox.ResumeLayout(false);
            NewRecord_GroupBox.PerformLayout();
            tableLayoutPanel3.ResumeLayout(false);
            tableLayoutPanel3.PerformLayout();
            flowLayoutPanel1.ResumeLayout(false);
            flowLayoutPanel1.PerformLayout();
            ExistingRecord_GroupBox.ResumeLayout(false);
            Records_TableLayoutPanel.ResumeLayout(false);
            Records_TableLayoutPanel.PerformLayout();
            AdvancedOptions_GroupBox.ResumeLayout(false);
            AdvancedOptions_GroupBox.PerformLayout();
            AdvancedOptions_TableLayoutPanel.ResumeLayout(false);
            AdvancedOptions_TableLayoutPanel.PerformLayout();
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.PerformLayout();
            tableLayoutPanel2.ResumeLayout(false);
            tableLayoutPanel2.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}

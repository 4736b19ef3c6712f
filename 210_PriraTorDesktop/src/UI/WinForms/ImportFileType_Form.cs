/*
 * Edits, in a modal dialog, two lists of file name patterns (one to import, one to delete) and the
 * action to take on unsupported files. ShowDialog copies the caller's values into fields,
 * SetupForm (handed to ShowOIDialog) loads them into the list views, radio buttons and combo box,
 * and on OK the private properties read the controls back into the caller's ref parameters. The
 * Add handlers keep a pattern out of one list while it is in the other, and EnableControls runs
 * after each text, selection or radio change so Add, Remove and the combo box follow the current
 * input.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Desktop.Common;
using PriraTor.Windows.WinForms.Extensions;
using Microsoft.Extensions.Logging;
using PriraTor.Desktop.Logging;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Desktop.UI.WinForms
{
    // ReSharper disable once InconsistentNaming
    internal partial class ImportFileType_Form : FenveTia
    {
        #region Private Member Variables

        /// <summary>
        /// Input copies of the caller's lists, held between ShowDialog and SetupForm; the results
        /// are read from the list views, not from these fields.
        /// </summary>
        private string[] _importFileTypes = [];
        private string[] _deleteFileTypes = [];

        /// <summary>
        /// Starting action and forced type, read only by SetupForm to choose the initial radio
        /// button and combo selection.
        /// </summary>
        private UnsupportedFileActions _unsupportedFileAction;
        private PriraTorFileType _unsupportedAsFileType;

        #endregion

        #region Private Properties

        /// <summary>
        /// Both properties take a snapshot of the list view contents at the moment they are read,
        /// which ShowDialog does only after OK.
        /// </summary>
        private string[] ImportFiles => ImportFiles_ListView.Values().ToArray();
        private string[] DeleteFiles => DeleteFiles_ListView.Values().ToArray();

        private PriraTorFileType UnsupportedAsFileType {
            get {
                // Maps the combo index to a file type by adding one, so index 0 gives type 1; when
                // the force option is off the result is -1, which SetupForm treats as no forced
                // type.
                return ForceUnsupportedFilesTo_RadioButton.Checked ? (PriraTorFileType)(UnsupportedFileType_ComboBox.SelectedIndex + 1) : (PriraTorFileType)(-1);
            }
        }

        /// <summary>
        /// The force option has no action value of its own: it returns IgnoreUnsupportedFiles, and
        /// UnsupportedAsFileType being -1 or not tells plain ignore apart from force.
        /// </summary>
        private UnsupportedFileActions UnsupportedFileAction {
            get {
                if (PassThroughUnsupportedFiles_RadioButton.Checked) return UnsupportedFileActions.PassThroughUnsupportedFiles;
                return PassThroughAllFiles_RadioButton.Checked ? UnsupportedFileActions.PassThroughAllFiles : UnsupportedFileActions.IgnoreUnsupportedFiles;
            }
        }

        #endregion


        #region Constructors

        public ImportFileType_Form(AppContext app_context, ILogger logger) : base(app_context, logger)
        {
            InitializeComponent();
        }

        #endregion


        #region Event Handlers

        private void RemoveDeleteFile_Button_Click(object sender, EventArgs e)
        {
            DeleteFiles_ListView.RemoveSelected();
        }

        private void AddImportFile_Button_Click(object sender, EventArgs e)
        {
            // The trimmed text is checked against the other list so a pattern cannot be both
            // imported and deleted; AddDeleteFile_Button_Click mirrors this check.
            if (!DeleteFiles_ListView.ContainsValue(ImportFile_TextBox.Text.Trim()))
            {
                SelectOrAddToListView(ImportFiles_ListView, ImportFile_TextBox.Text);
                ImportFile_TextBox.Text = string.Empty;
            }
            else
            {
                LoggingNotification.LogWarningAndShowUser("Item is already included in the 'Files to Delete' section. \nYou will need to remove it from that list before it can be added to the 'Files to Import' list.");
            }
        }

        private void OK_Button_Click(object sender, EventArgs e)
        {
            // OK_Button has no DialogResult set in the designer, so the dialog closes with OK only
            // from here, and only while the import list has at least one item; otherwise it stays
            // open.
            if (ImportFiles_ListView.Items.Count > 0) {
                DialogResult = DialogResult.OK;
                Close();
            } else {
                _logger.LogWarning("At least one import file type must be specified.");
                MessageBox.Show("At least one import file type must be specified.");
            }
        }

        private void AddDeleteFile_Button_Click(object sender, EventArgs e)
        {
            if (!ImportFiles_ListView.ContainsValue(DeleteFile_TextBox.Text.Trim()))
            {
                SelectOrAddToListView(DeleteFiles_ListView, DeleteFile_TextBox.Text);
                DeleteFile_TextBox.Text = string.Empty;
            }
            else
            {
                LoggingNotification.LogWarningAndShowUser("Item is already included in the 'Files to Import' section. \nYou will need to remove it from that list before it can be added to the 'Files to Delete' list.");
            }
        }

        private void SelectOrAddToListView(ListView target_listview, string item_text)
        {
            // Enter in a text box calls the Add handlers even while the Add button is disabled, so
            // this blank-text check is what stops an empty pattern on that path.
            if (!string.IsNullOrEmpty(item_text.Trim())) {
                target_listview.Focus();
                target_listview.SelectOrAdd(item_text.Trim());
            } else {
                _logger.LogWarning("No item to be added has been entered.");
                MessageBox.Show("You must enter an item to add to the list.");
            }
        }

        private void RemoveImportFile_Button_Click(object sender, EventArgs e)
        {
            ImportFiles_ListView.RemoveSelected();
        }

        private void Defaults_Button_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("Are you sure you want to discard all of your changes and restore the default extensions list?", "Restore Defaults", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
            {
                var list = Constants.SUPPORTED_EXTENSION_LIST;
                ImportFiles_ListView.Fill(list);
                // Defaults resets both lists and the combo box but leaves the radio buttons as
                // they were.
                DeleteFiles_ListView.Items.Clear();
                UnsupportedFileType_ComboBox.SelectedIndex = 0;
            }
        }

        private void ImportFile_TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter adds the typed pattern without the user having to click Add.
            if (e.KeyCode == Keys.Enter) AddImportFile_Button_Click(sender, e);
        }

        private void ImportFile_TextBox_TextChanged(object sender, EventArgs e)
        {
            EnableControls();
        }

        private void DeleteFile_TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter) AddDeleteFile_Button_Click(sender, e);
        }

        private void DeleteFile_TextBox_TextChanged(object sender, EventArgs e)
        {
            EnableControls();
        }

        private void ImportFiles_ListView_SelectedIndexChanged(object sender, EventArgs e)
        {
            EnableControls();
        }

        private void DeleteFiles_ListView_SelectedIndexChanged(object sender, EventArgs e)
        {
            EnableControls();
        }

        private void ForceUnsupportedFilesTo_RadioButton_CheckedChanged(object sender, EventArgs e)
        {
            EnableControls();
        }
        #endregion


        #region Public Methods
        /// <summary>
        /// The ref arguments are overwritten only when the result is OK; on Cancel the caller's
        /// values stay as passed in.
        /// </summary>
        public DialogResult ShowDialog(
            IWin32Window owner,
            ref string[] import_file_types, 
            ref string[] delete_file_types,
            ref UnsupportedFileActions unsupported_file_action,
            ref PriraTorFileType unsupported_as_file_type,
            bool show_pass_through_actions)
        {
            _importFileTypes = import_file_types;
            _deleteFileTypes = delete_file_types;
            _unsupportedFileAction = unsupported_file_action;
            _unsupportedAsFileType = unsupported_as_file_type;

            PassThroughUnsupportedFiles_RadioButton.Visible = show_pass_through_actions;
            PassThroughAllFiles_RadioButton.Visible = show_pass_through_actions;
            
            Text = ApplicationInstance.ApplicationInfo.ApplicationName + " - Select File Types";
            // SetupForm is passed in rather than called here, so the controls are filled through
            // ShowOIDialog.
            var result = ShowOIDialog(owner, SetupForm);

            if (result == DialogResult.OK) {
                import_file_types = ImportFiles;
                delete_file_types = DeleteFiles;
                unsupported_file_action = UnsupportedFileAction;
                unsupported_as_file_type = UnsupportedAsFileType;
            }
            return result;
        }
        #endregion


        #region Form Setup

        private bool SetupForm()
        {
            ImportFiles_ListView.Fill(_importFileTypes);
            DeleteFiles_ListView.Fill(_deleteFileTypes);

            ImportFile_TextBox.Text = string.Empty;
            DeleteFile_TextBox.Text = string.Empty;

            FormUtil.FillComboBox(UnsupportedFileType_ComboBox, Constants.SUPPORTED_FILETYPE_LIST);

            // Rebuilds the radio selection from the action and forced type; for example
            // IgnoreUnsupportedFiles with type 3 checks the force option and selects combo index
            // 2, the reverse of UnsupportedAsFileType.
            switch (_unsupportedFileAction) {
                case UnsupportedFileActions.IgnoreUnsupportedFiles:
                    if ((int)_unsupportedAsFileType > -1) {
                        ForceUnsupportedFilesTo_RadioButton.Checked = _unsupportedAsFileType != (PriraTorFileType)(-1);
                        // A type of 0 passes the test above but gives index -1, which leaves the
                        // combo box with no selection.
                        UnsupportedFileType_ComboBox.SelectedIndex = (int)_unsupportedAsFileType - 1;
                    } else {
                        IgnoreUnsupportedFiles_RadioButton.Checked = true;
                        UnsupportedFileType_ComboBox.SelectedIndex = 0;
                    }
                    break;
                // Both pass-through cases still select combo index 0, so the combo box has a value
                // if the user later switches to the force option.
                case UnsupportedFileActions.PassThroughUnsupportedFiles:
                    PassThroughUnsupportedFiles_RadioButton.Checked = _unsupportedFileAction == UnsupportedFileActions.PassThroughUnsupportedFiles;
                    UnsupportedFileType_ComboBox.SelectedIndex = 0;
                    break;
                case UnsupportedFileActions.PassThroughAllFiles:
                    PassThroughAllFiles_RadioButton.Checked = _unsupportedFileAction == UnsupportedFileActions.PassThroughAllFiles;
                    UnsupportedFileType_ComboBox.SelectedIndex = 0;
                    break;
            }
            
            // Each list has one blank column, and hiding the header leaves a plain list of
            // patterns.
            ImportFiles_ListView.HeaderStyle = ColumnHeaderStyle.None;
            DeleteFiles_ListView.HeaderStyle = ColumnHeaderStyle.None;

            EnableControls();
            return true;
        }

        /// <summary>
        /// Runs after every change it depends on: text edits, list selection, the force radio
        /// button, and the end of SetupForm.
        /// </summary>
        private void EnableControls()
        {
            AddImportFile_Button.Enabled = !string.IsNullOrEmpty(ImportFile_TextBox.Text.Trim());
            RemoveImportFile_Button.Enabled = ImportFiles_ListView.SelectedItems.Count != 0;

            AddDeleteFile_Button.Enabled = !string.IsNullOrEmpty(DeleteFile_TextBox.Text.Trim());
            RemoveDeleteFile_Button.Enabled = DeleteFiles_ListView.SelectedItems.Count != 0;
            
            // CheckedChanged also fires when the force option is cleared by picking another radio
            // button, so the combo box is disabled again then.
            UnsupportedFileType_ComboBox.Enabled = ForceUnsupportedFilesTo_RadioButton.Checked;
        }
        #endregion
    }
}

using System;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Extensions.Logging;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.VelviNix.Ecm.Library;
using PriraTor.Connectors.VelviNix.Ecm.Common;
using PriraTor.Connectors.VelviNix.Ecm.Settings;

namespace PriraTor.Connectors.VelviNix.Ecm.UI.Forms
{
    internal partial class EcmSettings_Form : BaseForm
    {
        private readonly IContext _context;

        // The settings for this form.
        private EcmSettingsFormSettings _formSettings;

        /// <summary>
        /// Get or set the file path to the settings file.
        /// </summary>
        public string SettingsFilePath
        {
            get => FileName_TextBox.Text;
            set => FileName_TextBox.Text = value;
        }

        /// <summary>
        /// Get or set the settings.
        /// </summary>
        private EcmSettings CurrentSettings { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="EcmSettings_Form" /> class.
        /// </summary>
        public EcmSettings_Form(IContext context, IEcmClient client, EcmSettingsFormSettings form_settings, string file_path) : base(context.Logger, client)
        {
            InitializeComponent();
            this._context = context;
            this._formSettings = form_settings;
            // The path is only displayed here; loading waits for the Shown event.
            this.SettingsFilePath = file_path;

            // Create new empty settings.
            CurrentSettings = new EcmSettings();
        }


        /// <summary>
        /// Update the buttons from the current state.
        /// </summary>
        private void UpdateSaveButton()
        {
            // Save needs a path to write to; until one exists only Save As can write.
            Save_Button.Enabled = !string.IsNullOrEmpty(SettingsFilePath);
        }

        /// <summary>
        /// Show the form as a modal dialog.
        /// </summary>
        public DialogResult ShowForm()
        {
            try
            {
                _logger.LogInformation("Showing EcmSettings_Form");
                return this.ShowDialog();
            }
            catch (Exception ex)
            {
                // Errors while showing the dialog are logged and returned as Abort rather than
                // thrown to the caller.
                _logger.LogWarning(ex, ex.ToString());
                return DialogResult.Abort;
            }
        }

        /// <summary>
        /// Load a settings XML file. Displays a dialog box if file fails to load.
        /// </summary>
        private void LoadSchemaFile(string file_path)
        {
            try
            {
                // Loads into the existing settings object, which starts empty from the
                // constructor.
                CurrentSettings.Load(SettingsFilePath);
                UpdateSearchProfilesList();
                UpdateSearchProfileButtons();
                UpdateSaveButton();
            }
            catch (Exception ex)
            {
                _logger.LogWarning(ex, ex.ToString());
                MessageBox.Show(this, ex.Message, "Load file failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Save settings and search profiles to file. Displays a dialog box if file fails to save.
        /// </summary>
        private void SaveSchemaFile(string file_path)
        {
            try
            {
                _logger.LogInformation("Saving schema and profile settings to file '{FilePath}'", file_path);
                CurrentSettings.Save(file_path);
            }
            catch (Exception ex)
            {
                _logger.LogWarning(ex, ex.ToString());
                MessageBox.Show(this, ex.Message, "Save file failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                // Runs even when the save fails, so Save stays enabled once Save As has put a path
                // in the text box.
                UpdateSaveButton();
            }
        }

        /// <summary>
        /// Handle event to load the settings file once the form has been initialised.
        /// </summary>
        private void GetDocumentSchema_Form_Shown(object sender, EventArgs e)
        {
            // Load the path passed to the form.
            if (!string.IsNullOrWhiteSpace(SettingsFilePath))
            {
                // Loading waits for Shown so that an error message box opens over the visible
                // dialog.
                LoadSchemaFile(SettingsFilePath);
            }
            else
            {
                UpdateSaveButton();
            }
        }

        /// <summary>
        /// Handle event to browse for a file to open.
        /// </summary>
        private void Open_Button_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog fileDialog = new OpenFileDialog())
            {
                fileDialog.AddExtension = true;
                fileDialog.AutoUpgradeEnabled = true;
                // A name that does not exist is accepted here; the load then fails and shows its
                // error message.
                fileDialog.CheckFileExists = false;
                fileDialog.CheckPathExists = true;
                fileDialog.DefaultExt = ".xml";
                fileDialog.Filter = "ECM Settings File|*.xml";
                fileDialog.FilterIndex = 0;
                fileDialog.Multiselect = false;
                fileDialog.Title = "Open File";

                if (fileDialog.ShowDialog(this) == DialogResult.OK)
                {
                    // LoadSchemaFile reads from SettingsFilePath, so the path must be set before
                    // the call.
                    SettingsFilePath = fileDialog.FileName;
                    LoadSchemaFile(fileDialog.FileName);
                }
            }
        }

        /// <summary>
        /// Handle event to save the settings file.
        /// </summary>
        private void Save_Button_Click(object sender, EventArgs e)
        {
            SaveSchemaFile(SettingsFilePath);
        }

        /// <summary>
        /// Handle event to browse for a file to save as.
        /// </summary>
        private void SaveAs_Button_Click(object sender, EventArgs e)
        {
            using (SaveFileDialog fileDialog = new SaveFileDialog())
            {
                fileDialog.AddExtension = true;
                fileDialog.AutoUpgradeEnabled = true;
                fileDialog.CheckFileExists = false;
                fileDialog.CheckPathExists = true;
                fileDialog.DefaultExt = ".xml";
                fileDialog.Filter = "ECM Settings File|*.xml";
                fileDialog.FilterIndex = 0;
                fileDialog.Title = "Save File";

                if (fileDialog.ShowDialog(this) == DialogResult.OK)
                {
                    // The path is shown before saving, so later Save clicks write to the same
                    // file.
                    FileName_TextBox.Text = fileDialog.FileName;
                    SaveSchemaFile(fileDialog.FileName);
                }
            }
        }

        /// <summary>
        /// Handle event to close dialog.
        /// </summary>
        private void Cancel_Button_Click(object sender, EventArgs e)
        {
            // Escape reaches this handler through CancelButton, so closing with the button or with
            // Escape returns OK.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        /// <summary>
        /// Update the list of search profiles.
        /// </summary>
        private void UpdateSearchProfilesList()
        {
            // A List<T> raises no change events, so clearing and resetting the data source is how
            // added, removed or renamed profiles reach the list.
            SearchProfiles_ListBox.DataSource = null;
            if (CurrentSettings != null && CurrentSettings.SearchFormProfiles != null)
            {
                SearchProfiles_ListBox.DisplayMember = nameof(SearchFormProfile.Name);
                // Sorted is set while DataSource is null, because WinForms refuses to sort a
                // ListBox that already has a data source.
                SearchProfiles_ListBox.Sorted = true;
                SearchProfiles_ListBox.DataSource = CurrentSettings.SearchFormProfiles;
            }
        }

        /// <summary>
        /// Get the currently selected search profile.
        /// </summary>
        private SearchFormProfile SelectedSearchFormProfile => SearchProfiles_ListBox.SelectedItem as SearchFormProfile;

        /// <summary>
        /// Returns whether a search profile with the specified name already exists.
        /// </summary>
        private bool SearchFormProfileExists(string profile_name)
        {
            // Names compare ignoring case, so "Report" and "report" clash.
            return CurrentSettings != null && CurrentSettings.SearchFormProfiles != null && CurrentSettings.SearchFormProfiles.Any(x => x.Name.Equals(profile_name, StringComparison.CurrentCultureIgnoreCase));
        }

        /// <summary>
        /// Handle event to update the buttons when the selected index changes.
        /// </summary>
        private void SearchProfiles_ListBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateSearchProfileButtons();
        }

        /// <summary>
        /// Prompt user to enter a new profile name. Display a message box if the profile name is already exists.
        /// </summary>
        private bool PromptForNewProfileName(string prompt, string title, ref string new_profile_name)
        {
            DialogResult result = DialogResult.Cancel;
            do
            {
                // The name is passed by ref, so each repeat starts from the text the user last
                // entered.
                result = InputBox_Dialog.InputBox(prompt, title, ref new_profile_name);
                
                if (SearchFormProfileExists(new_profile_name))
                {
                    MessageBox.Show(this, "The search profile name '" + new_profile_name + "' is already in use. Please try another name.", "Name already in use", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            while (result == DialogResult.OK && (string.IsNullOrWhiteSpace(new_profile_name) || SearchFormProfileExists(new_profile_name)));

            return result == DialogResult.OK;
        }

        /// <summary>
        /// Update the state of the search profile maintenance buttons.
        /// </summary>
        private void UpdateSearchProfileButtons()
        {
            // Copy, Edit, Rename and Delete all dereference the selected profile, so they stay
            // disabled while nothing is selected.
            CopyProfile_Button.Enabled = SelectedSearchFormProfile != null;
            EditProfile_Button.Enabled = SelectedSearchFormProfile != null;
            RenameProfile_Button.Enabled = SelectedSearchFormProfile != null;
            DeleteProfile_Button.Enabled = SelectedSearchFormProfile != null;
        }

        /// <summary>
        /// Handle event to add a new search profile.
        /// </summary>
        private void AddProfile_Button_Click(object sender, EventArgs e)
        {
            string profile_name = "new search profile";
            bool ok = PromptForNewProfileName("Enter a name for the new search profile", "Enter new search profile name", ref profile_name);

            // Only the profile list may be missing, and it is created on the first add.
            if (ok && CurrentSettings != null)
            {
                if (CurrentSettings.SearchFormProfiles == null)
                {
                    CurrentSettings.SearchFormProfiles = new System.Collections.Generic.List<SearchFormProfile>();
                }
                CurrentSettings.SearchFormProfiles.Add(new SearchFormProfile(profile_name));
                UpdateSearchProfilesList();
            }
        }

        /// <summary>
        /// Handle event to copy the selected search profile.
        /// </summary>
        private void CopyProfile_Button_Click(object sender, EventArgs e)
        {
            // For a profile named "Invoice" the suggested name is "copy of Invoice".
            string profile_name = "copy of " + SelectedSearchFormProfile.Name;
            bool ok = PromptForNewProfileName("Enter a name for the new search profile", "Enter new search profile name", ref profile_name);

            if (ok)
            {
                var copy = SelectedSearchFormProfile.Clone();
                copy.Name = profile_name;

                CurrentSettings.SearchFormProfiles.Add(copy);
                UpdateSearchProfilesList();
            }
        }

        /// <summary>
        /// Handle event to edit the details of the selected search profile.
        /// </summary>
        private void EditProfile_Button_Click(object sender, EventArgs e)
        {
            using (var dlg = new EditSearchProfile_Form(_context, _client))
            {
                // The profile is handed to the dialog to edit.
                dlg.ShowDialog(this.Handle, SelectedSearchFormProfile);

                // The list is rebuilt whatever the dialog returns, because the profile may have
                // changed.
                UpdateSearchProfilesList();
            }
        }

        /// <summary>
        /// Handle event to delete the selected search profile.
        /// </summary>
        private void DeleteProfile_Button_Click(object sender, EventArgs e)
        {
            // The profile is removed at once, with no confirmation.
            CurrentSettings.SearchFormProfiles.Remove(SelectedSearchFormProfile);
            UpdateSearchProfilesList();
        }

        /// <summary>
        /// Handle event to rename the selected search profile.
        /// </summary>
        private void RenameProfile_Button_Click(object sender, EventArgs e)
        {
            string profile_name = SelectedSearchFormProfile.Name;
            // The current name counts as in use, so the name cannot be kept as is and a change
            // only in letter case is refused.
            bool ok = PromptForNewProfileName("Enter a name for this search profile", "Rename search profile as", ref profile_name);

            if (ok)
            {
                SelectedSearchFormProfile.Name = profile_name;
                UpdateSearchProfilesList();
            }
        }
    }
}

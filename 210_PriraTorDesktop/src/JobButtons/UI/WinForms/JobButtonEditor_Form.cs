/*
 * Edits one job button, held in a JobButtonEditorViewModel, through a dialog whose button-type
 * combo chooses which options page the tabless tab control shows. The constructor reads the job,
 * upload, route, report, barcode and lookup names once. The Load handler fills every combo, with
 * license checks deciding which types and actions appear, and then LoadButtonSettings copies the
 * view model into the controls. Selection handlers write into the view model as choices change:
 * ChangeButtonType sets ButtonType, and the name combos set ButtonName. OK_Button_Click then
 * copies the text-box values, alias and description. Almost every change ends in
 * EnableFormLevelControls, which decides whether OK and the alias box are enabled.
 */
using PriraTor.Core.Common;
using PriraTor.Collections.Extensions;
using PriraTor.Configuration.Models;
using PriraTor.Core.Placeholders;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.JobButtons.UI.Wpf.JobButtons;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Desktop.UI.WinForms.Controls;
using PriraTor.Windows.WinForms;
using Microsoft.Extensions.Logging;
using System.ComponentModel;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Desktop.JobButtons.UI.WinForms
{
    internal partial class JobButtonEditor_Form : Form
    {
        // feel free to adjust these text strings, but be aware that it may not be obvious what you change them to
        private const string TYPE_NONE = "None";
        /// <summary>
        /// Each TYPE_ string is the text shown in ButtonType_Combo and is also the key that
        /// ChangeButtonType, EnableFormLevelControls and LoadButtonSettings match on, so one edit
        /// here changes all of them together.
        /// </summary>
        private const string TYPE_AUDIT = "Run an audit report";
        private const string TYPE_BARCODE = "Print a barcode";
        private const string TYPE_COMMAND = "Run a command";
        private const string TYPE_COMMIT = "Commit documents for a job";
        private const string TYPE_HOTKEY = "Send keystrokes";
        private const string TYPE_JOB = "Run a job";
        private const string TYPE_LOAD = "Load documents for a job";
        private const string TYPE_LOOKUP = "Open a KFI Lookup table";
        private const string TYPE_UPLOAD = "Run an upload";
        private const string TYPE_URL = "Open a web page";
        /// <summary>
        /// TYPE_BATCHMANAGER is also written as the ButtonName of a batch manager button in
        /// OK_Button_Click, so changing this text changes the name that gets saved.
        /// </summary>
        private const string TYPE_BATCHMANAGER = "Open a kept batch";
        private const string TYPE_RUNROUTE = "Run a route";

        /// <summary>
        /// ActionComboToDocumentSource and DocumentSourceToComboText map the first four ACTION_
        /// strings to DocumentSources. ACTION_COMMIT and ACTION_LOAD are only shown as the single
        /// locked entry for Commit and Load buttons, and they map to DocumentSources.None.
        /// </summary>
        private const string ACTION_DEFAULT = "Default action for this job";
        private const string ACTION_SCAN = "Scan";
        private const string ACTION_IMPORT_FILE = "Import a file";
        private const string ACTION_IMPORT_FOLDER = "Import a folder of files";
        private const string ACTION_COMMIT = "Commit working documents";
        private const string ACTION_LOAD = "Load documents from a folder";

        private readonly AppContext _appContext;
        private readonly ILogger _logger;
        /// <summary>
        /// The lookup table names come from this CSV database, which is loaded in the constructor.
        /// </summary>
        private readonly global::PriraTor.Data.CsvDb.CsvDatabase _lookupsCache;
        /// <summary>
        /// The view model being edited; handlers change it as the user works, not only when OK is
        /// pressed.
        /// </summary>
        private readonly JobButtonEditorViewModel _jobButton;

        /// <summary>
        /// These lists start empty and the constructor replaces them. If reading the configuration
        /// throws partway through, the lists not yet reached stay empty, and their combos load with
        /// no items.
        /// </summary>
        private readonly List<string> _jobNames = [];
        private readonly List<string> _uploadNames = [];
        private readonly List<string> _routeNames = [];
        private readonly List<string> _reportNames = [];
        private readonly List<string> _barcodeNames = [];
        private readonly List<string> _lookupNames = [];
        /// <summary>
        /// Colour list handed to Background_ColourPicker in the Load handler.
        /// </summary>
        private readonly List<string> _colourPickerColours = [];

        /// <summary>
        /// Decides whether the scan profile combo offers every profile of a job or only the default
        /// one. It stays false if the first configuration read throws.
        /// </summary>
        private readonly bool _useScanProfiles;

        /// <summary>
        /// InitializeComponent runs first so that the controls exist before any configuration is
        /// read; the combos are not filled here but in the Load handler.
        /// </summary>
        internal JobButtonEditor_Form(AppContext app_context, JobButtonEditorViewModel job_button, List<string> colour_picker_colours, ILogger logger)
        {
            InitializeComponent();
            _appContext = app_context;
            _lookupsCache = app_context.Lookups;
            _jobButton = job_button;
            _logger = logger;

            // The spread builds a new list, so later changes to the caller's list do not reach the
            // picker.
            _colourPickerColours = [.. colour_picker_colours];

            try
            {
                // All configuration reads sit inside one try block: a failure is logged and the
                // form is still built with whatever was read before it.
                _useScanProfiles = _appContext.AppConfig.UseScanProfiles;
                _jobNames = [.. _appContext.AppConfig.Jobs.Names.NaturalSort()];
                _uploadNames = [.. _appContext.AppConfig.Uploads.Names.NaturalSort()];
                _routeNames = [.. _appContext.AppConfig.Routes.Names.NaturalSort()];
                _reportNames = [.. _appContext.AppConfig.Reports.Names.NaturalSort()];
                _barcodeNames = [.. _appContext.AppConfig.BarcodePrintTemplates.Names.NaturalSort()];

                // The lookup names are read only when Load reports success; otherwise the lookup
                // combo is left empty.
                if (_lookupsCache.Load())
                {
                    _lookupNames = [.. _lookupsCache.Names.NaturalSort()];
                }
                else
                {
                    _lookupNames = [];
                }

                // open in the centre of the primary screen, regardless of where the main window is
                this.StartPosition = FormStartPosition.CenterScreen;
                Text = ApplicationInstance.ApplicationInfo.ApplicationName + " - Job Button Editor";
            }
            catch (Exception ex)
            {
                // Swallowing the exception lets the dialog still open. If the throw happens early,
                // StartPosition and the title keep their designer values.
                _logger.LogError("{ex}", ex);
            }
        }

        /// <summary>
        /// Fills every list control before calling LoadButtonSettings. Restoring a button works by
        /// selecting items, and that fails silently if the items are not there yet.
        /// </summary>
        private void JobButtonEditor_Form_Load(object sender, EventArgs e)
        {
            FormUtil.SetupPriraTorForm(this);
            // Applies the font fix to each page in AllTabPages, not just to the page on show.
            foreach (TabPage tp in Options_TablessTabControl.AllTabPages)
            {
                FormFontFixer.Instance.Fix(tp);
            }

            // Build the button-type list. Licensed types appear only when the license allows them,
            // so a saved button of an unlicensed type has no matching item when LoadButtonSettings
            // selects it. Items are matched by text, never by index.
            ButtonType_Combo.Items.Clear();
            ButtonType_Combo.Items.Add(TYPE_NONE);
            ButtonType_Combo.Items.Add(TYPE_JOB);
            if (_appContext.License.LicensedForUpload)
            {
                ButtonType_Combo.Items.Add(TYPE_UPLOAD);
            }
            if (_appContext.License.LicensedForRouting)
            {
                ButtonType_Combo.Items.Add(TYPE_RUNROUTE);
            }
            ButtonType_Combo.Items.Add(TYPE_COMMAND);
            ButtonType_Combo.Items.Add(TYPE_URL);
            ButtonType_Combo.Items.Add(TYPE_HOTKEY);
            if (_appContext.License.LicensedForBarcodePrinting)
            {
                ButtonType_Combo.Items.Add(TYPE_BARCODE);
            }
            if (_appContext.License.LicensedForAudit)
            {
                ButtonType_Combo.Items.Add(TYPE_AUDIT);
            }
            if (_appContext.License.LicensedForKfi)
            {
                ButtonType_Combo.Items.Add(TYPE_LOOKUP);
            }
            ButtonType_Combo.Items.Add(TYPE_BATCHMANAGER);
            ButtonType_Combo.Items.Add(TYPE_COMMIT);
            ButtonType_Combo.Items.Add(TYPE_LOAD);

            // Job names feed the Job, Commit and Load types alike; these three share the Job
            // options page.
            JobName_Combo.Items.Clear();
            JobName_Combo.Items.AddRange(_jobNames.ToArray());
            FormUtil.AdjustDropDownWidthToFitContent(JobName_Combo);

            // This is only the starting list. FilterJobActionCombo rebuilds it for the chosen job
            // and button type.
            JobAction_Combo.Items.Clear();
            JobAction_Combo.Items.Add(ACTION_DEFAULT);
            if (_appContext.License.LicensedForScanning)
            {
                JobAction_Combo.Items.Add(ACTION_SCAN);
            }
            JobAction_Combo.Items.Add(ACTION_IMPORT_FILE);
            JobAction_Combo.Items.Add(ACTION_IMPORT_FOLDER);

            UploadName_Combo.Items.Clear();
            UploadName_Combo.Items.AddRange(_uploadNames.ToArray());
            FormUtil.AdjustDropDownWidthToFitContent(UploadName_Combo);

            RouteName_ComboBox.Items.Clear();
            RouteName_ComboBox.Items.AddRange(_routeNames.ToArray());
            FormUtil.AdjustDropDownWidthToFitContent(RouteName_ComboBox);

            ReportName_Combo.Items.Clear();
            ReportName_Combo.Items.AddRange(_reportNames.ToArray());
            FormUtil.AdjustDropDownWidthToFitContent(ReportName_Combo);

            BarcodeName_Combo.Items.Clear();
            BarcodeName_Combo.Items.AddRange(_barcodeNames.ToArray());
            FormUtil.AdjustDropDownWidthToFitContent(BarcodeName_Combo);

            LookupName_Combo.Items.Clear();
            LookupName_Combo.Items.AddRange(_lookupNames.ToArray());
            FormUtil.AdjustDropDownWidthToFitContent(LookupName_Combo);

            // Start with no colour selected; LoadButtonSettings picks the saved colour afterwards
            // if there is one.
            Background_ColourPicker.ID = 0;
            Background_ColourPicker.Colours = _colourPickerColours.ToArray();
            Background_ColourPicker.SelectedColour = Color.Empty;

            // Clears the designer placeholder text. Nothing else in this class writes to this
            // label.
            HotkeyFeedback_Label.Text = string.Empty;

            // Must come last, after every combo has its items.
            LoadButtonSettings();
        }

        /// <summary>
        /// ButtonType_Combo is a drop-down list, so its Text is the selected TYPE_ string. The page
        /// switch happens first, so the OK check then reads the controls of the new type.
        /// </summary>
        private void ButtonType_Combo_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (sender is ComboBox box)
            {
                ChangeButtonType(box.Text);
                EnableFormLevelControls();
            }
        }

        /// <summary>
        /// Only types edited through text boxes or check boxes copy values here. For list-based
        /// types, ButtonName was already written by the combo handlers.
        /// </summary>
        private void OK_Button_Click(object sender, EventArgs e)
        {
            switch (_jobButton.ButtonType)
            {
                case JobButtonTypes.Job:
                    // the button name is set when the job name is changed
                    _jobButton.ButtonShowFileCount = ShowFileCount_CheckBox.Checked;
                    // the job action and scan profile are set when they are changed
                    break;

                case JobButtonTypes.Command:
                    _jobButton.ButtonName = CommandName_Box.Text;
                    // The command line is shown in long placeholder format and stored in short
                    // format. LoadButtonSettings does the reverse with the long-format converter.
                    _jobButton.ButtonCommandAction = PlaceholderConverterFactory.CreateShortFormatConverter(_logger).Convert(CommandLine_Box.Text);
                    break;

                case JobButtonTypes.URL:
                    _jobButton.ButtonName = URLName_Box.Text;
                    _jobButton.ButtonCommandAction = URL_Box.Text;
                    break;

                case JobButtonTypes.Hotkey:
                    _jobButton.ButtonName = HotkeyName_Box.Text;
                    // If parsing fails, ButtonKeystrokes keeps its earlier value, and the dialog
                    // stays open after the warning so the keystrokes can be corrected.
                    if (KeySequence.KeystrokeSettingFromText(Hotkey_Box.Text, out int[] keys))
                    {
                        _jobButton.ButtonKeystrokes = keys;
                    }
                    else
                    {
                        _logger.LogWarning($"Could not parse the keystrokes from this text: '{Hotkey_Box.Text}'");
                        MessageBox.Show("Could not read those hotkeys as valid key names. Please check and try again.", "Error reading hotkeys", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        // Returning here skips the alias, description and DialogResult, so nothing
                        // else is saved while the keystrokes cannot be parsed.
                        return;
                    }
                    break;

                case JobButtonTypes.BatchManager:
                    _jobButton.ButtonName = TYPE_BATCHMANAGER;
                    break;

                case JobButtonTypes.Upload:
                    // the button name is set when the upload name is changed
                    break;

                case JobButtonTypes.Commit:
                    // the button name is set when the job name is changed
                    break;

                case JobButtonTypes.Load:
                    // the button name is set when the job name is changed
                    break;

                case JobButtonTypes.Barcode:
                    // the button name is set when the barcode name is changed
                    break;

                case JobButtonTypes.AuditReport:
                    // the button name is set when the report name is changed
                    break;

                case JobButtonTypes.KfiLookup:
                    // the button name is set when the lookup table name is changed
                    break;

                case JobButtonTypes.RunRoute:
                    // the button name is set when the route name is changed
                    break;

                default:
                // Types not listed here fall into the None case and set nothing type-specific.
                case JobButtonTypes.None:
                    // nothing is set in this tab
                    break;
            }

            // these are set all over the place, so let's just do them all here
            _jobButton.ButtonAlias = Alias_Box.Text;
            // The alias is saved for every type. EnableFormLevelControls empties Alias_Box for
            // types that do not allow an alias, so those types save an empty alias.
            _jobButton.ButtonDescription = Description_Box.Text;

            // With DialogResult set to OK, the caller can tell a save from a cancel after Close.
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Clearing needs a Yes. The view model's reset comes from UnassignButton. Selecting
        /// TYPE_NONE then shows the None page, but ChangeButtonType does not touch ButtonType for
        /// None.
        /// </summary>
        private void Clear_Button_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("Clear all settings for this button?", "Clear button?", MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                _logger.LogInformation($"Clearing button #{_jobButton.ButtonNumber}");
                _jobButton.UnassignButton();
                ButtonType_Combo.SelectedItem = TYPE_NONE;

                // A confirmed clear closes with DialogResult.OK, so the caller treats it as a
                // saved change.
                DialogResult = DialogResult.OK;
                Close();
            }

            // This runs whether or not the user confirmed; after a No it re-checks the controls.
            EnableFormLevelControls();
        }

        /// <summary>
        /// Job, Commit and Load all use this combo. For those types the job name becomes
        /// ButtonName, the action list is rebuilt for the job, and the scan profiles are refilled.
        /// For a Job button, the action chosen inside FilterJobActionCombo fires
        /// JobAction_Combo_SelectedIndexChanged, which also refills the scan profiles.
        /// </summary>
        private void JobName_Combo_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (sender is ComboBox box)
            {
                if (_jobButton.ButtonType == JobButtonTypes.Job || _jobButton.ButtonType == JobButtonTypes.Commit || _jobButton.ButtonType == JobButtonTypes.Load)
                {
                    _jobButton.ButtonName = box.Text;
                    FilterJobActionCombo(box.Text, _jobButton.ButtonType);
                    FillScanProfileCombo(box.Text);
                }

                // Runs for every button type. The controls it enables are on the Job page, which
                // is shown only for Job, Commit and Load.
                EnableJobTabControls(true);
                EnableFormLevelControls();
            }
        }

        /// <summary>
        /// Example: choosing "Import a file" stores DocumentSources.Filesystem.
        /// FillScanProfileCombo then empties the profile combo, because it only lists profiles when
        /// the action is Scanner. Text that matches no action, such as an empty combo, stores
        /// DocumentSources.None.
        /// </summary>
        private void JobAction_Combo_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_jobButton.ButtonType == JobButtonTypes.Job)
            {
                _jobButton.ButtonJobAction = ActionComboToDocumentSource(JobAction_Combo.Text);
                FillScanProfileCombo(JobName_Combo.Text);
            }

            // this waits until we know the user has selected a valid type of job to ensure that the settings are applied correctly
            EnableJobTabControls(true);
            EnableFormLevelControls();
        }

        /// <summary>
        /// FillScanProfileCombo selects a profile in code, and that also fires this handler, so the
        /// profile chosen automatically is written to the view model too.
        /// </summary>
        private void ScanProfile_Combo_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The profile is kept only for a Job button whose action is scanning; in every other
            // case the selection is ignored.
            if (_jobButton.ButtonType == JobButtonTypes.Job && _jobButton.ButtonJobAction == DocumentSources.Scanner)
            {
                _jobButton.ButtonScanProfile = ScanProfile_Combo.Text;
            }

            // this waits until we know the user has selected a valid type of job to ensure that the settings are applied correctly
            EnableJobTabControls(true);
            EnableFormLevelControls();
        }

        /// <summary>
        /// The Upload, Route, Report, Barcode and Lookup handlers share one pattern: the selected
        /// name becomes ButtonName only when the button type matches that combo, and then the OK
        /// check runs again.
        /// </summary>
        private void UploadName_Combo_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (sender is ComboBox box)
            {
                if (_jobButton.ButtonType == JobButtonTypes.Upload)
                {
                    _jobButton.ButtonName = box.Text;
                }
                EnableFormLevelControls();
            }
        }

        private void RouteName_ComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (sender is ComboBox box)
            {
                if (_jobButton.ButtonType == JobButtonTypes.RunRoute)
                {
                    _jobButton.ButtonName = box.Text;
                }
                EnableFormLevelControls();
            }
        }

        private void ReportName_Combo_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (sender is ComboBox box)
            {
                if (_jobButton.ButtonType == JobButtonTypes.AuditReport)
                {
                    _jobButton.ButtonName = box.Text;
                }
                EnableFormLevelControls();
            }
        }

        private void BarcodeName_Combo_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (sender is ComboBox box)
            {
                if (_jobButton.ButtonType == JobButtonTypes.Barcode)
                {
                    _jobButton.ButtonName = box.Text;
                }
                EnableFormLevelControls();
            }
        }

        private void LookupName_Combo_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (sender is ComboBox box)
            {
                if (_jobButton.ButtonType == JobButtonTypes.KfiLookup)
                {
                    _jobButton.ButtonName = box.Text;
                }
                EnableFormLevelControls();
            }
        }

        /// <summary>
        /// "(None)" is the picker's no-colour entry, and choosing it stores an empty string. Any
        /// other value is later read back through ColorTranslator.FromHtml in LoadButtonSettings,
        /// so it must be in a form that accepts.
        /// </summary>
        private void ColourPicked(object sender, ColourPickerEventArgs e)
        {
            if (e.RGB != "(None)")
            {
                _jobButton.ButtonColour = e.RGB;
            }
            else
            {
                _jobButton.ButtonColour = string.Empty;
            }
        }

        private void EditCommandLine_Button_Click(object sender, EventArgs e)
        {
            // only show system level placeholders because they are the only ones that can be converted for saving into a button
            string[] fields = (from p in PlaceholderDefinitions.System.Items where (p.Scope & global::PriraTor.Placeholders.PlaceholderScopes.System) == global::PriraTor.Placeholders.PlaceholderScopes.System select "(" + p.Description + ")").ToArray();

            using RunCommandEditor_Form ed = new(CommandLine_Box.Text, fields, "PriraTor", _logger);
            // The edited command replaces the box text only when the editor returns OK. That
            // raises TextChanged, so ContentsChanged runs as well.
            if (ed.ShowDialog(this) == DialogResult.OK)
            {
                CommandLine_Box.Text = ed.Command;
            }

            // The command box may have changed, so the OK check runs again.
            EnableFormLevelControls();
        }

        /// <summary>
        /// Shared TextChanged handler for the command, URL and hotkey text boxes; each edit re-runs
        /// the OK check.
        /// </summary>
        private void ContentsChanged(object sender, EventArgs e)
        {
            EnableFormLevelControls();
        }

        /// <summary>
        /// Restores the view model into the controls. Every SelectedItem assignment fires the
        /// matching handler, so this method drives the same path a user would: it sets the type
        /// first, which switches the page, and then the name, which fills the actions and scan
        /// profiles.
        /// </summary>
        private void LoadButtonSettings()
        {
            try
            {
                // Taken into locals before any selection changes, because the handlers fired below
                // write ButtonName and other fields back into the view model.
                JobButtonTypes buttontype = _jobButton.ButtonType;
                string buttonname = _jobButton.ButtonName;

                //load a few things before changing the button type tab
                Alias_Box.Text = _jobButton.ButtonAlias ?? string.Empty;
                Description_Box.Text = _jobButton.ButtonDescription ?? string.Empty;
                // An empty colour leaves the picker at Color.Empty, which the Load handler set.
                if (!string.IsNullOrEmpty(_jobButton.ButtonColour))
                {
                    Background_ColourPicker.SelectedColour = ColorTranslator.FromHtml(_jobButton.ButtonColour);
                }

                switch (buttontype)
                {
                    case JobButtonTypes.Job:
                        {
                            // Selecting the type fires ChangeButtonType. For a Job button that
                            // rebuilds the action list while no job is selected yet, so the list
                            // stays empty until the job name is set.
                            ButtonType_Combo.SelectedItem = TYPE_JOB;

                            //can only change job controls if the job is available
                            if (_jobNames.Contains(buttonname, StringComparer.CurrentCultureIgnoreCase))
                            {
                                JobName_Combo.SelectedItem = buttonname;
                                // These are set after the job name handler has already chosen an
                                // action and profiles, so the saved values replace the ones picked
                                // automatically.
                                JobAction_Combo.SelectedItem = DocumentSourceToComboText(_jobButton.ButtonJobAction);
                                ScanProfile_Combo.SelectedItem = _jobButton.ButtonScanProfile;
                                ShowFileCount_CheckBox.Checked = _jobButton.ButtonShowFileCount;
                            }
                            else
                            {
                                // With no job selected, the job name text is empty and the OK
                                // button stays disabled until a job is chosen.
                                JobName_Combo.SelectedIndex = -1;
                            }
                        }
                        break;
                    case JobButtonTypes.Commit:
                        {
                            ButtonType_Combo.SelectedItem = TYPE_COMMIT;

                            if (_jobNames.Contains(buttonname, StringComparer.CurrentCultureIgnoreCase))
                            {
                                JobName_Combo.SelectedItem = buttonname;
                                // Commit and Load buttons get a single locked action entry, not
                                // the job's scan and import choices.
                                FilterJobActionCombo(buttonname, JobButtonTypes.Commit);
                            }
                            else
                            {
                                JobName_Combo.SelectedIndex = -1;
                            }
                        }
                        break;
                    case JobButtonTypes.Load:
                        {
                            ButtonType_Combo.SelectedItem = TYPE_LOAD;

                            if (_jobNames.Contains(buttonname, StringComparer.CurrentCultureIgnoreCase))
                            {
                                JobName_Combo.SelectedItem = buttonname;
                                FilterJobActionCombo(buttonname, JobButtonTypes.Load);
                            }
                            else
                            {
                                JobName_Combo.SelectedIndex = -1;
                            }
                        }
                        break;
                    case JobButtonTypes.Upload:
                        {
                            ButtonType_Combo.SelectedItem = TYPE_UPLOAD;

                            if (_uploadNames.Contains(buttonname, StringComparer.CurrentCultureIgnoreCase))
                            {
                                UploadName_Combo.SelectedItem = buttonname;
                            }
                            else
                            {
                                UploadName_Combo.SelectedIndex = -1;
                            }
                        }
                        break;
                    case JobButtonTypes.Command:
                        {
                            ButtonType_Combo.SelectedItem = TYPE_COMMAND;

                            CommandName_Box.Text = buttonname;
                            // Stored short-format placeholders are shown in long format; OK
                            // converts them back.
                            CommandLine_Box.Text = PlaceholderConverterFactory.CreateLongFormatConverter(_logger).Convert(_jobButton.ButtonCommandAction);
                        }

                        break;
                    case JobButtonTypes.URL:
                        {
                            ButtonType_Combo.SelectedItem = TYPE_URL;

                            URLName_Box.Text = buttonname;
                            URL_Box.Text = _jobButton.ButtonCommandAction;
                        }
                        break;
                    case JobButtonTypes.Hotkey:
                        {
                            ButtonType_Combo.SelectedItem = TYPE_HOTKEY;

                            HotkeyName_Box.Text = buttonname;
                            // The saved key codes are turned into editable key names; OK parses
                            // them back with KeystrokeSettingFromText.
                            Hotkey_Box.Text = KeySequence.KeystrokeTextFromSetting(_jobButton.ButtonKeystrokes);
                        }
                        break;
                    case JobButtonTypes.Barcode:
                        {
                            ButtonType_Combo.SelectedItem = TYPE_BARCODE;

                            if (_barcodeNames.Contains(buttonname, StringComparer.CurrentCultureIgnoreCase))
                            {
                                BarcodeName_Combo.SelectedItem = buttonname;
                            }
                            else
                            {
                                BarcodeName_Combo.SelectedIndex = -1;
                            }
                        }
                        break;
                    case JobButtonTypes.AuditReport:
                        {
                            ButtonType_Combo.SelectedItem = TYPE_AUDIT;

                            if (_reportNames.Contains(buttonname, StringComparer.CurrentCultureIgnoreCase))
                            {
                                ReportName_Combo.SelectedItem = buttonname;
                            }
                            else
                            {
                                ReportName_Combo.SelectedIndex = -1;
                            }
                        }
                        break;
                    case JobButtonTypes.KfiLookup:
                        {
                            ButtonType_Combo.SelectedItem = TYPE_LOOKUP;

                            if (_lookupNames.Contains(buttonname, StringComparer.CurrentCultureIgnoreCase))
                            {
                                LookupName_Combo.SelectedItem = buttonname;
                            }
                            else
                            {
                                LookupName_Combo.SelectedIndex = -1;
                            }
                        }
                        break;
                    // A batch manager button has no options; ChangeButtonType shows the None page
                    // for it.
                    case JobButtonTypes.BatchManager:
                        {
                            ButtonType_Combo.SelectedItem = TYPE_BATCHMANAGER;
                        }
                        break;
                    case JobButtonTypes.RunRoute:
                        {
                            ButtonType_Combo.SelectedItem = TYPE_RUNROUTE;

                            if (_routeNames.Contains(buttonname, StringComparer.CurrentCultureIgnoreCase))
                            {
                                RouteName_ComboBox.SelectedItem = buttonname;
                            }
                            else
                            {
                                RouteName_ComboBox.SelectedIndex = -1;
                            }
                        }
                        break;
                    default:
                    case JobButtonTypes.None:
                        ButtonType_Combo.SelectedItem = TYPE_NONE;

                        // there is nothing to do on the None tab page
                        break;
                }
            }
            catch (Exception ex)
            {
                // Any exception stops the rest of the restore; the controls set before it keep
                // their values.
                _logger.LogError("{ex}", ex);
            }
        }

        /// <summary>
        /// Rebuilds JobAction_Combo for the button type. Commit and Load get one fixed, disabled
        /// entry. Job gets the actions the chosen job allows, and one is selected from the saved
        /// action or from the job's default source.
        /// </summary>
        private void FilterJobActionCombo(string job_name, JobButtonTypes button_type)
        {
            try
            {
                switch (button_type)
                {
                    case JobButtonTypes.Commit:
                        {
                            JobAction_Combo.Items.Clear();
                            JobAction_Combo.Items.Add(ACTION_COMMIT);
                            // Selecting index 0 fires JobAction_Combo_SelectedIndexChanged, but
                            // that handler only acts for Job buttons.
                            JobAction_Combo.SelectedIndex = 0;
                            JobAction_Combo.Enabled = false;
                        }
                        break;
                    case JobButtonTypes.Load:
                        {
                            JobAction_Combo.Items.Clear();
                            JobAction_Combo.Items.Add(ACTION_LOAD);
                            JobAction_Combo.SelectedIndex = 0;
                            JobAction_Combo.Enabled = false;
                        }
                        break;
                    case JobButtonTypes.Job:
                        {
                            JobAction_Combo.Items.Clear();

                            // With no job name the list stays empty, and EnableFormLevelControls
                            // then keeps OK disabled.
                            if (!string.IsNullOrEmpty(job_name))
                            {
                                JobConfiguration job = _appContext.AppConfig.Jobs[job_name];
                                DocumentSources action = _jobButton.ButtonJobAction;
                                if (action == DocumentSources.None)
                                {
                                    // No saved action, so the job's own default source decides the
                                    // starting selection.
                                    action = ScanImportUtil.GetJobDefaultSource(job_name, _appContext, _logger);
                                }

                                // Counts the actions offered. Example: a job with file import and
                                // folder polling but no scanning gets two items; a saved action of
                                // Queue then selects "Import a folder of files".
                                int itemcount = 0;
                                if (job.EnableScannerProcessing && _appContext.License.LicensedForScanning)
                                {
                                    JobAction_Combo.Items.Add(ACTION_SCAN);
                                    itemcount++;
                                }
                                if (job.EnableImportFileProcessing)
                                {
                                    JobAction_Combo.Items.Add(ACTION_IMPORT_FILE);
                                    itemcount++;
                                }
                                if (job.EnableInputQueuePolling)
                                {
                                    JobAction_Combo.Items.Add(ACTION_IMPORT_FOLDER);
                                    itemcount++;
                                }

                                if (itemcount > 1)
                                {
                                    switch (action)
                                    {
                                        case DocumentSources.Scanner:
                                            JobAction_Combo.SelectedItem = ACTION_SCAN;
                                            break;

                                        case DocumentSources.Filesystem:
                                            JobAction_Combo.SelectedItem = ACTION_IMPORT_FILE;
                                            break;

                                        case DocumentSources.Queue:
                                            JobAction_Combo.SelectedItem = ACTION_IMPORT_FOLDER;
                                            break;

                                        default:
                                            JobAction_Combo.SelectedIndex = 0;
                                            break;
                                    }
                                }
                                else if (itemcount == 1)
                                {
                                    // With a single action there is nothing to choose, so it is
                                    // selected whatever the saved action was.
                                    JobAction_Combo.SelectedIndex = 0;
                                }
                                else if (itemcount == 0)
                                {
                                    // No actions are offered: the combo stays empty and OK stays
                                    // disabled.
                                    _logger.LogWarning($"FilterJobActionCombo: No actions found for job '{job_name}'");
                                }
                            }
                        }
                        break;
                    default:
                        // Only Job, Commit and Load use the action list; any other type is logged
                        // and the combo is left as it was.
                        _logger.LogWarning($"FilterJobActionCombo: Wrong button type {button_type}");
                        break;
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }

        }

        /// <summary>
        /// Refills ScanProfile_Combo for a job. With an empty job name nothing happens, not even
        /// the clear. Otherwise the combo is emptied and filled only when the saved action is
        /// Scanner, so any other action leaves it empty.
        /// </summary>
        private void FillScanProfileCombo(string job_name)
        {
            try
            {
                if (!string.IsNullOrEmpty(job_name))
                {
                    ScanProfile_Combo.Items.Clear();

                    JobConfiguration job = _appContext.AppConfig.Jobs[job_name];
                    if (_jobButton.ButtonJobAction == DocumentSources.Scanner)
                    {
                        // A job with a null ScanProfiles collection is treated as having no
                        // profiles.
                        List<string> profiles = [.. (job.ScanProfiles == null ? [] : job.ScanProfiles.Select(profile => profile.Name)).NaturalSort()];
                        if (_useScanProfiles)
                        {
                            ScanProfile_Combo.Items.AddRange(profiles.ToArray());
                            // The name check ignores case, but SelectedItem has to find a matching
                            // item in the combo.
                            if (profiles.Contains(_jobButton.ButtonScanProfile, StringComparer.CurrentCultureIgnoreCase))
                            {
                                ScanProfile_Combo.SelectedItem = _jobButton.ButtonScanProfile;
                            }
                            else
                            {
                                if (!string.IsNullOrEmpty(_jobButton.ButtonScanProfile))
                                {
                                    _logger.LogWarning($"The scan profile stored in job button '{JobName_Combo.Text}' is not available; using most recently used profile '{job.CurrentScanProfileName}' instead.");
                                }
                                // If the saved profile is missing, the job's current scan profile
                                // is used. A warning is logged only when a profile name had
                                // actually been saved.
                                ScanProfile_Combo.SelectedItem = job.CurrentScanProfileName;
                            }
                        }
                        else
                        {
                            // With scan profiles turned off, only the default profile is offered
                            // if the job has one. Otherwise all profiles are listed and the first
                            // is selected.
                            if (profiles.Contains(ApplicationConstants.DEFAULT_PROFILE_NAME, StringComparer.Ordinal))
                            {
                                ScanProfile_Combo.Items.Add(ApplicationConstants.DEFAULT_PROFILE_NAME);
                                ScanProfile_Combo.SelectedIndex = 0;
                            }
                            else
                            {
                                ScanProfile_Combo.Items.AddRange(profiles.ToArray());
                                if (ScanProfile_Combo.Items.Count > 0)
                                {
                                    ScanProfile_Combo.SelectedIndex = 0;
                                }
                            }
                            // This warning is logged on every refill while scan profiles are off,
                            // naming whichever profile ended up selected.
                            _logger.LogWarning($"Scan profiles are disabled. Using the '{ScanProfile_Combo.Text}' profile with this button");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        /// <summary>
        /// Maps the chosen type text to ButtonType and to the page that shows it. The None and
        /// default branches only pick the None page and leave ButtonType unchanged. OK is never
        /// enabled for None, so a button becomes None only through Clear.
        /// </summary>
        private void ChangeButtonType(string button_type)
        {
            try
            {
                // Taken before the switch so that the page currently shown can be hidden
                // afterwards.
                TabPage? previous = Options_TablessTabControl.SelectedTab;
                TabPage next;

                // Set button type and tab group
                switch (button_type)
                {
                    case TYPE_JOB:
                        _jobButton.ButtonType = JobButtonTypes.Job;
                        // The action list is rebuilt from whatever job is already selected, so a
                        // job chosen under one of Job, Commit or Load carries over when switching
                        // between them.
                        FilterJobActionCombo(JobName_Combo.Text, _jobButton.ButtonType);
                        EnableJobTabControls(true);
                        next = Job_TabPage;
                        break;
                    case TYPE_COMMIT:
                        _jobButton.ButtonType = JobButtonTypes.Commit;
                        FilterJobActionCombo(JobName_Combo.Text, _jobButton.ButtonType);
                        EnableJobTabControls(true);
                        next = Job_TabPage;
                        break;
                    case TYPE_LOAD:
                        _jobButton.ButtonType = JobButtonTypes.Load;
                        FilterJobActionCombo(JobName_Combo.Text, _jobButton.ButtonType);
                        EnableJobTabControls(true);
                        next = Job_TabPage;
                        break;
                    case TYPE_UPLOAD:
                        _jobButton.ButtonType = JobButtonTypes.Upload;
                        next = Upload_TabPage;
                        break;
                    case TYPE_COMMAND:
                        _jobButton.ButtonType = JobButtonTypes.Command;
                        next = Command_TabPage;
                        break;
                    case TYPE_URL:
                        _jobButton.ButtonType = JobButtonTypes.URL;
                        next = URL_TabPage;
                        break;
                    case TYPE_HOTKEY:
                        _jobButton.ButtonType = JobButtonTypes.Hotkey;
                        next = Hotkey_TabPage;
                        break;
                    case TYPE_BARCODE:
                        _jobButton.ButtonType = JobButtonTypes.Barcode;
                        next = Barcode_TabPage;
                        break;
                    case TYPE_AUDIT:
                        _jobButton.ButtonType = JobButtonTypes.AuditReport;
                        next = AuditReport_TabPage;
                        break;
                    case TYPE_LOOKUP:
                        _jobButton.ButtonType = JobButtonTypes.KfiLookup;
                        next = KFILookup_TabPage;
                        break;
                    case TYPE_BATCHMANAGER:
                        _jobButton.ButtonType = JobButtonTypes.BatchManager;
                        next = None_TabPage;
                        break;
                    case TYPE_RUNROUTE:
                        _jobButton.ButtonType = JobButtonTypes.RunRoute;
                        next = RunRoute_TabPage;
                        break;
                    default:
                    case TYPE_NONE:
                        next = None_TabPage;
                        break;
                }

                // Change the tabbed view without flicker
                if (previous != null)
                {
                    // The previous page is hidden before the next one is shown. The bool results
                    // of HideTab and ShowTab are discarded.
                    _ = Options_TablessTabControl.HideTab(previous);
                }

                _ = Options_TablessTabControl.ShowTab(next);
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        private void EnableFormLevelControls()
        {
            //enable control for each tab page and button type

            bool isbuttonenabled = false;
            // An alias is allowed only for types whose name comes from a list: the job-based
            // types, Upload, Audit, Barcode, Lookup, Batch manager and Route.
            bool isAliasAllowed = false;

            switch (ButtonType_Combo.Text)
            {
                case TYPE_JOB:
                case TYPE_COMMIT:
                case TYPE_LOAD:
                    // Example: a Job button with the job chosen but an empty action list leaves OK
                    // disabled.
                    isbuttonenabled = !string.IsNullOrEmpty(JobName_Combo.Text) && !string.IsNullOrEmpty(JobAction_Combo.Text);
                    isAliasAllowed = true;
                    break;
                case TYPE_UPLOAD:
                    isbuttonenabled = !string.IsNullOrEmpty(UploadName_Combo.Text);
                    isAliasAllowed = true;
                    break;
                case TYPE_COMMAND:
                    isbuttonenabled = !string.IsNullOrEmpty(CommandName_Box.Text) && !string.IsNullOrEmpty(CommandLine_Box.Text);
                    break;
                case TYPE_URL:
                    isbuttonenabled = !string.IsNullOrEmpty(URLName_Box.Text) && !string.IsNullOrEmpty(URL_Box.Text);
                    break;
                case TYPE_HOTKEY:
                    isbuttonenabled = !string.IsNullOrEmpty(HotkeyName_Box.Text) && !string.IsNullOrEmpty(Hotkey_Box.Text);
                    break;
                case TYPE_AUDIT:
                    isbuttonenabled = !string.IsNullOrEmpty(ReportName_Combo.Text);
                    isAliasAllowed = true;
                    break;
                case TYPE_BARCODE:
                    isbuttonenabled = !string.IsNullOrEmpty(BarcodeName_Combo.Text);
                    isAliasAllowed = true;
                    break;
                case TYPE_LOOKUP:
                    isbuttonenabled = !string.IsNullOrEmpty(LookupName_Combo.Text);
                    isAliasAllowed = true;
                    break;
                case TYPE_BATCHMANAGER:
                    isbuttonenabled = true;
                    isAliasAllowed = true;
                    break;
                case TYPE_RUNROUTE:
                    isbuttonenabled = !string.IsNullOrEmpty(RouteName_ComboBox.Text);
                    isAliasAllowed = true;
                    break;
            }

            if (!isAliasAllowed)
            {
                // Switching to a type without an alias wipes any alias already typed, and OK then
                // saves it empty.
                Alias_Box.Text = string.Empty;
            }
            Alias_Box.Enabled = isAliasAllowed;
            Alias_Label.Enabled = isAliasAllowed;

            // TYPE_NONE has no case above, so with None selected OK is disabled.
            OK_Button.Enabled = isbuttonenabled;
        }

        /// <summary>
        /// Every caller in this class passes true. The action combo is enabled only for a Job
        /// button with a job chosen, which keeps the Commit and Load entry locked.
        /// </summary>
        private void EnableJobTabControls(bool enabled)
        {
            JobName_Combo.Enabled = enabled;
            JobAction_Combo.Enabled = enabled && _jobButton.ButtonType == JobButtonTypes.Job && !string.IsNullOrEmpty(JobName_Combo.Text);
            ScanProfile_Label.Enabled = enabled && _useScanProfiles;
            // Choosing a profile needs scan profiles turned on, an enabled action combo and the
            // Scan action.
            ScanProfile_Combo.Enabled = enabled && _useScanProfiles && JobAction_Combo.Enabled && JobAction_Combo.Text == ACTION_SCAN;

            bool showcount = enabled /* true when called from JobName or JobAction change events */ && JobAction_Combo.Enabled /* true when _jobButton.ButtonType == JobButtonTypes.Job */ && JobIsAllowedToShowFileCount(JobName_Combo.Text, JobAction_Combo.Text);
            ShowFileCount_CheckBox.Visible = showcount;
            if (!showcount)
            {
                // A hidden check box is unchecked, so OK saves false for ButtonShowFileCount in
                // that case.
                ShowFileCount_CheckBox.Checked = false;
            }
        }

        /// <summary>
        /// A file count is allowed when the chosen action matches an enabled import mode of the
        /// job. Example: folder polling enabled with "Import a folder of files" gives true; the
        /// same job with "Scan" gives false.
        /// </summary>
        private bool JobIsAllowedToShowFileCount(string job_name, string job_action)
        {
            bool ok = false;

            JobConfiguration? job = _appContext.AppConfig.Jobs[job_name];
            if (job != null)
            {
                // && binds tighter than ||, so each import mode is paired with its own action
                // text.
                ok = job.EnableInputQueuePolling && job_action == ACTION_IMPORT_FOLDER || job.EnableImportFileProcessing && job_action == ACTION_IMPORT_FILE;
            }

            return ok;
        }


        /// <summary>
        /// Turns a saved action into combo text. None, and any value not listed, gives
        /// ACTION_DEFAULT, which FilterJobActionCombo never adds for a Job button.
        /// </summary>
        private string DocumentSourceToComboText(DocumentSources job_action)
        {
            switch (job_action)
            {
                case DocumentSources.Scanner:
                    return ACTION_SCAN;
                case DocumentSources.Filesystem:
                    return ACTION_IMPORT_FILE;
                case DocumentSources.Queue:
                    return ACTION_IMPORT_FOLDER;
                default:
                    return ACTION_DEFAULT;
            }
        }

        /// <summary>
        /// The reverse of DocumentSourceToComboText. ACTION_DEFAULT, ACTION_COMMIT, ACTION_LOAD and
        /// empty text all give DocumentSources.None.
        /// </summary>
        private DocumentSources ActionComboToDocumentSource(string combo_text)
        {
            switch (combo_text)
            {
                case ACTION_SCAN:
                    return DocumentSources.Scanner;
                case ACTION_IMPORT_FILE:
                    return DocumentSources.Filesystem;
                case ACTION_IMPORT_FOLDER:
                    return DocumentSources.Queue;
                default:
                    return DocumentSources.None;
            }
        }

        /// <summary>
        /// Runs on every close, whether by OK, Cancel or Clear, and saves the form's settings to
        /// the app's config file.
        /// </summary>
        private void JobButtonEditor_Form_FormClosing(object sender, FormClosingEventArgs e)
        {
            FormUtil.SaveFormSettings(this, _appContext.ConfigFile, _logger);
        }

        /// <summary>
        /// These TextChanged handlers reset each name combo's tooltip to the current text plus a
        /// hint. They also fire when a selection is made in code.
        /// </summary>
        private void LookupName_Combo_TextChanged(object sender, EventArgs e)
        {
            Main_ToolTip.SetToolTip(LookupName_Combo, LookupName_Combo.Text + "\n\nSelect from the list of available kfi lookups");
        }

        private void BarcodeName_Combo_TextChanged(object sender, EventArgs e)
        {
            Main_ToolTip.SetToolTip(BarcodeName_Combo, BarcodeName_Combo.Text + "\n\nSelect from the list of available barcode profiles");
        }

        private void UploadName_Combo_TextChanged(object sender, EventArgs e)
        {
            Main_ToolTip.SetToolTip(UploadName_Combo, UploadName_Combo.Text + "\n\nSelect from the list of available uploads");
        }
        private void RouteName_ComboBox_TextChanged(object sender, EventArgs e)
        {
            Main_ToolTip.SetToolTip(RouteName_ComboBox, RouteName_ComboBox.Text + "\n\nSelect from the list of available routes");
        }

        private void JobName_Combo_TextChanged(object sender, EventArgs e)
        {
            Main_ToolTip.SetToolTip(JobName_Combo, JobName_Combo.Text + "\n\nSelect from the list of available jobs");
        }
    }
}

/*
 * Edits one scan profile's scanner-specific settings: advanced settings in a property grid, custom
 * TWAIN capabilities or ISIS tags, scanner INI file lines, and TWAIN custom data source data.
 * ShowScannerCustomCapabilitiesDialog runs SetupForm, which relabels the tabs for the profile's
 * driver type, picks a settings handler and copies the profile into the controls through
 * LoadSettings. Each Detect button opens the vendor UI on a worker thread through a query service,
 * snapshots values before and after it, and streams any scanned pages through an unbounded channel
 * to an image view on the UI thread. The user then picks differences to merge into a Desired text
 * box, and only Apply calls SaveSettings to write those boxes back into the profile.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Drarivan.ImagXpressSdk;
using System.Threading.Channels;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using PriraTor.Core.Common;
using PriraTor.Core.Abstractions;
using PriraTor.Core.Documents.ImportRendering.Images;
using PriraTor.Images.Drarivan;
using PriraTor.IO;
using PriraTor.Placeholders;
using PriraTor.Configuration.Models;
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.Settings;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Scanning;
using PriraTor.Scanning.Isis;
using PriraTor.Scanning.Twain;
using PriraTor.Windows;
using PriraTor.Desktop.UI.WinForms.Controls;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Desktop.Scanning.UI.WinForms
{
    internal partial class ScannerCustomCapabilities_Form : FenveTia
    {
        /// <summary>
        /// Handed to every ScanContext built by CreateScanContext for the detect operations.
        /// </summary>
        private readonly IMemoryServices _memoryServices;
        /// <summary>
        /// Resolves placeholder tokens in the INI path before any file check, and also backs the
        /// ReplacePlaceholdersDelegate given to each scan context.
        /// </summary>
        private readonly PlaceholderReplacer _placeholderReplacer;
        /// <summary>
        /// The profile this dialog edits in place: LoadSettings reads it, SaveSettings and the
        /// settings handler write to it, and its ScannerDriverType selects every TWAIN or ISIS
        /// branch. Query services and scans are given DeepClone() results rather than this
        /// instance.
        /// </summary>
        private readonly ScanProfileConfiguration _currentScanProfile;
        /// <summary>
        /// Set in SetupForm only for the Twain and Isis driver types; for any other type it stays
        /// null, which is why LoadSettings, SaveSettings and the PropertyChanged handler all check
        /// it first.
        /// </summary>
        private ISettingsHandler<ScanProfileConfiguration> _settingsHandler;

        /// <summary>
        /// InitializeComponent must run before UnlockRuntimes, because it is what creates
        /// Main_ImagXpress, the component that gets unlocked and is later used to load scanned
        /// pages and build the fallback image factory.
        /// </summary>
        public ScannerCustomCapabilities_Form(AppContext app_context, PlaceholderReplacer placeholder_replacer, ScanProfileConfiguration current_scan_profile, IMemoryServices memory_services, ILogger logger) : base(app_context, logger)
        {
            _currentScanProfile = current_scan_profile;
            _placeholderReplacer = placeholder_replacer;
            _memoryServices = memory_services;
            InitializeComponent();
            UnlockRuntimes();
        }

        /// <summary>
        /// Unlocks the ImagXpress component through the licensing proxy. The `as` cast yields null
        /// if the proxy does not implement IImagXpressLicensing, and that or any other failure
        /// lands in the catch, is logged and is not rethrown, so the form still opens.
        /// </summary>
        private void UnlockRuntimes()
        {
            try
            {
                _logger.LogDebug("Unlocking ImagXpress control");
                var imagxpress_licensing = ExternalLicensingProxy.Instance as IImagXpressLicensing;
                imagxpress_licensing.Unlock(Main_ImagXpress);
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        /// <summary>
        /// Shows the form modally through the base class, passing SetupForm as the setup step. The
        /// finally disposes whatever images the three viewers still hold, whether the dialog
        /// returns normally or throws.
        /// </summary>
        [SuppressMessage("Reliability", "CA2000:Dispose objects before losing scope", Justification = "Object ownership is passed to caller.")]
        public DialogResult ShowScannerCustomCapabilitiesDialog(IWin32Window owner)
        {
            try
            {
                DialogResult result = ShowOIDialog(owner, SetupForm);
                return result;
            }
            finally
            {
                CloseImageControls();
            }
        }

        /// <summary>
        /// Hides all three custom tabs first and then shows the ones that apply, so calling it
        /// again after each checkbox change never depends on the previous state. With the box
        /// checked, a TWAIN profile gets the capabilities, INI and custom data tabs and an ISIS
        /// profile gets only the first two; unchecked, just the Advanced tab remains.
        /// </summary>
        private void ShowCustomTabPages()
        {
            ScannerCustomCapabilities_TabControl.HideTab(CustomCaps_TabPage);
            ScannerCustomCapabilities_TabControl.HideTab(IniFile_TabPage);
            ScannerCustomCapabilities_TabControl.HideTab(CustomData_TabPage);
            if (UseCustomScannerSettings_CheckBox.Checked)
            {
                ScannerCustomCapabilities_TabControl.ShowTab(CustomCaps_TabPage);
                ScannerCustomCapabilities_TabControl.ShowTab(IniFile_TabPage);
                if (_currentScanProfile.ScannerDriverType == ScannerDriverTypes.Twain)
                {
                    ScannerCustomCapabilities_TabControl.ShowTab(CustomData_TabPage);
                }
            }
        }

        /// <summary>
        /// Returns true when setup completes and false after logging any exception. The wait cursor
        /// is reset in the finally on both paths.
        /// </summary>
        private bool SetupForm()
        {
            try
            {
                Cursor = Cursors.WaitCursor;
                UseWaitCursor = true;

                Text = ApplicationInstance.ApplicationInfo.ApplicationName + " - Scanner Advanced Settings";
                // These overrides replace the designer's viewer settings, giving all three viewers
                // the same best-fit sizing and light grey background.
                Caps_ImageXView.AutoResize = AutoResizeType.BestFit;
                Caps_ImageXView.BackColor = Color.LightGray;
                Ini_ImageXView.AutoResize = AutoResizeType.BestFit;
                Ini_ImageXView.BackColor = Color.LightGray;
                DsData_ImageXView.AutoResize = AutoResizeType.BestFit;
                DsData_ImageXView.BackColor = Color.LightGray;
                // The grid is cleared before the handler chosen below fills it in LoadSettings.
                AdvancedSettings_PropertyGrid.Clear();
                // There is no default branch: for any other driver type the labels keep their
                // designer text and _settingsHandler stays null.
                switch (_currentScanProfile.ScannerDriverType)
                {
                    case ScannerDriverTypes.Twain:
                        SetupCustomTabsForTWAIN();
                        _settingsHandler = new TwainSettings(_logger);
                        break;
                    case ScannerDriverTypes.Isis:
                        SetupCustomTabsForISIS();
                        _settingsHandler = new IsisSettings(_logger);
                        break;
                }

                // This runs before LoadSettings because setting the checkbox there raises
                // CheckedChanged only when the value actually changes. If the profile's flag is
                // false and the box is already unchecked, no event fires, so this explicit call is
                // what hides the custom tabs.
                ShowCustomTabPages();
                LoadSettings();
                return true;
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                return false;
            }
            finally
            {
                Cursor = Cursors.Default;
                UseWaitCursor = false;
            }
        }

        /// <summary>
        /// Gives the shared capability tab and its controls TWAIN wording; the same controls are
        /// relabelled for ISIS in SetupCustomTabsForISIS.
        /// </summary>
        private void SetupCustomTabsForTWAIN()
        {
            CustomCaps_TabPage.Text = @"Scanner Custom CAPS";
            ExistingCaps_Label.Text = @"Existing CAPS";
            DesiredCaps_Label.Text = @"Desired CAPS";
            DetectUICapChanges_Button.Text = @"Detect UI Capabilities Changes";
            SupportedCaps_Button.Text = @"Scanner's Supported Capabilities";
            ReferenceList_Button.Text = @"TWAIN Capabilities Reference List";
            toolTip1.SetToolTip(CustomCaps_TabPage, @"Configure Custom CAPS and/or inifile settings for ISIS scanner driver");
            toolTip1.SetToolTip(ExistingCaps_Label, @"Existing Scanner Custom TWAIN CAP settings");
            toolTip1.SetToolTip(DesiredCaps_Label, @"Desired Scanner Custom TWAIN CAP settings");
            toolTip1.SetToolTip(DetectUICapChanges_Button, @"Launch TWAIN UI to capture advanced and custom capability changes invoked by UI");
            toolTip1.SetToolTip(SupportedCaps_Button, @"Display a list of all TWAIN advanced and custom capabilities supported by this scanner");
            toolTip1.SetToolTip(ReferenceList_Button, @"Display a list of all Capabilities listed in the TWAIN specification");
            toolTip1.SetToolTip(IniPath_TextBox, @"Existing Scanner Ini File Path");
            toolTip1.SetToolTip(IniBrowse_Button, @"Browse to select the scanners ini file");
            toolTip1.SetToolTip(EditIni_Button, @"Launch notepad to edit the scanners ini file");
            toolTip1.SetToolTip(ExistingSettings_TextBox, @"Existing Scanner INI file settings");
            toolTip1.SetToolTip(DetectIniChanges_Button, @"Launch TWAIN UI to capture ini file changes invoked by UI");
            toolTip1.SetToolTip(DesiredSettings_TextBox, @"Desired Scanner INI file settings");
            toolTip1.SetToolTip(IniComments_TextBox, @"Enter some useful comments here to let other support people know what these settings are enabling on the scanner (e.g. enabling punched hole removal)");
            toolTip1.SetToolTip(ExistingDsData_TextBox, @"Existing Scanner CUSTOMDSDATA settings");
            toolTip1.SetToolTip(DetectDsDataChanges_Button, @"Launch TWAIN UI to capture CUSTOMDSDATA changes invoked by UI");
            toolTip1.SetToolTip(DesiredDsData_TextBox, @"Desired Scanner CUSTOMDSDATA settings");
            toolTip1.SetToolTip(DsDataComments_TextBox, @"Enter some useful comments here to let other support people know what these settings are enabling on the scanner (e.g. enabling punched hole removal)");
            toolTip1.SetToolTip(Apply_Button, @"Apply desired TWAIN capabilities and/or ini file settings");
            toolTip1.SetToolTip(Cancel_Button, @"Close this screen, ignore changes");
        }


        /// <summary>
        /// ISIS wording for the shared controls. The custom data controls get no tooltips here
        /// because ShowCustomTabPages never shows that tab for ISIS.
        /// </summary>
        private void SetupCustomTabsForISIS()
        {
            CustomCaps_TabPage.Text = @"Scanner Custom TAGS";
            ExistingCaps_Label.Text = @"Existing TAGS";
            DesiredCaps_Label.Text = @"Desired TAGS";
            DetectUICapChanges_Button.Text = @"Detect UI TAG Changes";
            SupportedCaps_Button.Text = @"Scanners Supported TAGS";
            ReferenceList_Button.Text = @"ISIS TAG Reference List";
            toolTip1.SetToolTip(CustomCaps_TabPage, @"Configure Custom TAGS and/or inifile settings for ISIS scanner driver");
            toolTip1.SetToolTip(ExistingCaps_Label, @"Existing Scanner Custom ISIS TAG settings");
            toolTip1.SetToolTip(DesiredCaps_Label, @"Desired Scanner Custom ISIS TAG settings");
            toolTip1.SetToolTip(DetectUICapChanges_Button, @"Launch ISIS UI to capture advanced and custom capability changes invoked by UI");
            toolTip1.SetToolTip(SupportedCaps_Button, @"Display a list of all ISIS TAGS supported by this scanner");
            toolTip1.SetToolTip(ReferenceList_Button, @"Display a list of all TAGS listed in the ISIS specification");
            toolTip1.SetToolTip(IniPath_TextBox, @"Existing Scanner Ini File Path");
            toolTip1.SetToolTip(IniBrowse_Button, @"Browse to select the scanners ini file");
            toolTip1.SetToolTip(EditIni_Button, @"Launch notepad to edit the scanners ini file");
            toolTip1.SetToolTip(ExistingSettings_TextBox, @"Existing Scanner INI file settings");
            toolTip1.SetToolTip(DetectIniChanges_Button, @"Launch ISIS UI to capture ini file changes invoked by UI");
            toolTip1.SetToolTip(DesiredSettings_TextBox, @"Desired Scanner INI file settings");
            toolTip1.SetToolTip(IniComments_TextBox, @"Enter some useful comments here to let other support people know what these settings are enabling on the scanner (e.g. enabling punched hole removal)");
            toolTip1.SetToolTip(Apply_Button, @"Apply desired ISIS TAGS and/or ini file settings");
            toolTip1.SetToolTip(Cancel_Button, @"Close this screen, ignore changes");
        }

        /// <summary>
        /// Releases the image in each of the three viewers; called before showing a new scanned
        /// page and when the dialog closes.
        /// </summary>
        private void CloseImageControls()
        {
            CloseViewedImage(Caps_ImageXView);
            CloseViewedImage(Ini_ImageXView);
            CloseViewedImage(DsData_ImageXView);
        }

        /// <summary>
        /// The null-conditional check covers a null control as well as an empty viewer. The image
        /// is disposed and then cleared so the viewer no longer refers to a disposed object.
        /// </summary>
        private static void CloseViewedImage(ImageXView image_control)
        {
            if (image_control?.Image != null)
            {
                image_control.Image.Dispose();
                image_control.Image = null;
            }
        }

        /// <summary>
        /// Builds the context for a detect scan. The lambda defers placeholder replacement to
        /// _placeholderReplacer, the fallback factory produces TIFF images through Main_ImagXpress,
        /// and the channel writer is what lets the scan session publish pages to DisplayScanPages.
        /// </summary>
        private IScanContext CreateScanContext(ChannelWriter<ScannedPageInfo> page_scanned_channel)
        {
            ReplacePlaceholdersDelegate replace_placeholders = text => _placeholderReplacer.Replace(text);
            var fallback_image_factory = new ScannedImageFactory(Main_ImagXpress, ImageDocumentRenderUtil.FallbackImageSaveOptions(ImageXFormat.Tiff));
            var scan_context = new ScanContext(_appContext, replace_placeholders, _memoryServices, _logger, fallback_image_factory, page_scanned_channel);
            return scan_context;
        }

        /// <summary>
        /// Detects INI file changes made through the vendor UI. The file is parsed into
        /// section-prefixed lines before the UI opens on the worker thread and again after the
        /// worker finishes, and the differences are offered for merging into
        /// DesiredSettings_TextBox. Any exception, including one from the worker, is shown to the
        /// user.
        /// </summary>
        private async Task GetScannerIniChangesAfterScan(string file_path)
        {
            try
            {
                // Both a blank path and a path to a missing file stop here with a warning, before
                // any scanner session is opened.
                if (string.IsNullOrWhiteSpace(file_path) || !File.Exists(file_path))
                {
                    LoggingNotification.LogWarningAndShowUser(@"A valid file path is required to perform this operation.", @"Detect INI Changes");
                    _logger.LogInformation("INI file path = " + file_path);
                    return;
                }

                // Unbounded so the worker thread never waits on a write while the UI thread is
                // reading pages in DisplayScanPages.
                var page_scanned_channel = Channel.CreateUnbounded<ScannedPageInfo>();
                var scan_context = CreateScanContext(page_scanned_channel);
                var scan_profile = _currentScanProfile.DeepClone();
                // Handle is read here on the UI thread and wrapped, so the worker thread passes
                // the wrapper as the owner window for the vendor UI instead of touching the form.
                var threadsafe_owner = new SimpleNativeWindow(Handle);
                // Captured by the worker lambda and assigned there; it is read only after
                // query_task has been awaited.
                CapabilityValues before_settings = null;
                Task query_task;
                // Every non-TWAIN driver type goes through the ISIS branch below.
                if (_currentScanProfile.ScannerDriverType == ScannerDriverTypes.Twain)
                {
                    var twain_scanner_query_service = new TwainScannerQueryService(_appContext, _currentScanProfile.Scanner, _currentScanProfile.DeepClone(), _logger);
                    query_task = twain_scanner_query_service.QueryOnNewThread(twain_session =>
                    {
                        try
                        {
                            // Called from the worker thread; UpdateStatus posts the change to the
                            // UI thread.
                            UpdateStatus("Retrieving inifile settings before displaying UI", true);
                            // The before snapshot is taken on the worker thread, just before the
                            // vendor UI opens.
                            before_settings = CapabilityValues.FromIniSettings(GetSettingsFromIniFile(file_path));
                            _logger.LogInformation("Launching Vendor TWAIN UI window now");
                            UpdateStatus("Starting TWAIN UI", true);

                            string temp_folder = GetTempFolder();
                            
                            // The scan context carries the channel writer, so any page scanned
                            // while the vendor UI is open flows to DisplayScanPages.
                            twain_session.StartSession(scan_context, temp_folder, true, threadsafe_owner);
                            twain_session.CloseSession();
                        }
                        finally
                        {
                            // Completing the writer in the finally ends DisplayScanPages's read
                            // loop even when the session throws; without it the await below would
                            // never finish.
                            page_scanned_channel.Writer.Complete();
                        }
                    });
                }
                else
                {
                    var isis_scanner_query_service = new IsisScannerQueryService(_appContext, _currentScanProfile.Scanner, _currentScanProfile.DeepClone(), _logger);
                    query_task = isis_scanner_query_service.QueryOnNewThread(isis_session =>
                    {
                        try
                        {
                            UpdateStatus("Retrieving inifile settings before displaying UI", true);
                            before_settings = CapabilityValues.FromIniSettings(GetSettingsFromIniFile(file_path));
                            UpdateStatus("Starting ISIS UI", true);
                            string temp_folder = GetTempFolder();
                            // The ISIS path passes a profile clone to ScanBatch and has no
                            // explicit close call here, unlike the TWAIN path.
                            isis_session.ScanBatch(scan_context, scan_profile, temp_folder, true, threadsafe_owner);
                        }
                        finally
                        {
                            page_scanned_channel.Writer.Complete();
                        }
                    });
                }

                // Pages are shown on the UI thread while the worker runs. Once the channel
                // completes, awaiting query_task rethrows any worker exception into the catch
                // below.
                await DisplayScanPages(page_scanned_channel);

                await query_task;

                UpdateStatus("Retrieving inifile settings after displaying UI", true);
                // The after snapshot is read on the UI thread, once the worker and the vendor UI
                // have finished.
                var after_settings = CapabilityValues.FromIniSettings(GetSettingsFromIniFile(file_path));

                _logger.LogInformation("Getting differences in INI settings");
                var modified_capabilities = CapabilityValues.FindDifferences(before_settings, after_settings);
                // A zero count gets an information box; ProcessScannerDifferences repeats its own
                // null and empty check.
                if (modified_capabilities.Count > 0)
                {
                    UpdateStatus("Displaying results", true);
                    ProcessScannerDifferences(DesiredSettings_TextBox, "Inifile Differences Detected", modified_capabilities);
                }
                else
                {
                    MessageBox.Show("0 INI file changes detected", string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            catch (Exception ex)
            {
                LoggingNotification.LogWarningAndShowUser(ex.Message);
            }
            // Outside the try, so the status text is cleared after success and after a handled
            // failure alike.
            UpdateStatus(string.Empty, false);
        }

        /// <summary>
        /// Returns the application temp folder after making sure it exists; called on the worker
        /// threads just before a session starts.
        /// </summary>
        private string GetTempFolder()
        {
            var temp_folder = ApplicationInstance.TempFolder;
            DirectoryUtil.Create(temp_folder, _logger);
            return temp_folder;
        }

        /// <summary>
        /// Flattens an INI file into lines prefixed with the most recent section header. For
        /// "[Scan]" followed by "Dpi=300" the result holds "[Scan]Dpi=300"; lines before any header
        /// get an empty prefix, and a blank line under "[Scan]" becomes just "[Scan]". Header lines
        /// themselves are not added.
        /// </summary>
        private string[] GetSettingsFromIniFile(string file_path)
        {
            List<string> settings = new List<string>();
            string current_ini_section = string.Empty;
            foreach (var line in File.ReadAllLines(file_path))
            {
                // A header is a line starting with "[", at least one non-"]" character and "]";
                // text after the closing bracket is allowed, and a line with leading spaces is not
                // a header.
                if (Regex.IsMatch(line, @"^\[[^\]]+\]"))
                {
                    _logger.LogDebug(@"New INI section detected: " + line);
                    current_ini_section = line;
                }
                else if (!Regex.IsMatch(line, @"^;"))
                {
                    _logger.LogDebug(@"New INI setting detected: " + line);
                    settings.Add(current_ini_section + line);
                }
            }
            return settings.ToArray();
        }

        /// <summary>
        /// Logs each difference, asks the user which to keep and turns the picks into "Id=Value"
        /// strings. An empty text box just receives the comma-joined picks; otherwise the user
        /// chooses Append, Overwrite, Update or Cancel, and Cancel or any other result leaves the
        /// box unchanged.
        /// </summary>
        private void ProcessScannerDifferences(TextBox input_textbox, string prompt_caption, List<CapabilityValue> modified_capabilities)
        {
            if ((modified_capabilities != null) && (modified_capabilities.Count > 0))
            {
                foreach (var item in modified_capabilities)
                {
                    _logger.LogInformation(FormatCapabilityValueForDisplay(item));
                }

                // GetUserChoices returns an empty list on cancel or error, which leads to the "No
                // changes selected" branch.
                string[] selected_capabilities = GetUserChoices(modified_capabilities, prompt_caption, "Select items")
                    .Select(FormatCapabilityValueForOutput)
                    .ToArray();
                if (selected_capabilities.Length > 0)
                {
                    if (string.IsNullOrEmpty(input_textbox.Text))
                    {
                        input_textbox.Text = string.Join(",", selected_capabilities);
                    }
                    else
                    {
                        using var custom_message_box_dialog = new CustomMessageBox_Dialog(_appContext, _logger);
                        var buttons = new List<CustomMessageBox_Dialog.CustomMessageBoxButton<int>>();
                        buttons.Add(new CustomMessageBox_Dialog.CustomMessageBoxButton<int>("&" + "Append", 0, string.Empty, true));
                        buttons.Add(new CustomMessageBox_Dialog.CustomMessageBoxButton<int>("&" + "Overwrite", 1, string.Empty, true));
                        buttons.Add(new CustomMessageBox_Dialog.CustomMessageBoxButton<int>("&" + "Update", 2, string.Empty, true));
                        buttons.Add(new CustomMessageBox_Dialog.CustomMessageBoxButton<int>("&" + "Cancel", 3, string.Empty, true));
                        var button_selected_index = custom_message_box_dialog.ShowCustomMessageBoxDialog(this, @"With regards to the differences, what action regarding the current desired settings is required?:", buttons, CustomMessageBox_Dialog.CustomMessageBoxIcons.Question, -1, 3, string.Empty);
                        switch (button_selected_index)
                        {
                            // Append keeps every existing entry, so the same Id can appear twice,
                            // for example "7=3,7=5".
                            case 0: input_textbox.Text = input_textbox.Text + "," + string.Join(",", selected_capabilities); break;
                            case 1: input_textbox.Text = string.Join(",", selected_capabilities); break;
                            case 2:
                                {
                                    // Update splits the current text on commas, dropping empty
                                    // entries, and lets UpdateItemsInArray replace entries whose
                                    // Id matches a picked item.
                                    var existing_items = input_textbox.Text.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                                    var updated_items = UpdateItemsInArray(ref existing_items, ref selected_capabilities);
                                    input_textbox.Text = string.Join(",", updated_items);
                                    break;
                                }
                        }
                    }
                }
                else
                {
                    _logger.LogInformation("No changes selected");
                }
            }
            else
            {
                _logger.LogInformation("No changes detected");
            }
        }

        /// <summary>
        /// Shows the differences in a multi-item chooser and maps the chosen indexes back to
        /// CapabilityValue objects. The display strings are built in list order, so index i always
        /// refers to list_items[i]. Returns an empty list when the user does not press OK or when
        /// anything throws.
        /// </summary>
        private List<CapabilityValue> GetUserChoices(List<CapabilityValue> list_items, string prompt_caption, string tooltip)
        {
            List<CapabilityValue> results = new List<CapabilityValue>();
            try
            {
                using (ChooseFromList_Form choose_from_list_form = new ChooseFromList_Form(_appContext, _logger))
                {
                    string[] items = list_items.Select(FormatCapabilityValueForDisplay).ToArray();
                    int[] selected_indexes;
                    DialogResult dialog_result = choose_from_list_form.ShowChooseFromListForm(prompt_caption, tooltip, items, new int[] { }, true, string.Empty, out selected_indexes, this, ApplicationInstance.ApplicationInfo.ApplicationName);
                    if (dialog_result == DialogResult.OK)
                    {
                        results.AddRange(selected_indexes.Select(index => list_items[index]));
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
            return results;
        }

        /// <summary>
        /// Human-readable form for the log and the chooser: Name "Alpha", Id "7", Value "3" gives
        /// "Alpha [7] = 3", and an empty or null name gives "UNKNOWN [7] = 3".
        /// </summary>
        private static string FormatCapabilityValueForDisplay(CapabilityValue item)
        {
            var name = string.IsNullOrEmpty(item.Name) ? "UNKNOWN" : item.Name;
            return $"{name} [{item.Id}] = {item.Value}";
        }

        /// <summary>
        /// Storage form written into the Desired boxes, for example "7=3". SaveSettings splits
        /// these on commas and UpdateItemsInArray matches them on the text before "=".
        /// </summary>
        private static string FormatCapabilityValueForOutput(CapabilityValue item)
        {
            return item.Id + "=" + item.Value;
        }

        
        /// <summary>
        /// Keeps each existing item whose key (text up to the first "=", plus "=") does not start
        /// any new item, then appends every new item. Existing ["7=3","8=1"] with new ["7=5"] gives
        /// ["8=1","7=5"]: survivors first, new items last. An existing item with no "=" gets a key
        /// like "abc=". The ref arrays are not reassigned, and any exception returns an empty
        /// array.
        /// </summary>
        private string[] UpdateItemsInArray(ref string[] existing_items, ref string[] new_items)
        {
            string[] results;
            try
            {
                List<string> capabilities = new List<string>();
                foreach (string existing_item in existing_items)
                {
                    string item_to_replace = existing_item.Split(new char[] { '=' })[0] + "=";
                    bool exists = false;
                    // The loop stops at the first new item that starts with the key.
                    for (int i = 0; i < new_items.Length && !exists; i++)
                    {
                        exists = new_items[i].StartsWith(item_to_replace);
                    }
                    if (!exists)
                    {
                        capabilities.Add(existing_item);
                    }
                }
                capabilities.AddRange(new_items);
                results = capabilities.ToArray();
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                results = Array.Empty<string>();
            }
            return results;
        }

        /// <summary>
        /// Read-only list display; the chooser's out result is discarded.
        /// </summary>
        private void ShowList(string form_caption, string list_tooltip, string frame_caption, string[] list_items)
        {
            using (var choose_from_list_form = new ChooseFromList_Form(_appContext, _logger))
            {
                choose_from_list_form.ShowChooseFromListForm(form_caption, list_tooltip, list_items, string.Empty, frame_caption, out string dummy_result, this, ApplicationInstance.ApplicationInfo.ApplicationName);
            }
        }

        /// <summary>
        /// Usable from any thread. Off the UI thread it posts itself with BeginInvoke and returns
        /// without waiting, so the label may change after the worker has moved on. On the UI thread
        /// Refresh repaints at once, which keeps the label current while the UI thread is busy.
        /// </summary>
        private void UpdateStatus(string status_message, bool log_status)
        {
            if (InvokeRequired)
            {
                BeginInvoke((Action) (() => UpdateStatus(status_message, log_status)));
            }
            else
            {
                Status_Label.Text = status_message;
                Refresh();
                if (log_status)
                {
                    _logger.LogInformation(status_message);
                }
            }
        }

        /// <summary>
        /// Runs on the UI thread and ends when the writer is completed. Each page file is loaded
        /// through Main_ImagXpress and shown. A page that fails to load is logged and skipped, and
        /// the file is deleted in the finally whether or not loading worked.
        /// </summary>
        private async Task DisplayScanPages(ChannelReader<ScannedPageInfo> channel)
        {
            var file_deleter = new LoggedSafeFileDeleter(_logger);
            await foreach (var page_info in channel.ReadAllAsync())
            {
                try
                {
                    _logger.LogDebug($@"Page {page_info.PageNumber} scanned");
                    ImageX image = ImageX.FromFile(Main_ImagXpress, page_info.Location);
                    ProcessScannedImage(image);
                }
                catch (Exception ex)
                {
                    _logger.LogError("Display scanned page failed. Ex={ex}", ex);
                }
                finally
                {
                    file_deleter.Delete(page_info.Location);
                }
            }
        }

        /// <summary>
        /// Releases all three viewers' images first, then puts the new image in the viewer on the
        /// selected tab. The tabs are distinct, so at most one condition matches; each new page
        /// replaces the previous one.
        /// </summary>
        private void ProcessScannedImage(ImageX image)
        {
            CloseImageControls();
            if (ScannerCustomCapabilities_TabControl.SelectedTab == CustomCaps_TabPage)
            {
                _logger.LogDebug("Processing scanned image on CustomCaps_TabPage");
                Caps_ImageXView.Image = image;
            }

            if (ScannerCustomCapabilities_TabControl.SelectedTab == IniFile_TabPage)
            {
                _logger.LogDebug("Processing scanned image on IniFile_TabPage");
                Ini_ImageXView.Image = image;
            }

            if (ScannerCustomCapabilities_TabControl.SelectedTab == CustomData_TabPage)
            {
                _logger.LogDebug("Processing scanned image on CustomData_TabPage");
                DsData_ImageXView.Image = image;
            }

            Refresh();
        }

        /// <summary>
        /// Lists the scanner's supported ISIS tags as "Id (name)" lines. The tags are read on the
        /// worker thread and only used after the await, once that thread is done. A null result
        /// gives an empty list.
        /// </summary>
        private async Task ShowIsisScannerSupportedTags()
        {
            try
            {
                CapabilityValues tags = null;
                var isis_scanner_query_service = new IsisScannerQueryService(_appContext, _currentScanProfile.Scanner, _currentScanProfile.DeepClone(), _logger);
                await isis_scanner_query_service.QueryOnNewThread(isis_session =>
                {
                    UpdateStatus("Retrieving supported TAGS", true);
                    tags = isis_session.GetSupportedCapabilitiesAndValues();
                });
                var descriptions = new List<string>();
                if (tags != null)
                {
                    foreach (var tag in tags)
                    {
                        // int.Parse throws for a non-numeric Id; the outer catch shows that to the
                        // user and no list is displayed.
                        string move_name = IsisUtil.GetTagName(int.Parse(tag.Id));
                        descriptions.Add(tag.Id + " (" + move_name + ")");
                    }
                }
                UpdateStatus("Displaying results", true);
                ShowList("Scanner Supported TAGS", "Supported TAGS", "Supported TAGS", descriptions.ToArray());
            }
            catch (Exception ex)
            {
                LoggingNotification.LogWarningAndShowUser(ex.Message);
            }
            UpdateStatus(string.Empty, false);
        }

        /// <summary>
        /// Builds the reference list from TwainUtil without opening a scanner session,
        /// synchronously on the UI thread. Each entry is "Id (name)".
        /// </summary>
        private void ShowTwainCapabilitiesRefernceList()
        {
            try
            {
                UpdateStatus("Retrieving reference capabilities", true);
                var cap_ids = TwainUtil.GetCapabilityIds();
                var descriptions = new List<string>();
                for (var i = 0; i < cap_ids.Length; i++)
                {
                    var cap_name = TwainUtil.GetCapabilityName(cap_ids[i]);
                    descriptions.Add($"{cap_ids[i]} ({cap_name})");
                }
                UpdateStatus("Displaying results", true);
                ShowList("TWAIN Advanced CAPS Reference", "TWAIN Capabilities", "TWAIN Advanced Capabilities", descriptions.ToArray());
                UpdateStatus(string.Empty, false);
            }
            catch (Exception ex)
            {
                LoggingNotification.LogWarningAndShowUser(ex.Message);
            }
        }

        /// <summary>
        /// Same as the TWAIN reference list but built from IsisUtil tag ids and names.
        /// </summary>
        private void ShowIsisTagsRefernceList()
        {
            try
            {
                UpdateStatus("Retrieving reference tags", true);
                var tag_ids = IsisUtil.GetTagsIds();
                var descriptions = new List<string>();
                for (var i = 0; i < tag_ids.Length; i++)
                {
                    var cap_name = IsisUtil.GetTagName(tag_ids[i]);
                    descriptions.Add($"{tag_ids[i]} ({cap_name})");
                }
                UpdateStatus("Displaying results", true);
                ShowList("ISIS TAGS Reference", "ISIS Tags", "ISIS Tags", descriptions.ToArray());
                UpdateStatus(string.Empty, false);
            }
            catch (Exception ex)
            {
                LoggingNotification.LogWarningAndShowUser(ex.Message);
            }
        }

        /// <summary>
        /// Detects ISIS tag changes made through the vendor UI. Both snapshots come from the same
        /// session, taken before and after ScanBatch, with no reopen between them, and differences
        /// go to DesiredCaps_TextBox.
        /// </summary>
        private async Task GetIsisScannerTagChangesAfterScan()
        {
            try
            {
                var page_scanned_channel = Channel.CreateUnbounded<ScannedPageInfo>();
                var scan_context = CreateScanContext(page_scanned_channel);

                var scan_profile = _currentScanProfile.DeepClone();
                var threadsafe_owner = new SimpleNativeWindow(Handle);
                CapabilityValues before_tags = null;
                CapabilityValues after_tags = null;
                var isis_scanner_query_service = new IsisScannerQueryService(_appContext, _currentScanProfile.Scanner, _currentScanProfile.DeepClone(), _logger);
                var query_task = isis_scanner_query_service.QueryOnNewThread(isis_session =>
                {
                    try
                    {
                        UpdateStatus("Retrieving TAG values before displaying UI", true);
                        // Before snapshot taken on the worker thread, before the vendor UI is
                        // shown.
                        before_tags = isis_session.GetSupportedCapabilitiesAndValues();
                        UpdateStatus("Starting ISIS UI", true);
                        string temp_folder = GetTempFolder();
                        isis_session.ScanBatch(scan_context, scan_profile, temp_folder, true, threadsafe_owner);
                        UpdateStatus("Retrieving TAG values after displaying UI", true);
                        // After snapshot taken in the same session, once ScanBatch has returned.
                        after_tags = isis_session.GetSupportedCapabilitiesAndValues();
                    }
                    finally
                    {
                        page_scanned_channel.Writer.Complete();
                    }
                });
                
                await DisplayScanPages(page_scanned_channel);

                await query_task;

                _logger.LogInformation("Detecting scanner tag differences");
                var modified_capabilities = CapabilityValues.FindDifferences(before_tags, after_tags);
                if (modified_capabilities.Count > 0)
                {
                    UpdateStatus("Displaying results", true);
                    ProcessScannerDifferences(DesiredCaps_TextBox, "TAG Differences Detected", modified_capabilities);
                }
                else
                {
                    // A zero count means before and after were equal for every tag read.
                    MessageBox.Show("0 TAG changes were detected. Either you did not change any settings in the ISIS UI, or the scanner vendor is setting these outside of ISIS TAGS using an ini file.", "No changes detected", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }

            }
            catch (Exception ex)
            {
                LoggingNotification.LogWarningAndShowUser(ex.Message);
            }
            UpdateStatus(string.Empty, false);
        }


        /// <summary>
        /// Collects the scanner's supported TWAIN capability ids into "Id (name)" lines on the
        /// worker thread. The list is read only after the await, so there is no concurrent access.
        /// If GetSupportedCapabilities returns false the list stays empty and an empty list is
        /// still shown.
        /// </summary>
        private async Task ShowTwainScannerSupportedCaps()
        {
            try
            {
                var descriptions = new List<string>();
                var twain_scanner_query_service = new TwainScannerQueryService(_appContext, _currentScanProfile.Scanner, _currentScanProfile.DeepClone(), _logger);
                await twain_scanner_query_service.QueryOnNewThread(twain_session =>
                {
                    UpdateStatus("Retrieving supported capabilities", true);
                    if (twain_session.GetSupportedCapabilities(out var cap_ids))
                    {
                        for (var i = 0; i < cap_ids.Count; i++)
                        {
                            var cap_name = TwainUtil.GetCapabilityName(cap_ids[i]);
                            descriptions.Add($"{cap_ids[i]} ({cap_name})");
                        }
                    }

                    twain_session.CloseSession();
                });
                UpdateStatus("Displaying results", true);
                ShowList("Scanner Supported Capabilities", "Supported Capabilities", "Supported Capabilities", descriptions.ToArray());
            }
            catch (Exception ex)
            {
                LoggingNotification.LogWarningAndShowUser(ex.Message);
            }
            UpdateStatus(string.Empty, false);
        }

        /// <summary>
        /// Detects TWAIN custom data source data changes made through the vendor UI. Values are
        /// read before the UI session, the source is closed and reopened, and values are read
        /// again; differences go to DesiredDsData_TextBox.
        /// </summary>
        private async Task GetTwainScannerDsDataChangesAfterScan()
        {
            try
            {
                var page_scanned_channel = Channel.CreateUnbounded<ScannedPageInfo>();
                var scan_context = CreateScanContext(page_scanned_channel);

                var scan_profile = _currentScanProfile.DeepClone();
                var threadsafe_owner = new SimpleNativeWindow(Handle);
                CapabilityValues before_settings = null;
                CapabilityValues after_settings = null;
                var twain_scanner_query_service = new TwainScannerQueryService(_appContext, _currentScanProfile.Scanner, _currentScanProfile.DeepClone(), _logger);
                var query_task = twain_scanner_query_service.QueryOnNewThread(twain_session =>
                {
                    try
                    {
                        UpdateStatus("Retrieving DSDATA settings before displaying UI", true);
                        // The before values come back through the ref argument into the captured
                        // local.
                        twain_session.GetCustomDsData(ref before_settings);
                        _logger.LogInformation("Launching Vendor TWAIN UI window now");
                        UpdateStatus("Starting TWAIN UI", true);
                        var temp_folder = GetTempFolder();
                        twain_session.StartSession(scan_context, temp_folder, true, threadsafe_owner);
                        twain_session.CloseSession();

                        // The session is closed after the UI run, so it has to be opened again
                        // before the after values can be read.
                        UpdateStatus("Re-opening TWAIN source", true);
                        twain_session.OpenSession(out _);

                        UpdateStatus("Retrieving capability values after displaying UI", true);
                        // The after values also come back through the ref argument.
                        twain_session.GetCustomDsData(ref after_settings);
                        twain_session.CloseSession();
                    }
                    finally
                    {
                        page_scanned_channel.Writer.Complete();
                    }
                });

                await DisplayScanPages(page_scanned_channel);

                await query_task;

                _logger.LogInformation("Detecting scanner CustomDsData differences");
                var modified_capabilities = CapabilityValues.FindDifferences(before_settings, after_settings);
                if (modified_capabilities.Count > 0)
                {
                    UpdateStatus("Displaying results", true);
                    ProcessScannerDifferences(DesiredDsData_TextBox, "CustomDsData Differences Detected", modified_capabilities);
                }
                else
                {
                    // Zero differences are reported in a box rather than the chooser.
                    MessageBox.Show("0 CustomDsData changes were detected. Either you did not change any settings in the TWAIN UI, or the scanner vendor is setting these outside of TWAIN using an ini file.", "No changes detected", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            catch (Exception ex)
            {
                LoggingNotification.LogWarningAndShowUser(ex.Message);
            }
        }

        /// <summary>
        /// Detects TWAIN capability changes made through the vendor UI by reading every supported
        /// capability and its value before the UI session and again after reopening the source;
        /// differences go to DesiredCaps_TextBox.
        /// </summary>
        private async Task GetTwainScannerCapChangesAfterScan()
        {
            try
            {
                var page_scanned_channel = Channel.CreateUnbounded<ScannedPageInfo>();
                var scan_context = CreateScanContext(page_scanned_channel);

                var scan_profile = _currentScanProfile.DeepClone();
                var threadsafe_owner = new SimpleNativeWindow(Handle);
                CapabilityValues before_caps = null;
                CapabilityValues after_caps = null;
                var twain_scanner_query_service = new TwainScannerQueryService(_appContext, _currentScanProfile.Scanner, _currentScanProfile.DeepClone(), _logger);
                var query_task = twain_scanner_query_service.QueryOnNewThread(twain_session =>
                {
                    try
                    {
                        UpdateStatus("Retrieving capability values before displaying UI", true);
                        // Before snapshot of all supported capabilities and their values, taken on
                        // the worker thread.
                        before_caps = twain_session.GetSupportedCapabilitiesAndValues();
                        _logger.LogInformation("Launching Vendor TWAIN UI window now");
                        UpdateStatus("Starting TWAIN UI", true);
                        var temp_folder = GetTempFolder();
                        twain_session.StartSession(scan_context, temp_folder, true, threadsafe_owner);
                        twain_session.CloseSession();

                        UpdateStatus("Re-opening TWAIN source", true);
                        // Reopened because the UI run ended with CloseSession, and the after
                        // values need an open source.
                        twain_session.OpenSession(out _);
                        
                        UpdateStatus("Retrieving capability values after displaying UI", true);
                        after_caps = twain_session.GetSupportedCapabilitiesAndValues();
                        twain_session.CloseSession();
                    }
                    finally
                    {
                        page_scanned_channel.Writer.Complete();
                    }
                });

                await DisplayScanPages(page_scanned_channel);

                await query_task;

                _logger.LogInformation("Detecting scanner capability differences");
                var modified_capabilities = CapabilityValues.FindDifferences(before_caps, after_caps);
                if (modified_capabilities.Count > 0)
                {
                    UpdateStatus("Displaying results", true);
                    ProcessScannerDifferences(DesiredCaps_TextBox, "Capability Differences Detected", modified_capabilities);
                }
                else
                {
                    MessageBox.Show("0 capability changes were detected. Either you did not change any settings in the TWAIN UI, or the scanner vendor is setting these outside of TWAIN Capabilities using an ini file.", "No changes detected", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            catch (Exception ex)
            {
                LoggingNotification.LogWarningAndShowUser(ex.Message);
            }
            UpdateStatus(string.Empty, false);
        }

        /// <summary>
        /// Copies the profile into the controls. Setting Checked raises CheckedChanged, and so
        /// ShowCustomTabPages, only if the value changes. Existing and Desired boxes start with the
        /// same comma-joined list; only Desired is read back on save. An empty list leaves both
        /// boxes unchanged. An exception is logged and the remaining fields stay as they were.
        /// </summary>
        private void LoadSettings()
        {
            try
            {
                UseCustomScannerSettings_CheckBox.Checked = _currentScanProfile.UseCustomScannerSettings;
                if (_settingsHandler != null)
                {
                    _logger.LogInformation("Loading advanced scan settings");
                    _settingsHandler.Load(AdvancedSettings_PropertyGrid, string.Empty, _currentScanProfile);
                }

                // The TWAIN branch also fills the custom data boxes; the ISIS branch below has
                // none.
                if (_currentScanProfile.ScannerDriverType == ScannerDriverTypes.Twain)
                {
                    if (_currentScanProfile.TwainCustomCapabilities.Any())
                    {
                        ExistingCaps_TextBox.Text = string.Join(",", _currentScanProfile.TwainCustomCapabilities);
                        DesiredCaps_TextBox.Text = string.Join(",", _currentScanProfile.TwainCustomCapabilities);
                    }

                    if (_currentScanProfile.TwainIniSettings.Any())
                    {
                        ExistingSettings_TextBox.Text = string.Join(",", _currentScanProfile.TwainIniSettings);
                        DesiredSettings_TextBox.Text = string.Join(",", _currentScanProfile.TwainIniSettings);
                    }

                    if (_currentScanProfile.TwainCustomDataSettings.Any())
                    {
                        ExistingDsData_TextBox.Text = string.Join(",", _currentScanProfile.TwainCustomDataSettings);
                        DesiredDsData_TextBox.Text = string.Join(",", _currentScanProfile.TwainCustomDataSettings);
                    }
                    CapsComments_TextBox.Text = _currentScanProfile.TwainCustomCapsComments;
                    IniComments_TextBox.Text = _currentScanProfile.TwainIniSettingsComments;
                    // The INI path is shown as stored, with any placeholder tokens unresolved; the
                    // Detect and Edit handlers resolve them on use.
                    IniPath_TextBox.Text = _currentScanProfile.TwainIniPath;
                    DsDataComments_TextBox.Text = _currentScanProfile.TwainCustomDataComments;
                }

                if (_currentScanProfile.ScannerDriverType == ScannerDriverTypes.Isis)
                {
                    if (_currentScanProfile.IsisCustomTags.Any())
                    {
                        ExistingCaps_TextBox.Text = string.Join(",", _currentScanProfile.IsisCustomTags);
                        DesiredCaps_TextBox.Text = string.Join(",", _currentScanProfile.IsisCustomTags);
                    }

                    if (_currentScanProfile.IsisIniSettings.Any())
                    {
                        ExistingSettings_TextBox.Text = string.Join(",", _currentScanProfile.IsisIniSettings);
                        DesiredSettings_TextBox.Text = string.Join(",", _currentScanProfile.IsisIniSettings);
                    }

                    CapsComments_TextBox.Text = _currentScanProfile.IsisCustomTagsComments;
                    IniComments_TextBox.Text = _currentScanProfile.IsisIniSettingsComments;
                    IniPath_TextBox.Text = _currentScanProfile.IsisIniPath;
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        /// <summary>
        /// Inverse of LoadSettings for the Desired boxes, comments and INI path; the Existing boxes
        /// are never read. Lists are split on commas with empty entries removed, so "7=3,,8=1"
        /// becomes ["7=3","8=1"] and a comma inside a value splits it into two entries. An
        /// exception is logged and leaves later fields unsaved.
        /// </summary>
        private void SaveSettings()
        {
            try
            {
                _currentScanProfile.UseCustomScannerSettings = UseCustomScannerSettings_CheckBox.Checked;
                if (_settingsHandler != null)
                {
                    _logger.LogInformation("Saving advanced scan settings");
                    _settingsHandler.Save(AdvancedSettings_PropertyGrid, string.Empty, _currentScanProfile);
                }

                if (_currentScanProfile.ScannerDriverType == ScannerDriverTypes.Twain)
                {
                    _logger.LogInformation("Updating TWAIN settings");
                    _currentScanProfile.TwainCustomCapabilities = DesiredCaps_TextBox.Text.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList();
                    _currentScanProfile.TwainCustomCapsComments = CapsComments_TextBox.Text;

                    _currentScanProfile.TwainIniSettings = DesiredSettings_TextBox.Text.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList();
                    _currentScanProfile.TwainIniSettingsComments = IniComments_TextBox.Text;
                    // The raw text is stored, placeholders included, wrapped in a PathSetting.
                    _currentScanProfile.TwainIniPath = new PathSetting(IniPath_TextBox.Text);

                    _currentScanProfile.TwainCustomDataSettings = DesiredDsData_TextBox.Text.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList();
                    _currentScanProfile.TwainCustomDataComments = DsDataComments_TextBox.Text;
                }

                if (_currentScanProfile.ScannerDriverType == ScannerDriverTypes.Isis)
                {
                    _logger.LogInformation("Updating ISIS settings");
                    _currentScanProfile.IsisCustomTags = DesiredCaps_TextBox.Text.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList();
                    _currentScanProfile.IsisCustomTagsComments = CapsComments_TextBox.Text;

                    _currentScanProfile.IsisIniSettings = DesiredSettings_TextBox.Text.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList();
                    _currentScanProfile.IsisIniSettingsComments = IniComments_TextBox.Text;
                    _currentScanProfile.IsisIniPath = new PathSetting(IniPath_TextBox.Text);
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        /// <summary>
        /// Closes without calling SaveSettings.
        /// </summary>
        private void Cancel_Button_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// async void event handler; the awaited method handles its own exceptions. Nothing happens
        /// for non-TWAIN profiles because the custom data tab is TWAIN only.
        /// </summary>
        private async void DetectDsDataChanges_Button_Click(object sender, EventArgs e)
        {
            if (_currentScanProfile.ScannerDriverType == ScannerDriverTypes.Twain)
            {
                await GetTwainScannerDsDataChangesAfterScan();
            }
        }

        /// <summary>
        /// Picks the supported-items query by driver type; any other type does nothing.
        /// </summary>
        private async void SupportedCaps_Button_Click(object sender, EventArgs e)
        {
            if (_currentScanProfile.ScannerDriverType == ScannerDriverTypes.Twain)
            {
                await ShowTwainScannerSupportedCaps();
            }

            if (_currentScanProfile.ScannerDriverType == ScannerDriverTypes.Isis)
            {
                await ShowIsisScannerSupportedTags();
            }
        }

        /// <summary>
        /// Picks the reference list by driver type; any other type does nothing.
        /// </summary>
        private void ReferenceList_Button_Click(object sender, EventArgs e)
        {
            if (_currentScanProfile.ScannerDriverType == ScannerDriverTypes.Twain)
            {
                ShowTwainCapabilitiesRefernceList();
            }

            if (_currentScanProfile.ScannerDriverType == ScannerDriverTypes.Isis)
            {
                ShowIsisTagsRefernceList();
            }
        }

        /// <summary>
        /// Picks the TWAIN capability or ISIS tag detection by driver type; any other type does
        /// nothing.
        /// </summary>
        private async void DetectUICapChanges_Button_Click(object sender, EventArgs e)
        {
            if (_currentScanProfile.ScannerDriverType == ScannerDriverTypes.Twain)
            {
                await GetTwainScannerCapChangesAfterScan();
            }

            if (_currentScanProfile.ScannerDriverType == ScannerDriverTypes.Isis)
            {
                await GetIsisScannerTagChangesAfterScan();
            }
        }

        /// <summary>
        /// Placeholders are resolved before the path is checked; GetScannerIniChangesAfterScan
        /// itself chooses TWAIN or ISIS.
        /// </summary>
        private async void DetectIniChanges_Button_Click(object sender, EventArgs e)
        {
            await GetScannerIniChangesAfterScan(_placeholderReplacer.Replace(IniPath_TextBox.Text));
        }

        /// <summary>
        /// Lets the user pick the scanner's INI file. Only names ending in .ini, .dat or .ssf, in
        /// any case, are copied into the path box; a file picked under "All Files" with another
        /// extension is ignored without a message. Errors are logged.
        /// </summary>
        private void IniBrowse_Button_Click(object sender, EventArgs e)
        {
            try
            {
                using (OpenFileDialog open_file_dialog = new OpenFileDialog())
                {
                    var filter = "All Files (*.*)|*.*|" + "INI Files (*.INI)|*.INI|" + "DAT Files (*.DAT)|*.DAT|" + "SSF Files (*.SSF)|*.SSF";
                    open_file_dialog.Filter = filter;
                    open_file_dialog.FilterIndex = 0;
                    open_file_dialog.DefaultExt = ".ini";
                    open_file_dialog.Title = "Browse and select the Scanners INI File";
                    open_file_dialog.InitialDirectory = string.Empty;
                    open_file_dialog.Multiselect = false;
                    if (open_file_dialog.ShowDialog(NativeWindow.FromHandle(Handle)) == DialogResult.OK)
                    {
                        // The pattern is anchored at the end, so "x.ini.bak" is rejected while
                        // "X.INI" is accepted.
                        if (Regex.IsMatch(open_file_dialog.FileName, @"\.(INI|DAT|SSF)$", RegexOptions.IgnoreCase))
                        {
                            _logger.LogDebug($@"User selected file {open_file_dialog.FileName}");
                            IniPath_TextBox.Text = open_file_dialog.FileName;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        private void EditIni_Button_Click(object sender, EventArgs e)
        {
            // Resolve placeholder tokens before checking if the file exists.
            var file_path = _placeholderReplacer.Replace(IniPath_TextBox.Text);
            // Nothing happens when the resolved path is empty or the file does not exist.
            if (!string.IsNullOrEmpty(file_path) && File.Exists(file_path))
            {
                // The Process object is disposed once Start returns; the editor keeps running on
                // its own and is not waited for.
                using (Process edit_proc = new Process())
                {
                    edit_proc.StartInfo.FileName = @"notepad.exe";
                    edit_proc.StartInfo.Arguments = file_path;
                    edit_proc.Start();
                }
            }
        }

        /// <summary>
        /// SaveSettings handles its own exceptions, so this always ends with OK and closes the
        /// form.
        /// </summary>
        private void Apply_Button_Click(object sender, EventArgs e)
        {
            SaveSettings();
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Re-evaluates which custom tabs are visible every time the box changes.
        /// </summary>
        private void UseCustomScannerSettings_CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            ShowCustomTabPages();
        }

        /// <summary>
        /// Forwards each grid change to the driver's settings handler together with the grid and
        /// the profile; with no handler the change is ignored.
        /// </summary>
        private void AdvancedSettings_PropertyGrid_PropertyChanged(string property_id, string new_value)
        {
            if (_settingsHandler != null)
            {
                _logger.LogInformation("Advanced scan setting changed");
                _settingsHandler.PropertyChanged(AdvancedSettings_PropertyGrid, property_id, _currentScanProfile);
            }
        }
    }
}

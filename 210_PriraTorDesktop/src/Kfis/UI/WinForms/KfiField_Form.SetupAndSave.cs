/*
 * Configures one KFI field, or the field defaults, in a WinForms dialog, and writes the edited
 * values back into the shared KfiConfiguration. ShowKfiFieldSettings stores its arguments in form
 * fields, shows the dialog with SetupForm as its setup callback, and then copies the changed flag
 * and debug image path back to the caller's ref parameters. SetupForm fills the combo boxes,
 * checks licences and calls LoadIndex, which copies CurrentField into the controls. SaveSettings
 * runs the validators and then a chain of Save* methods that write the controls back into
 * CurrentField. The constructor must run before all of this, because it builds the controls, the
 * enhancement panel map and the discovery data bindings.
 */
using DiscoveryProfileSetComboBoxItem = PriraTor.Desktop.Kfis.UI.WinForms.DiscoveryProfileSetReferenceViewModel;
using PriraTor.AuthorityServer;
using PriraTor.AuthorityServer.Contracts.CustomProperties;
using PriraTor.AuthorityServer.Contracts.Discovery;
using PriraTor.AuthorityServer.Contracts.Kfis;
using PriraTor.AuthorityServer.Contracts.LineItems;
using PriraTor.Collections;
using PriraTor.Collections.Extensions;
using PriraTor.Common.Validation;
using PriraTor.Configuration.Models;
using PriraTor.Core.Abstractions;
using PriraTor.Core.Abstractions.Kfis;
using PriraTor.Core.Abstractions.PostProcessing;
using PriraTor.Core.Abstractions.Progress;
using PriraTor.Core.Ceremonies;
using PriraTor.Core.Common;
using PriraTor.Core.Common.Notifications;
using PriraTor.Core.Kfis;
using PriraTor.Core.Kfis.Discovery.UI;
using PriraTor.Core.Kfis.Discovery.UI.Models;
using PriraTor.Core.PostProcessing.Indexing;
using PriraTor.Core.Queued.PostProcessing;
using PriraTor.Data.Windows.Commands;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Common.Progress;
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.UI;
using PriraTor.Desktop.UI.Dialogs;
using PriraTor.Desktop.UI.Helpers;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Environment.Settings;
using PriraTor.Images;
using PriraTor.Images.Functions.Conversions;
using PriraTor.Integrations;
using PriraTor.Kfis;
using PriraTor.Ocr.Models;
using PriraTor.Placeholders;
using PriraTor.Primitives.Text;
using PriraTor.Server.Web.WebServices.DataEntry.Client;
using PriraTor.Settings.Serialisers;
using PriraTor.UI.Wpf.Models;
using PriraTor.Windows.WinForms.Extensions;
using PriraTor.Wpf.Extensions.Windows.Input;
using PriraTor.WrappedForms.Common;
using PriraTor.Wrapping.Common.Notifications;
using PriraTor.Xml.Serialisers;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Windows.Forms;
using PriraTor.Ocr;
using Drarivan.ImagXpressSdk;
using PriraTor.Core.Kfis.Discovery;
using PriraTor.Kfis.Xml;
using PriraTor.Drawing;
using PriraTor.Kfis.CloudApi.DataEntry;
using PriraTor.IO;
using PriraTor.Scanning.Interfaces;

namespace PriraTor.Desktop.Kfis.UI.WinForms
{
    partial class KfiField_Form : FenveTia
    {
        /// <summary>
        /// The "(none)" entry for the grid profile combo; SaveGridSettings compares the selected
        /// item against this instance and saves empty name and UID when it is selected.
        /// </summary>
        private readonly GridProfileReference NONE_GRID_PROFILE = new GridProfileReference("(none)", string.Empty, false);
        /// <summary>
        /// Local copies of the grid profiles and discovery profile sets from the authority server;
        /// both start empty.
        /// </summary>
        private List<GridProfile> _authorityServerGridProfiles = new List<GridProfile>();
        private List<DiscoveryProfileSet> _authorityServerDiscoveryProfileSets = new List<DiscoveryProfileSet>();
        /// <summary>
        /// Fixed display strings for the combo boxes on the field settings tabs.
        /// </summary>
        private readonly string[] NONE_ARRAY = new[] { "(none)" };
        private readonly string[] VARIABLE_TYPES = new[] { "Global", "Batch" };
        private readonly string[] FIELD_CONDITIONS = new[] { "Field Value Equals", "Field Value Not Equals" };
        private readonly string[] FIELD_PROCESS_ACTIONS = new[] { "Skip When", "Process When" };
        private readonly string[] NEGATE_OPTIONS = new[] { "None", "Always", "Auto" };
        /// <summary>
        /// Pairs each AutoSubmitDocumentWhen value with the text shown to the user, so a combo
        /// selection can be mapped back to the enum and the enum forward to the selection.
        /// </summary>
        private ValueMapper<AutoSubmitDocumentWhen, string> _autoSubmitWhenMapper = new ValueMapper<AutoSubmitDocumentWhen, string>
        {
            [AutoSubmitDocumentWhen.Never] = "Never",
            [AutoSubmitDocumentWhen.Always] = "Always",
            [AutoSubmitDocumentWhen.WithoutFirstDoc] = "Always, except for the first document",
        };

        /// <summary>
        /// Pairs each DiscoveryMatchReturnMode with its display text, in the same way as the
        /// auto-submit mapper.
        /// </summary>
        private ValueMapper<DiscoveryMatchReturnMode, string> _discoveryMatchReturnModeMapper = new ValueMapper<DiscoveryMatchReturnMode, string>
        {
            [DiscoveryMatchReturnMode.ReturnAllMatches] = "All matches",
            [DiscoveryMatchReturnMode.ReturnDistinctMatches] = "Distinct matches",
            [DiscoveryMatchReturnMode.ReturnFirstMatchOnly] = "First match only",
        };

        /// <summary>
        /// Display names for the discovery paper sizes; SetupForm wraps this dictionary in
        /// _discoveryPaperSizeMapper each time the dialog is set up. PaperSizes.None is shown as
        /// "(none)".
        /// </summary>
        private readonly Dictionary<PaperSizes, string> DISCOVERY_PAPER_SIZE_OPTIONS = new Dictionary<PaperSizes, string>
        {
            {PaperSizes.None, "(none)"},
            {PaperSizes.Legal, "Legal"},
            {PaperSizes.Letter, "Letter"},
            {PaperSizes.Ledger, "Ledger"},
            {PaperSizes.Executive, "Executive"},
            {PaperSizes.Statement, "Statement"},
            {PaperSizes.A0, "A0"},
            {PaperSizes.A1, "A1"},
            {PaperSizes.A2, "A2"},
            {PaperSizes.A3, "A3"},
            {PaperSizes.A4, "A4"},
            {PaperSizes.A5, "A5"},
            {PaperSizes.A6, "A6"},
            {PaperSizes.A7, "A7"},
            {PaperSizes.B0, "B0"},
            {PaperSizes.B1, "B1"},
            {PaperSizes.B2, "B2"},
            {PaperSizes.B3, "B3"},
            {PaperSizes.B4, "B4"},
            {PaperSizes.B5, "B5"},
            {PaperSizes.ANSIC, "ANSI C"},
            {PaperSizes.ANSID, "ANSI D"},
            {PaperSizes.ANSIE, "ANSI E"},
            {PaperSizes.ArchA, "ARCH A"},
            {PaperSizes.ArchB, "ARCH B"},
            {PaperSizes.ArchC, "ARCH C"},
            {PaperSizes.ArchD, "ARCH D"},
            {PaperSizes.ArchE, "ARCH E"},
            {PaperSizes.ArchE1, "ARCH E1"},
        };

        /// <summary>
        /// Numbered names of the fields available for the previous-zone and relative-position
        /// combos; LoadIndex rebuilds it for the field being edited.
        /// </summary>
        private string[] _previousNumberedFieldNames = Array.Empty<string>();
        /// <summary>
        /// Display list items in entry order; SaveFormatSettings uses it instead of the combo items
        /// when the list is not sorted.
        /// </summary>
        private List<string> _displayListArray = new List<string>();

        private string _zoneFileName = string.Empty;
        private string _debugImageFilePath = string.Empty;
        private string _zoneLocations = string.Empty;
        private string _templateImagePath = string.Empty;
        private string _primaryIntegration = string.Empty;

        /// <summary>
        /// Maps each image enhancement to the FlowLayoutPanel that holds its options; the
        /// constructor fills it once InitializeComponent has created the panels.
        /// </summary>
        private readonly Dictionary<FieldEnhancements, FlowLayoutPanel> _enhancementControls = new Dictionary<FieldEnhancements, FlowLayoutPanel>();

        /// <summary>
        /// The field being edited: when _currentFieldIndex is -1 (or any negative value) both get
        /// and set go to _kfi.FieldDefaults, otherwise to _kfi.Fields at that index. For example,
        /// index 2 reads and replaces _kfi.Fields[2].
        /// </summary>
        private KfiFieldConfiguration CurrentField
        {
            get
            {
                if (_currentFieldIndex > -1)
                {
                    return _kfi.Fields[_currentFieldIndex];
                }

                return _kfi.FieldDefaults;
            }
            set
            {
                if (_currentFieldIndex > -1)
                {
                    _kfi.Fields[_currentFieldIndex] = value;
                    return;
                }

                _kfi.FieldDefaults = value;
            }
        }

        /// <summary>
        /// Displays the settings for the KFI field.
        /// </summary>
        /// <param name="owner">The owner.</param>
        /// <param name="lock_zone">if set to <c>true</c> [lock zone].</param>
        /// <param name="kfi">The kfi.</param>
        /// <param name="current_field_index">-1 for defaults</param>
        /// <param name="debug_image_file_path">The debug image file path.</param>
        /// <param name="kfi_settings_changed">if set to <c>true</c> [kfi settings changed].</param>
        /// <returns>
        /// System.Windows.Forms.DialogResult.
        /// </returns>
        internal DialogResult ShowKfiFieldSettings(IWin32Window owner, bool lock_zone, KfiConfiguration kfi, int current_field_index, ref string debug_image_file_path, ref bool kfi_settings_changed, PlaceholderReplacer placeholder_replacer, IItemProgressFactory item_progress_factory,
            ActiveViewerDocument? active_viewer_document = null)
        {
            // Stores the arguments in form state, because SetupForm and the save methods read them
            // from fields rather than parameters.
            _lockZone = lock_zone;
            _currentFieldIndex = current_field_index;
            _kfi = kfi;
            _kfiSettingsChanged = kfi_settings_changed;
            _debugImageFilePath = debug_image_file_path;
            _primaryIntegration = kfi.EdrmsIntegrationType;
            // Wraps the progress factory for this form's window handle, or passes it through
            // unchanged, so progress reporting is tied to this dialog.
            _itemProgressFactory = WinFormsItemProgressFactory.WrapWinFormsOrPassThrough(item_progress_factory, this.Handle, _logger);
            _connectionProfilesHelper = new ConnectionProfilesUIHelper(_appContext);
            _discoveryProfileSetManager = _appContext.DiscoveryServices.CreateProfileSetManager();
            _placeholderReplacer = placeholder_replacer;
            _activeViewerDocument = active_viewer_document;
            // Hooks Control_Enter on every editable leaf control before the dialog is shown, so
            // the last edited control is tracked from the first focus change.
            SetupEventHandlers(this);
            // SetupForm is handed to ShowOIDialog as the setup step; the ref values are copied
            // back only after the dialog returns.
            var result = ShowOIDialog(owner, SetupForm);
            kfi_settings_changed = _kfiSettingsChanged;
            debug_image_file_path = _debugImageFilePath;

            return result;
        }
        /// <summary>
        /// Runs InitializeComponent first, because the enhancement panel map and the data bindings
        /// both refer to controls that it creates.
        /// </summary>
        public KfiField_Form(PriraTor.Core.Common.AppContext app_context, IEventNotifier event_notifier, IMemoryServices memory_services, ILogger _logger) : base(app_context, _logger)
        {
            _eventNotifier = event_notifier;
            _memoryServices = memory_services;

            InitializeComponent();

            // One entry per FieldEnhancements value that has its own options panel; Dictionary.Add
            // throws if the same enhancement is added twice.
            _enhancementControls.Add(FieldEnhancements.ConvertColour, ConvertColourOptions_FlowLayoutPanel);
            _enhancementControls.Add(FieldEnhancements.Rotate, RotateOptions_FlowLayoutPanel);
            _enhancementControls.Add(FieldEnhancements.RemoveCombs, CombRemovalOptions_FlowLayoutPanel);
            _enhancementControls.Add(FieldEnhancements.RemoveLines, LineRemovalOptions_FlowLayoutPanel);
            _enhancementControls.Add(FieldEnhancements.Resize, ResizeOptions_FlowLayoutPanel);
            _enhancementControls.Add(FieldEnhancements.Negate, NegateOptions_FlowLayoutPanel);
            _enhancementControls.Add(FieldEnhancements.RemoveDots, DotMatrixOptions_FlowLayoutPanel);
            _enhancementControls.Add(FieldEnhancements.SmoothCharacters, SmoothOptions_FlowLayoutPanel);
            _enhancementControls.Add(FieldEnhancements.Thicken, ThickenOptions_FlowLayoutPanel);
            _enhancementControls.Add(FieldEnhancements.Thin, ThinOptions_FlowLayoutPanel);
            _enhancementControls.Add(FieldEnhancements.Despeckle, DespeckleOptions_FlowLayoutPanel);
            _enhancementControls.Add(FieldEnhancements.Deskew, DeskewOptions_FlowLayoutPanel);
            _enhancementControls.Add(FieldEnhancements.Shear, ShearOptions_FlowLayoutPanel);
            _enhancementControls.Add(FieldEnhancements.ThickenThin, DynamicThickenThinOptions_FlowLayoutPanel);
            _enhancementControls.Add(FieldEnhancements.AdjustBrightness, AdjustBrightness_FlowLayoutPanel);
            _enhancementControls.Add(FieldEnhancements.AdjustColourLevels, AdjustColourLevels_FlowLayoutPanel);

            SetupDataBindings();
        }

        /// <summary>
        /// Binds the discovery sync controls to a new DiscoverySyncSettingsViewModel through a
        /// BindingSource.
        /// </summary>
        private void SetupDataBindings()
        {
            _discoverySyncSettingsBindingSource = new BindingSource(new DiscoverySyncSettingsViewModel(), string.Empty);
            // A second BindingSource chained to the first through the "ProfileSets" member, so the
            // combo's list follows the view model's profile set collection.
            _discoveryProfileSetsBindingSource = new BindingSource(_discoverySyncSettingsBindingSource, "ProfileSets");

            // OnPropertyChanged pushes the checkbox state into the view model as soon as it
            // changes, rather than when the control is validated; the Enabled bindings below then
            // follow it at once.
            SyncDiscoveryProfilesToAuthorityServer_CheckBox.DataBindings.Add("Checked", _discoverySyncSettingsBindingSource, nameof(DiscoverySyncSettingsViewModel.SyncToAuthorityServer), false, DataSourceUpdateMode.OnPropertyChanged);
            
            // The label, the combo and the drop-down button are enabled only while
            // SyncToAuthorityServer is true.
            DiscoveryProfileSet_Label.DataBindings.Add("Enabled", _discoverySyncSettingsBindingSource, nameof(DiscoverySyncSettingsViewModel.SyncToAuthorityServer));

            // DisplayMember and DataSource are set before the SelectedItem binding, so the list is
            // in place when the view model's selected set is applied to the combo.
            DiscoveryProfileSets_ComboBox.DisplayMember = nameof(DiscoveryProfileSetComboBoxItem.DisplayName);
            DiscoveryProfileSets_ComboBox.DataBindings.Add("Enabled", _discoverySyncSettingsBindingSource, nameof(DiscoverySyncSettingsViewModel.SyncToAuthorityServer));
            DiscoveryProfileSets_ComboBox.DataSource = _discoveryProfileSetsBindingSource;
            DiscoveryProfileSets_ComboBox.DataBindings.Add("SelectedItem", _discoverySyncSettingsBindingSource, nameof(DiscoverySyncSettingsViewModel.SelectedProfileSet), false, DataSourceUpdateMode.OnPropertyChanged);

            DiscoveryProfileSets_DropDownButton.DataBindings.Add("Enabled", _discoverySyncSettingsBindingSource, nameof(DiscoverySyncSettingsViewModel.SyncToAuthorityServer));
        }

        /// <summary>
        /// Walks the control tree recursively. Containers that have children are only descended
        /// into and do not get the handler themselves; a leaf control gets Control_Enter when
        /// IsUserEditableControl reports it as editable.
        /// </summary>
        private void SetupEventHandlers(Control container_control)
        {
            foreach (Control c in container_control.Controls)
            {
                if (c.Controls.Count > 0)
                {
                    SetupEventHandlers(c);
                    continue;
                }

                if (c.IsUserEditableControl())
                {
                    c.Enter += this.Control_Enter;
                }
            }
        }

        /// <summary>
        /// Remembers the last editable control the user entered. The Previous and Next buttons are
        /// excluded, so moving between fields does not overwrite the remembered control.
        /// </summary>
        private void Control_Enter(object sender, EventArgs e)
        {
            if (ActiveControl != Next_Button && ActiveControl != Previous_Button)
            {
                _currentControl = ActiveControl;
            }
        }

        /// <summary>
        /// Prepares the dialog before it is shown. Any exception is logged and the method returns
        /// false instead of rethrowing.
        /// </summary>
        private bool SetupForm()
        {
            try
            {
                // Rebuilt on each setup from the static paper size table, so combo text can be
                // mapped to PaperSizes and back.
                _discoveryPaperSizeMapper = new ValueMapper<PaperSizes, string>(DISCOVERY_PAPER_SIZE_OPTIONS);

                UnlockRuntimes();

                LoadWorkspaces();

                // Runs before the radio buttons are loaded, so the locked-zone restrictions are in
                // place before LoadIndex sets the field values.
                LockField();

                _rubberBandActive = false;
                _usingRuler = false;
                RulerButton_CheckBox.Checked = false;

                Dimensions_Label.Text = string.Empty;
                // Shows the current culture's short date pattern, for example "M/d/yyyy" under
                // en-US, as a guide for entering date masks.
                DataPCDateFormat_Label.Text = "PC Short Date Format = " + System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;

                // The first set keeps the system placeholders whose Scope includes SystemItem. The
                // second keeps those that have any flag other than SystemItem and Output, tested
                // with HasAnyFlag against the complement of the two flags.
                _systemPlaceholders = new PriraTor.Core.Placeholders.PlaceholderDefinitions(PriraTor.Core.Placeholders.PlaceholderDefinitions.System.Items.Where(p => p.Scope.HasFlag(PlaceholderScopes.SystemItem)));
                _systemNonOutputPlaceholders = new PriraTor.Core.Placeholders.PlaceholderDefinitions(PriraTor.Core.Placeholders.PlaceholderDefinitions.System.Items.Where(p => p.Scope.HasAnyFlag(~(PlaceholderScopes.SystemItem | PlaceholderScopes.Output))));

                // Grid fields need a licence; LoadIndex also checks LicensedForGrids before
                // selecting the grid data type.
                DataGrid_RadioButton.Enabled = _appContext.License.LicensedForGrids;

                FillComboBoxesAndListViews();

                CheckKFILicense();

                CheckBCRLicense();

                // A null integration id is replaced with an empty string before lookup.
                var primary_integration_name = _appContext.Integrations.IdToName(_primaryIntegration ?? string.Empty);
                PrimaryEDRMSName_Label.Text = primary_integration_name;

                RulerButton_CheckBox.Enabled = false;

                // Loads the current field into the controls once the combo boxes have been filled,
                // so the saved selections can find their items.
                LoadIndex();

                SetupTestTab();

                // Each drop-down button gets its four menu items, and the Refresh item is made its
                // primary action. Its index is taken with IndexOf after all items are added.
                GridProfiles_DropDownButton.AddItem(CreateNewGridProfile_ToolStripMenuItem);
                GridProfiles_DropDownButton.AddItem(DeleteGridProfile_ToolStripMenuItem);
                GridProfiles_DropDownButton.AddItem(RefreshGridProfiles_ToolStripMenuItem);
                GridProfiles_DropDownButton.AddItem(RenameGridProfile_ToolStripMenuItem);
                GridProfiles_DropDownButton.PrimaryItem = GridProfiles_DropDownButton.IndexOf(RefreshGridProfiles_ToolStripMenuItem);

                CreateNewGridProfile_ToolStripMenuItem.Click += CreateNewGridProfile_ToolStripMenuItem_Clicked;
                DeleteGridProfile_ToolStripMenuItem.Click += DeleteGridProfile_ToolStripMenuItem_Clicked;
                RefreshGridProfiles_ToolStripMenuItem.Click += RefreshGridProfiles_ToolStripMenuItem_Clicked;
                RenameGridProfile_ToolStripMenuItem.Click += RenameGridProfile_ToolStripMenuItem_Clicked;

                DiscoveryProfileSets_DropDownButton.AddItem(CreateNewDiscoveryProfileSet_ToolStripMenuItem);
                DiscoveryProfileSets_DropDownButton.AddItem(DeleteDiscoveryProfileSet_ToolStripMenuItem);
                DiscoveryProfileSets_DropDownButton.AddItem(RefreshDiscoveryProfileSetList_ToolStripMenuItem);
                DiscoveryProfileSets_DropDownButton.AddItem(RenameDiscoveryProfileSet_ToolStripMenuItem);
                DiscoveryProfileSets_DropDownButton.PrimaryItem = DiscoveryProfileSets_DropDownButton.IndexOf(RefreshDiscoveryProfileSetList_ToolStripMenuItem);

                CreateNewDiscoveryProfileSet_ToolStripMenuItem.Click += CreateNewDiscoveryProfileSet_ToolStripMenuItemOnClick;
                DeleteDiscoveryProfileSet_ToolStripMenuItem.Click += DeleteDiscoveryProfileSet_ToolStripMenuItemOnClick;
                RefreshDiscoveryProfileSetList_ToolStripMenuItem.Click += RefreshDiscoveryProfileSetList_ToolStripMenuItemOnClick;
                RenameDiscoveryProfileSet_ToolStripMenuItem.Click += RenameDiscoveryProfileSet_ToolStripMenuItemOnClick;

                return true;
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                return false;
            }
        }

        /// <summary>
        /// When the zone is locked, the zone can't be redefined or reloaded, the location is forced
        /// to fixed coordinates, and the zoom and blue-rectangle options are cleared and disabled.
        /// </summary>
        private void LockField()
        {
            DefineZone_Button.Enabled = !_lockZone;
            LoadDebug_Button.Enabled = !_lockZone;

            if (_lockZone)
            {
                FixedCoordinates_RadioButton.Checked = true;
                DynamicLocation_RadioButton.Enabled = false;
                ZoomInOnZone_CheckBox.Checked = false;
                ZoomInOnZone_CheckBox.Enabled = false;
                DontDisplayBlueRectangle_CheckBox.Checked = false;
                DontDisplayBlueRectangle_CheckBox.Enabled = false;
            }
        }

        /// <summary>
        /// All four image views share the single ImagXpress control as their workspace.
        /// </summary>
        private void LoadWorkspaces()
        {
            Temp_ImageXView.Workspace = ImagXpress_Control;
            Template_ImageXView.Workspace = ImagXpress_Control;
            ZoneBeforeEnhancement_ImageXView.Workspace = ImagXpress_Control;
            ZoneAfterEnhancement_ImageXView.Workspace = ImagXpress_Control;
        }

        /// <summary>
        /// Copies CurrentField into every control. _isLoading is true while this runs. Exceptions
        /// are logged and not rethrown.
        /// </summary>
        private void LoadIndex()
        {
            try
            {
                _isLoading = true;
                // The last selected rule tab is read before the controls change, and it is
                // restored by SelectTab near the end.
                var tab_index = (SelectedTabBackwardsCompatibility_Enum)_kfi.LastKfiRuleTab;

                ImagePath_Label.Text = string.Empty;

                if (_currentFieldIndex > -1)
                {
                    // The title uses a 1-based field number, so index 0 appears as "Field 1".
                    this.Text = $"{ApplicationInstance.ApplicationInfo.ApplicationName} - Properties for Field {_currentFieldIndex + 1} ({CurrentField.Name})";
                }
                else
                {
                    this.Text = ApplicationInstance.ApplicationInfo.ApplicationName + " - Field Property Defaults";
                }

                BrowseDiscoveryOCRWorkList_Button.Visible = CurrentField.RecognitionType == RecognitionTypes.DiscoveryOCR && CurrentField.BrowseOcrWordList;

                // Field defaults use 0 here in place of -1, so Math.Max keeps the argument
                // non-negative.
                _previousNumberedFieldNames = _kfi.GetNumberedFieldNames(Math.Max(0, _currentFieldIndex)).ToArray();

                FillPreviousZoneComboBoxes();
                FillPositionRelativeToZoneComboBox();
                FillIncrementFromFieldComboBox();

                if (_currentFieldIndex > -1)
                {
                    // Appends to the label's existing text a suffix that names the field or the
                    // defaults.
                    RecognitionResult_Label.Text = RecognitionResult_Label.Text + " For Field " + (_currentFieldIndex + 1) + " (" + CurrentField.Name + ")";
                }
                else
                {
                    RecognitionResult_Label.Text = RecognitionResult_Label.Text + " For Field Defaults";
                }

                FieldName_TextBox.Text = CurrentField.Name;
                FieldMandatory_CheckBox.Checked = CurrentField.IsMandatory;
                FieldDisableDataEntry_CheckBox.Checked = CurrentField.DisableDataEntry;

                DataDisplayDate_TextBox.Text = string.Empty;
                DataOutputDateMask_TextBox.Text = string.Empty;

                // The data type radio buttons are checked in the order date, numeric, grid,
                // alphanumeric. A grid field without a grid licence falls through to alphanumeric.
                // Increment-by stays enabled only for numeric and grid fields.
                if (CurrentField.IsDate)
                {
                    IncrementBy_Label.Enabled = false;
                    IncrementBy_TextBox.Enabled = false;
                    DataDate_RadioButton.Checked = true;
                }
                else if (CurrentField.IsNumeric)
                {
                    DataNumeric_RadioButton.Checked = true;
                }
                else if (CurrentField.IsGrid && _appContext.License.LicensedForGrids)
                {
                    DataGrid_RadioButton.Checked = true;
                }
                else
                {
                    IncrementBy_Label.Enabled = false;
                    IncrementBy_TextBox.Enabled = false;
                    DataAlphaNumeric_RadioButton.Checked = true;
                }

                SelectFieldDataType(CurrentFieldDataType());

                LoadSettings();

                SetupTestTab();

                EnableDisableTestButton();
                EnablePreviousNextButtons();
                SelectTab(tab_index);
                HighlightEnhancementControl();
                // Cleared after highlighting, so no enhancement control is current when editing
                // starts.
                _currentEnhancementControl = null;

                RulerButton_CheckBox.Checked = false;
                _usingRuler = false;
                // Drops any earlier test context, so a test on this field does not reuse results
                // from a previous load.
                _lastTestKfiContext = null;

                _isLoading = false;
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        /// <summary>
        /// Previous needs a field before this one, and Next needs a field after it; both are
        /// disabled for the defaults (-1) and while the zone is locked. With 5 fields, index 0
        /// enables only Next, index 4 only Previous, and index 2 both.
        /// </summary>
        private void EnablePreviousNextButtons()
        {
            Previous_Button.Enabled = _currentFieldIndex > 0 && !_lockZone;
            Next_Button.Enabled = _currentFieldIndex > -1 && _currentFieldIndex < _kfi.Fields.Count - 1 && !_lockZone;
        }

        /// <summary>
        /// Validates the form and then saves each section into CurrentField. Returns false if
        /// validation fails, the user declines the fixed-OCR warning, a section save fails or an
        /// exception is thrown. The wait cursor is always reset in finally.
        /// </summary>
        private bool SaveSettings()
        {
            var valid = true;

            try
            {
                this.Cursor = Cursors.WaitCursor;

                if (!FieldNameIsValid())
                {
                    LoggingNotification.LogWarningAndShowUser("'Field Name' must not be blank.", string.Empty);
                    valid = false;
                }

                if (valid && !DiscoveryEnabledCorrectly())
                {
                    LoggingNotification.LogWarningAndShowUser("Discovery is enabled on this field, but no zone area has been defined. Please define the zone area, or disable discovery on this field.", string.Empty);
                    valid = false;
                }

                // A blank zero-fill box is set to "0" before the validators run and before
                // SaveFormatSettings parses it.
                DataFillZeros_TextBox.SetTextBoxIfBlank("0");

                // The && operators stop at the first failing validator, so later checks are
                // skipped once one fails.
                valid = valid && ValidateBrowsing()
                                  && ValidateRangeValues()
                                  && ValidateFileNameFields()
                                  && ValidateOCRFilter();

                // Only a warning: a fixed-coordinate OCR field with no zone can still be saved if
                // the user answers Yes.
                if (valid && IsConfiguredAsOcrField() && FixedCoordinates_RadioButton.Checked && !ZoneAreaDefined())
                {
                    if (MessageBox.Show("Warning: This field is defined as a fixed OCR field but has no coordinates defined and therefore will not function correctly.\n\nEither set this field to a dynamic zone or define the field's coordinates.\n\nContinue Saving?", "Continue Saving?", MessageBoxButtons.YesNo,
                            MessageBoxIcon.Warning) == DialogResult.No)
                    {
                        valid = false;
                    }
                }

                if (valid)
                {
                    _logger.LogInformation($"Saving field '{CurrentField.Index + 1}. {FieldName_TextBox.Text}'");

                    // The sections are saved in this order and the chain stops at the first that
                    // returns false. Sections saved before that point have already been written to
                    // CurrentField.
                    valid = valid && SaveFormatSettings()
                                  && SaveValueSettings()
                                  && SaveZoneSettings()
                                  && SaveRecognitionSettings()
                                  && SaveEnhancementSettings()
                                  && SaveProcessingSettings()
                                  && SaveAutomationSettings()
                                  && SaveOutputSettings()
                                  && SaveIntegrationBrowseSettings()
                                  && SaveIntegrationConnectionSettings()
                                  && SaveGridSettings()
                                  && SaveExceptionSettings();

                    // Partner fields are handled only for a real field, never for the defaults.
                    if(_currentFieldIndex != -1)
                    {
                        PartnerField.CreateIfNeeded(_kfi, CurrentField, _appContext, _placeholderReplacer, new WrappedWindowReference(this), _itemProgressFactory, _logger);
                    }

                    // Set once the save chain has run, whatever its result.
                    _kfiSettingsChanged = true;

                }


                return valid;
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);

                return false;
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }

        private bool IsConfiguredAsOcrField()
        {
            // OCR means the field is not a grid and the recognition combo shows the OCR_TAB_NAME
            // entry; a null selection compares as not OCR.
            return !DataGrid_RadioButton.Checked && RecognitionType_ComboBox.SelectedItem?.ToString() == OCR_TAB_NAME;
        }

        private bool SaveGridSettings()
        {
            try
            {
                // An item that is not a GridProfileReference becomes null through "as", and the
                // "(none)" entry is also turned into null. Both cases save an empty profile name
                // and UID.
                var profile_name = GridProfiles_ComboBox.SelectedItem as GridProfileReference;
                profile_name = profile_name != NONE_GRID_PROFILE ? profile_name : null;

                _savedGridProfile = profile_name;

                CurrentField.UseAuthorityServerGridProfile = UseAuthorityServerGridProfile_CheckBox.Checked;
                CurrentField.GridProfileName = profile_name?.Name ?? string.Empty;
                CurrentField.GridProfileUid = profile_name?.Uid ?? string.Empty;

                return true;
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);

                return false;
            }
        }

        /// <summary>
        /// Copies the format and display tab into CurrentField. Any exception, such as int.Parse on
        /// non-numeric text, is logged and makes the method return false, which stops the save
        /// chain in SaveSettings.
        /// </summary>
        private bool SaveFormatSettings()
        {
            try
            {
                CurrentField.Name = FieldName_TextBox.Text;
                CurrentField.IsMandatory = FieldMandatory_CheckBox.Checked;
                CurrentField.DisableDataEntry = FieldDisableDataEntry_CheckBox.Checked;
                CurrentField.DateMask = DataDisplayDate_TextBox.Text;
                CurrentField.OutputDateMask = DataOutputDateMask_TextBox.Text;
                CurrentField.RangeFrom = DataRangeFrom_TextBox.Text;
                CurrentField.RangeTo = DataRangeTo_TextBox.Text;

                // Blank length boxes are filled with "0" for the minimum and "100" for the maximum
                // before parsing, and the filled value also stays visible in the box.
                DataMinimumLength_TextBox.SetTextBoxIfBlank("0");
                CurrentField.MinLength = int.Parse(DataMinimumLength_TextBox.Text);

                DataMaximumLength_TextBox.SetTextBoxIfBlank("100");
                CurrentField.MaxLength = int.Parse(DataMaximumLength_TextBox.Text);

                DataFillZeros_TextBox.SetTextBoxIfBlank("0");
                CurrentField.FillZeros = int.Parse(DataFillZeros_TextBox.Text);

                CurrentField.Format = DataFormat_ComboBox.Text;
                CurrentField.EnableOdbcLookup = DisplayPopulateUsingODBC_CheckBox.Checked;
                CurrentField.SortList = DisplaySortList_CheckBox.Checked;
                CurrentField.AcceptNonListEntry = DisplayAcceptNonListItems_CheckBox.Checked;
                CurrentField.UpdateList = DisplayAppendNonListItems_CheckBox.Checked;
                CurrentField.AutoDropDown = DisplayAutoOpenList_CheckBox.Checked;

                // The case radio buttons are checked in order; if none of the first four is
                // checked, PropperCase is saved.
                if (DataUpper_RadioButton.Checked)
                {
                    CurrentField.IndexCase = CaseChanges.Upper;
                }
                else if (DataLower_RadioButton.Checked)
                {
                    CurrentField.IndexCase = CaseChanges.Lower;
                }
                else if (DataTitle_RadioButton.Checked)
                {
                    CurrentField.IndexCase = CaseChanges.TitleCase;
                }
                else if (DataSentence_RadioButton.Checked)
                {
                    CurrentField.IndexCase = CaseChanges.SentenceCase;
                }
                else
                {
                    CurrentField.IndexCase = CaseChanges.PropperCase;
                }

                List<string> default_values;

                // A sorted list is read from the combo's items; an unsorted list is read from
                // _displayListArray. Null entries are dropped in both cases.
                if (DisplaySortList_CheckBox.Checked)
                {
                    default_values = DisplayList_ComboBox.ItemStringValues().ExceptNulls().ToList();
                }
                else
                {
                    default_values = _displayListArray.ExceptNulls().ToList();
                }

                // Values are quoted when there is more than one, or when the single value contains
                // ';', so the ';' separator used below can be told apart from a ';' inside a
                // value. For example, ["ab"] is not quoted, ["a;b"] is quoted and ["x","y"] is
                // quoted.
                if (default_values.Count > 1 || (default_values.Count == 1 && (default_values.First() ?? string.Empty).Contains(';')))
                {
                    default_values = default_values.SurroundWithQuotes("\"").ToList();
                }
                // Values are joined with ';', and CR and LF characters are then removed, so a
                // value such as "x\r\ny" is stored as "xy".
                var default_value_str = string.Join(";", default_values).Replace("\n", string.Empty).Replace("\r", string.Empty);
                CurrentField.DefaultValue = default_value_str;
                // Placeholders in the list default are converted to short format before storing.
                CurrentField.ListDefaultValue = ConvertPlaceholdersToShortFormat(DisplayDefault_TextBox.Text);
                CurrentField.UseLegacyInputFilters = UseLegacyInputFilters_CheckBox.Checked;

                return true;
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);

                return false;
            }
        }
    }
}

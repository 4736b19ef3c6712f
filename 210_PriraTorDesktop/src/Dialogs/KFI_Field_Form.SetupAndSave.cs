/*
 * Loads one field of a KFI configuration into the field settings dialog and writes the dialog's
 * values back into that field, or into the configuration's field defaults when the index is -1.
 * ShowKfiFieldSettings stores the configuration, index and ref values in instance fields, hooks
 * focus tracking on editable controls, and passes SetupForm to ShowOIDialog; once that returns,
 * the changed flag and debug image path are copied back to the caller. SetupForm prepares image
 * workspaces, lookup lists, license state and menu items, then LoadIndex fills the controls from
 * CurrentField. SaveSettings validates the input, then runs a chain of Save methods that each copy
 * one group of controls into CurrentField, stopping at the first that returns false.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PriraTor.Collections;
using PriraTor.Collections.Extensions;
using PriraTor.Configuration;
using PriraTor.Configuration.Models;
using PriraTor.Core.Abstractions;
using PriraTor.Core.Abstractions.Progress;
using PriraTor.Core.Common;
using static PriraTor.Core.Common.ApplicationInstance;
using PriraTor.Core.Data.DatabaseGateways;
using PriraTor.Core.Drawing;
using PriraTor.Core.Env;
using PriraTor.Core.Helpers.Kfis.Processors;
using PriraTor.Core.Images;
using PriraTor.Core.Kfis;
using PriraTor.Core.Kfis.Discovery;
using PriraTor.Core.Kfis.Discovery.UI.Models;
using PriraTor.Core.Kfis.PdfProcessors;
using PriraTor.Core.Kfis.Recognition;
using PriraTor.Core.Logging;
using PriraTor.Core.Ocr;
using PriraTor.Core.Text.Placeholders;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Common.Progress;
using PriraTor.Desktop.Kfis.UI.WinForms.ViewModels;
using PriraTor.Desktop.KfiSettings.BarcodeCoordinates;
using PriraTor.Desktop.KfiSettings.FlyoutSettings;
using PriraTor.Desktop.KfiSettings.Models;
using PriraTor.Desktop.KfiSettings.TestTab;
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.UI;
using PriraTor.Desktop.UI.BatchUpload;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Drawing;
using PriraTor.Integrations;
using PriraTor.Integrations.TokenServices;
using PriraTor.IO;
using PriraTor.Kfis;
using PriraTor.Ocr;
using PriraTor.Placeholders;
using PriraTor.Windows.WinForms.Extensions;
using Microsoft.Extensions.Logging;
using Constants = PriraTor.Configuration.Constants;
using GridTypes = PriraTor.Configuration.GridTypes;
using MathUtil = PriraTor.Core.Env.MathUtil;
using Path = System.IO.Path;

namespace PriraTor.Desktop.Dialogs
{
    internal partial class KFI_Field_Form
        : FenveTia
    {
        /// <summary>
        /// Every load and save in this file goes through this property: a non-negative
        /// _currentFieldIndex selects _kfi.Fields at that position (index 2 reads and replaces
        /// _kfi.Fields[2]), while -1 or any other negative value redirects both get and set to
        /// _kfi.FieldDefaults.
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

        private readonly string[] FIELD_PROCESS_ACTIONS = { "Skip When", "Process When" };

        private readonly string[] NEGATE_OPTIONS = { "None", "Always", "Auto" };

        /// <summary>
        /// Label shown for each discovery paper size, with PaperSizes.None shown as "(none)";
        /// SetupForm wraps this table in a new ValueMapper each time the form is set up.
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
            {PaperSizes.AnsiC, "ANSI C"},
            {PaperSizes.AnsiD, "ANSI D"},
            {PaperSizes.AnsiE, "ANSI E"},
            {PaperSizes.ArchA, "ARCH A"},
            {PaperSizes.ArchB, "ARCH B"},
            {PaperSizes.ArchC, "ARCH C"},
            {PaperSizes.ArchD, "ARCH D"},
            {PaperSizes.ArchE, "ARCH E"},
            {PaperSizes.ArchE1, "ARCH E1"}
        };

        /// <summary>
        /// Placeholder entry for "no grid profile"; SaveGridSettings compares the selected combo
        /// item with this instance and stores a null profile when they match, so the "(none)" text
        /// never reaches the field.
        /// </summary>
        private readonly GridProfileReference NONE_GRID_PROFILE = new GridProfileReference("(none)", null, false);

        private readonly string[] NONE_ARRAY = { "(none)" };

        private readonly string[] VARIABLE_TYPES = { "Global", "Batch" };

        private readonly string[] FIELD_CONDITIONS = { "Field Value Equals", "Field Value Not Equals" };

        /// <summary>
        /// Stores the notifier and memory services, then builds the controls before mapping each
        /// FieldEnhancements value to its options panel, and finally wires the discovery sync
        /// bindings.
        /// </summary>
        public KFI_Field_Form(Core.Common.AppContext app_context,
            Core.Common.Notifications.IEventNotifier event_notifier,
            IMemoryServices memory_services,
            ILogger _logger)
            : base(app_context, _logger)
        {
            _eventNotifier = event_notifier;
            _memoryServices = memory_services;
            InitializeComponent();
            // Must follow InitializeComponent, because the panel fields are only assigned there
            // and would otherwise be stored as null.
            _enhancementControls = new Dictionary<FieldEnhancements, FlowLayoutPanel>
            {
                {FieldEnhancements.Colour, ConvertColourOptions_FlowLayoutPanel},
                {FieldEnhancements.Rotate, RotateOptions_FlowLayoutPanel},
                {FieldEnhancements.CombRemoval, CombRemovalOptions_FlowLayoutPanel},
                {FieldEnhancements.LineRemoval, LineRemovalOptions_FlowLayoutPanel},
                {FieldEnhancements.Resize, ResizeOptions_FlowLayoutPanel},
                {FieldEnhancements.Negate, NegateOptions_FlowLayoutPanel},
                {FieldEnhancements.DotMatrix, DotMatrixOptions_FlowLayoutPanel},
                {FieldEnhancements.Smooth, SmoothOptions_FlowLayoutPanel},
                {FieldEnhancements.Thicken, ThickenOptions_FlowLayoutPanel},
                {FieldEnhancements.Thin, ThinOptions_FlowLayoutPanel},
                {FieldEnhancements.Despeckle, DespeckleOptions_FlowLayoutPanel},
                {FieldEnhancements.Deskew, DeskewOptions_FlowLayoutPanel},
                {FieldEnhancements.Shear, ShearOptions_FlowLayoutPanel},
                {FieldEnhancements.ThickenThin, DynamicThickenThinOptions_FlowLayoutPanel}
            };

            SetupDataBindings();
        }

        /// <summary>
        /// One DiscoverySyncSettingsViewModel backs a BindingSource, and a second BindingSource
        /// over its ProfileSets member supplies the combo box list, so the list follows the parent
        /// source's current item.
        /// </summary>
        private void SetupDataBindings()
        {
            _discoverySyncSettingsBindingSource = new BindingSource(new DiscoverySyncSettingsViewModel(), null);
            _discoveryProfileSetsBindingSource = new BindingSource(_discoverySyncSettingsBindingSource, nameof(DiscoverySyncSettingsViewModel.ProfileSets));
            // OnPropertyChanged pushes each tick of the check box straight into
            // SyncToAuthorityServer rather than waiting for validation, so the Enabled bindings
            // below react at once.
            SyncDiscoveryProfilesToAuthorityServer_CheckBox.DataBindings.Add(
                "Checked",
                _discoverySyncSettingsBindingSource,
                nameof(DiscoverySyncSettingsViewModel.SyncToAuthorityServer),
                false,
                DataSourceUpdateMode.OnPropertyChanged);

            // The label, combo box and drop-down button all bind Enabled to SyncToAuthorityServer,
            // so clearing the sync check box disables choosing or managing profile sets.
            DiscoveryProfileSet_Label.DataBindings.Add("Enabled",
                _discoverySyncSettingsBindingSource,
                nameof(DiscoverySyncSettingsViewModel.SyncToAuthorityServer));

            // DisplayMember is set before DataSource, so items are shown by DisplayName from the
            // start.
            DiscoveryProfileSets_ComboBox.DisplayMember = nameof(DiscoveryProfileSetViewModel.DisplayName);
            DiscoveryProfileSets_ComboBox.DataBindings.Add("Enabled",
                _discoverySyncSettingsBindingSource,
                nameof(DiscoverySyncSettingsViewModel.SyncToAuthorityServer));
            DiscoveryProfileSets_ComboBox.DataSource = _discoveryProfileSetsBindingSource;
            // The chosen item is written back to SelectedProfileSet on each change, keeping the
            // view model's selection in step with the combo box.
            DiscoveryProfileSets_ComboBox.DataBindings.Add(
                "SelectedItem",
                _discoverySyncSettingsBindingSource,
                nameof(DiscoverySyncSettingsViewModel.SelectedProfileSet),
                false,
                DataSourceUpdateMode.OnPropertyChanged);

            DiscoveryProfileSets_DropDownButton.DataBindings.Add("Enabled",
                _discoverySyncSettingsBindingSource,
                nameof(DiscoverySyncSettingsViewModel.SyncToAuthorityServer));
        }

        /// <summary>
        /// The ref parameters are copied into fields on entry and copied back after the dialog
        /// closes, so the caller sees any change made while it was open; current_field_index of -1
        /// edits the field defaults, and the kfi object itself is changed in place through
        /// CurrentField.
        /// </summary>
        internal DialogResult ShowKfiFieldSettings(IWin32Window owner,
            bool lock_zone,
            KfiConfiguration kfi,
            int current_field_index,
            ref string debug_image_file_path,
            ref bool kfi_settings_changed,
            PlaceholderReplacer placeholder_replacer,
            Core.Abstractions.Progress.IItemProgressFactory item_progress_factory,
            ActiveViewerDocument active_viewer_document = null)
        {
            _lockZone = lock_zone;
            _currentFieldIndex = current_field_index;
            _kfi = kfi;
            _kfiSettingsChanged = kfi_settings_changed;
            _debugImageFilePath = debug_image_file_path;
            _primaryIntegration = kfi.EdrmsIntegrationType;
            // Reading the form's Handle here makes WinForms create the window handle if it does
            // not exist yet, before the dialog is shown.
            _itemProgressFactory = WinFormsItemProgressFactory.WrapWinFormsOrPassThrough(item_progress_factory, Handle, _logger);
            _connectionProfilesHelper = new ConnectionProfilesUIHelper(_appContext);
            _discoveryProfileSetManager = _appContext.DiscoveryServices.CreateProfileSetManager();
            _placeholderReplacer = placeholder_replacer;
            _activeViewerDocument = active_viewer_document;

            // Hooks focus tracking before the dialog is shown, so every editable leaf control
            // records itself when entered.
            SetupEventHandlers(this);

            var result = ShowOIDialog(owner, SetupForm);

            // If nothing in the dialog changed the two fields, the caller gets back the values it
            // passed in.
            kfi_settings_changed = _kfiSettingsChanged;
            debug_image_file_path = _debugImageFilePath;
            return result;
        }

        /// <summary>
        /// Walks the control tree depth first; any control that has children is only searched,
        /// never hooked itself, and only leaf controls that FormUtil counts as user editable get
        /// the Enter handler, e.g. a text box inside a panel inside a tab page is reached two
        /// levels down.
        /// </summary>
        private void SetupEventHandlers(Control container_control)
        {
            foreach (Control control in container_control.Controls)
            {
                if (control.Controls.Count > 0)
                {
                    SetupEventHandlers(control);
                }
                else if (FormUtil.IsUserEditableControl(control))
                {
                    control.Enter += Control_Enter;
                }
            }
        }

        /// <summary>
        /// When the user visits a control, store it temporarily
        /// in case they jump out of or back in to the form using the Next/Previous
        /// buttons later
        /// </summary>
        private void Control_Enter(Object sender, EventArgs e)
        {
            // Entering Next or Previous is ignored so that pressing them does not overwrite the
            // control the user last worked in.
            if (ActiveControl != Next_Button &&
                ActiveControl != Previous_Button)
            {
                _currentControl = ActiveControl;
            }
        }

        /// <summary>
        /// Returns true once every setup step has run, or false after logging any exception; the
        /// lookup lists are filled and licenses checked before LoadIndex copies the field's values
        /// into the controls.
        /// </summary>
        private bool SetupForm()
        {
            try
            {
                _discoveryPaperSizeMapper = new ValueMapper<PaperSizes, string>(DISCOVERY_PAPER_SIZE_OPTIONS);
                UnlockRuntimes();
                LoadWorkspaces();
                SetupNotateXpressControl();
                LockField();

                // Resets rubber band and ruler state so nothing carries over from a previous
                // showing of the dialog.
                _rubberBandActive = false;
                _usingRuler = false;

                RulerButton_CheckBox.Checked = false;
                Dimensions_Label.Text = string.Empty;
                DataPCDateFormat_Label.Text = "PC Short Date Format = " + CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;

                // Keeps only system placeholders whose Scope has the Runtime flag set.
                _systemPlaceholders = new PlaceholderDefinitions(PlaceholderDefinitions.System.Items
                    .Where(p => (p.Scope & PlaceholderScopes.Runtime) == PlaceholderScopes.Runtime));

                // Keeps placeholders with any scope flag other than Output; a scope of Output
                // alone is dropped, while Output combined with Runtime is kept.
                _systemNonOutputPlaceholders = new PlaceholderDefinitions(PlaceholderDefinitions.System.Items
                    .Where(p => (p.Scope & ~PlaceholderScopes.Output) != PlaceholderScopes.None));

                // Without a grid license the Grid data type cannot be picked, and LoadIndex also
                // refuses to select it.
                DataGrid_RadioButton.Enabled = _appContext.License.LicensedForGrids;

                FillComboBoxesAndListViews();
                CheckKFILicense();
                CheckBCRLicense();

                // A null integration id is passed as an empty string.
                var integrationInstalled = _appContext.Integrations.IdToName(_primaryIntegration ?? string.Empty);
                PrimaryEDRMSName_Label.Text = integrationInstalled;

                RulerButton_CheckBox.Enabled = false;

                LoadIndex();

                // LoadIndex above already called SetupTestTab, so it runs a second time here.
                SetupTestTab();

                GridProfiles_DropDownButton.AddItem(CreateNewGridProfile_ToolStripMenuItem);
                GridProfiles_DropDownButton.AddItem(DeleteGridProfile_ToolStripMenuItem);
                GridProfiles_DropDownButton.AddItem(RefreshGridProfiles_ToolStripMenuItem);
                GridProfiles_DropDownButton.AddItem(RenameGridProfile_ToolStripMenuItem);
                // Makes Refresh the drop-down button's primary item, out of the four menu items
                // just added.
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
            catch (Exception e)
            {
                _logger.LogError(e, e.ToString());
                return false;
            }
        }

        /// <summary>
        /// With the zone locked, forces fixed coordinates and disables the dynamic location, zoom
        /// and blue rectangle options; when not locked, only the Define Zone and Load Debug buttons
        /// are enabled again, and the other controls keep whatever state they already had.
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
        /// All four image views share the single ImagXpress_Control workspace.
        /// </summary>
        private void LoadWorkspaces()
        {
            Temp_ImageXView.Workspace = ImagXpress_Control;
            Template_ImageXView.Workspace = ImagXpress_Control;
            ZoneBeforeEnhancement_ImageXView.Workspace = ImagXpress_Control;
            ZoneAfterEnhancement_ImageXView.Workspace = ImagXpress_Control;
        }

        /// <summary>
        /// Fills every control from CurrentField; _isLoading is true while this runs and is reset
        /// at the end of a successful load, and any exception is logged rather than passed on.
        /// </summary>
        private void LoadIndex()
        {
            try
            {
                _isLoading = true;
                // The stored tab number is cast to the enum here and applied by SelectTab only
                // after every control has been filled.
                var selected_tab = (SelectedTabBackwardsCompatibility_Enum)_kfi.LastKfiRuleTab;

                ImagePath_Label.Text = string.Empty;

                if (_currentFieldIndex > -1)
                {
                    // Titles show the 1-based field number: index 0 for a field named "Date" gives
                    // "... Properties for Field 1 (Date)".
                    Text = string.Format(
                        "{0} - Properties for Field {1} ({2})", 
                        ApplicationInfo.ApplicationName,
                        _currentFieldIndex + 1,
                        CurrentField.Name);
                }
                else
                {
                    Text = ApplicationInfo.ApplicationName + " - Field Property Defaults";
                }

                // The OCR word list browse button is only shown for Discovery recognition with
                // BrowseOcrWordList set.
                BrowseDiscoveryOCRWorkList_Button.Visible = CurrentField.RecognitionType == RecognitionTypes.DISCOVERY &&
                                                            CurrentField.BrowseOcrWordList;

                // Math.Max clamps the defaults index -1 to 0, so field defaults use the names at
                // index 0.
                _previousNumberedFieldNames = FieldNameFormatter
                    .GetNumberedFieldNames(_kfi, Math.Max(0, _currentFieldIndex)).ToArray();

                FillPreviousZoneComboBoxes();
                FillPositionRelativeToZoneComboBox();
                FillIncrementFromFieldComboBox();

                if (_currentFieldIndex > -1)
                {
                    // Builds on the label's current text rather than setting a fresh one.
                    RecognitionResult_Label.Text = string.Format(
                        "{0} For Field {1} ({2})", 
                        RecognitionResult_Label.Text,
                        _currentFieldIndex + 1,
                        CurrentField.Name);
                }
                else
                {
                    RecognitionResult_Label.Text += " For Field Defaults";
                }

                FieldName_TextBox.Text = CurrentField.Name;
                FieldMandatory_CheckBox.Checked = CurrentField.IsMandatory;
                FieldDisableDataEntry_CheckBox.Checked = CurrentField.DisableDataEntry;

                DataDisplayDate_TextBox.Text = string.Empty;
                DataOutputDateMask_TextBox.Text = string.Empty;

                // The data type is chosen in priority order: date, numeric, grid (only when
                // licensed), otherwise alphanumeric, so an unlicensed grid field shows as
                // alphanumeric; Increment By is disabled only in the date and alphanumeric
                // branches.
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

                // The data type is applied before LoadSettings fills the remaining controls.
                SelectFieldDataType(CurrentFieldDataType());
                LoadSettings();
                SetupTestTab();
                EnableDisableTestButton();
                EnablePreviousNextButtons();
                SelectTab(selected_tab);
                HighlightEnhancementControl();
                // Clears transient state so a new field starts with no highlighted enhancement, no
                // ruler, and no earlier test context.
                _currentEnhancementControl = null;
                RulerButton_CheckBox.Checked = false;
                _usingRuler = false;
                _lastTestKfiContext = null;
                _isLoading = false;
            }
            catch (Exception e)
            {
                _logger.LogError(e, e.ToString());
            }
        }

        /// <summary>
        /// Previous needs index 1 or higher and Next needs an index below the last field; with
        /// three fields, index 2 disables Next, and the defaults index -1 or a locked zone disables
        /// both.
        /// </summary>
        private void EnablePreviousNextButtons()
        {
            Previous_Button.Enabled = _currentFieldIndex > 0 && !_lockZone;
            Next_Button.Enabled = _currentFieldIndex > -1 && _currentFieldIndex < _kfi.Fields.Count - 1 && !_lockZone;
        }

        /// <summary>
        /// Validation runs first, each check clearing saved; later checks are skipped once saved is
        /// false. Validation failures and exceptions both return false, and the cursor is restored
        /// in every case.
        /// </summary>
        private bool SaveSettings()
        {
            var saved = true;

            try
            {
                Cursor = Cursors.WaitCursor;

                if (FieldNameIsValid() == false)
                {
                    LoggingNotification.LogWarningAndShowUser("'Field Name' must not be blank.", string.Empty);
                    saved = false;
                }

                if (saved && DiscoveryEnabledCorrectly() == false)
                {
                    LoggingNotification.LogWarningAndShowUser(
                        "Discovery is enabled on this field, but no zone area has been defined. Please define the zone area, or disable discovery on this field.",
                        string.Empty);
                    saved = false;
                }

                // Runs even when the earlier checks failed, so a blank Fill Zeros box shows "0"
                // regardless of the outcome.
                FormUtil.SetTextBoxIfBlank(DataFillZeros_TextBox, "0");

                // && stops at the first validator that returns false, so later validators are not
                // run.
                saved = saved && ValidateBrowsing() && ValidateRangeValues() && ValidateFileNameFields() && ValidateOCRFilter();

                // The fixed OCR field without a zone only blocks saving when the user answers No;
                // Yes continues, and the prompt appears only if every earlier check passed.
                if (saved
                    && (IsConfiguredAsOcrField()
                    && FixedCoordinates_RadioButton.Checked == true
                    && ZoneAreaDefined() == false)
                    && MessageBox.Show("Warning: This field is defined as a fixed OCR field but has no coordinates defined and therefore will not function correctly." +
                        "\n\nEither set this field to a dynamic zone or define the field's coordinates." +
                        "\n\nContinue Saving?", "Continue Saving?", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
                {
                    saved = false;
                }

                if (saved)
                {
                    // Logs the 1-based field number; Index 0 with the name "Date" logs "1. Date".
                    _logger.LogInformation($"Saving field '{CurrentField.Index + 1}. {FieldName_TextBox.Text}'");

                    // The Save methods run in this order and stop at the first false; any method
                    // before the failing one has already written into CurrentField.
                    saved = saved
                            && SaveFormatSettings()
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


                    // Partner fields are only considered for a real field, not for the defaults
                    // (-1).
                    if (_currentFieldIndex != -1)
                    {
                        PartnerField.CreateIfNeeded(_kfi, CurrentField, _appContext, _placeholderReplacer,
                            new WrappedWindowReference(this), _itemProgressFactory, _logger);
                    }
                    
                    // Set whenever validation passed, after the save chain has run, whatever value
                    // the chain returned.
                    _kfiSettingsChanged = true;
                }

                return saved;
            }
            catch (Exception e)
            {
                _logger.LogError(e, e.ToString());
                return false;
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// A grid field never counts as OCR; otherwise the recognition combo's selected text is
        /// compared with OCR_TAB_NAME.
        /// </summary>
        private bool IsConfiguredAsOcrField()
        {
            return !DataGrid_RadioButton.Checked
                   && RecognitionType_ComboBox.SelectedItem.ToString() == OCR_TAB_NAME;
        }

        /// <summary>
        /// Writes the grid profile choice, turning the "(none)" entry into null so both
        /// GridProfileName and GridProfileUid are cleared.
        /// </summary>
        private bool SaveGridSettings()
        {
            try
            {
                var grid_profile_reference = GridProfiles_ComboBox.SelectedItem as GridProfileReference;
                grid_profile_reference = grid_profile_reference == NONE_GRID_PROFILE ? null : grid_profile_reference;

                // We're caching this to avoid some overly complicated logic elsewhere
                _savedGridProfile = grid_profile_reference;


                CurrentField.UseAuthorityServerGridProfile = UseAuthorityServerGridProfile_CheckBox.Checked;
                CurrentField.GridProfileName = grid_profile_reference?.Name;
                CurrentField.GridProfileUid = grid_profile_reference?.Uid;

                return true;
            }
            catch (Exception e)
            {
                _logger.LogError(e, e.ToString());
                return false;
            }
        }

        /// <summary>
        /// Copies the format tab into CurrentField; blank numeric boxes are first filled with a
        /// default (minimum length 0, maximum length 100, fill zeros 0), and text int.Parse cannot
        /// read throws, which is logged and returns false, ending the save chain.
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

                FormUtil.SetTextBoxIfBlank(DataMinimumLength_TextBox, "0");
                CurrentField.MinLength = int.Parse(DataMinimumLength_TextBox.Text);

                FormUtil.SetTextBoxIfBlank(DataMaximumLength_TextBox, "100");
                CurrentField.MaxLength = int.Parse(DataMaximumLength_TextBox.Text);

                FormUtil.SetTextBoxIfBlank(DataFillZeros_TextBox, "0");
                CurrentField.FillZeros = int.Parse(DataFillZeros_TextBox.Text);

                CurrentField.Format = DataFormat_ComboBox.Text;
                CurrentField.EnableOdbcLookup = DisplayPopulateUsingODBC_CheckBox.Checked;

                CurrentField.SortList = DisplaySortList_CheckBox.Checked;
                CurrentField.AcceptNonListEntry = DisplayAcceptNonListItems_CheckBox.Checked;
                CurrentField.UpdateList = DisplayAppendNonListItems_CheckBox.Checked;
                CurrentField.AutoDropDown = DisplayAutoOpenList_CheckBox.Checked;

                // The first checked case option wins; if none is checked the case is Normal.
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
                    CurrentField.IndexCase = CaseChanges.Title;
                }
                else if (DataSentence_RadioButton.Checked)
                {
                    CurrentField.IndexCase = CaseChanges.Sentence;
                }
                else
                {
                    CurrentField.IndexCase = CaseChanges.Normal;
                }

                List<string> list_values;

                // With sorting on, values come from the combo box items; otherwise from
                // _displayListArray, with null treated as an empty list. Null entries are dropped
                // in both cases.
                if (DisplaySortList_CheckBox.Checked)
                {
                    list_values = DisplayList_ComboBox.ItemStringValues()
                        .ExceptNulls()
                        .ToList();
                }
                else
                {
                    list_values = (_displayListArray ?? new List<string>())
                        .ExceptNulls()
                        .ToList();
                }

                // Quoting applies when there are two or more values, or one value containing ';';
                // a single value such as "abc" is stored as is.
                if (list_values.Count > 1 ||
                    (list_values.Count == 1 &&
                    ((list_values.First() ?? string.Empty).Contains(';'))))
                {
                    list_values = list_values.SurroundWithQuotes("\"")
                        .ToList();
                }

                // Values are joined with ';' and all line breaks removed, so an item "a\r\nb" is
                // stored as "ab".
                var list_single_string = string.Join(";", list_values)
                    .Replace("\n", string.Empty)
                    .Replace("\r", string.Empty);

                // The joined list is stored in DefaultValue, while the text in the default box
                // goes to ListDefaultValue in short placeholder format.
                CurrentField.DefaultValue = list_single_string;

                CurrentField.ListDefaultValue = ConvertPlaceholdersToShortFormat(DisplayDefault_TextBox.Text);

                CurrentField.UseLegacyInputFilters = UseLegacyInputFilters_CheckBox.Checked;
                return true;
            }
            catch (Exception e)
            {
                _logger.LogError(e, e.ToString());
                return false;
            }
        }

        /// <summary>
        /// Copies the value tab into CurrentField; blank boxes get defaults before parsing
        /// (sequence 0, mask columns 1 and 255, keep counts 0, extract item 0, increments 0), and
        /// any parse or cast exception is logged and returns false.
        /// </summary>
        private bool SaveValueSettings()
        {
            try
            {
                // SelectedValue is cast straight to int, so the combo's values must be integers.
                CurrentField.PreviousValueField = (int)PreviousFieldToCopy_ComboBox.SelectedValue;
                CurrentField.WindowTitle = WindowTitle_TextBox.Text;
                CurrentField.PositionInFile = EntryInDataFile_TextBox.Text;

                FormUtil.SetTextBoxIfBlank(SequenceNo_TextBox, "0");
                CurrentField.FieldSequenceNumber = int.Parse(SequenceNo_TextBox.Text);

                CurrentField.IncrementSequenceAfterDoc = IncrementAfterDoc_CheckBox.Checked;
                CurrentField.IncrementSequenceAfterBatch = IncrementAfterBatch_CheckBox.Checked;
                // The combo's SelectedIndex is cast to FieldVariableTypes, so its item order must
                // match the enum's values.
                CurrentField.ReadVariableType = (FieldVariableTypes)ReadVariableType_ComboBox.SelectedIndex;
                CurrentField.ReadFromGlobalVariable = ReadGlobalVariable_ComboBox.SelectedIndex;

                CurrentField.CustomExtractCharacters
                    = ConvertPlaceholdersToShortFormat(CustomExtract_TextBox.Text);

                CurrentField.LimitExtractValueRegex
                    = ConvertPlaceholdersToShortFormat(LimitExtractValueRegex_TextBox.Text);

                FormUtil.SetTextBoxIfBlank(ColumnMaskStart_TextBox, "1");
                CurrentField.MaskStartColumn = int.Parse(ColumnMaskStart_TextBox.Text);

                FormUtil.SetTextBoxIfBlank(ColumnMaskEnd_TextBox, "255");
                CurrentField.MaskEndColumn = int.Parse(ColumnMaskEnd_TextBox.Text);

                CurrentField.KeepLeftOf = KeepLeftOf_TextBox.Text;
                CurrentField.KeepRightOf = KeepRightOf_TextBox.Text;

                FormUtil.SetTextBoxIfBlank(KeepLeftNumber_TextBox, "0");
                CurrentField.KeepLeftChars = int.Parse(KeepLeftNumber_TextBox.Text);

                FormUtil.SetTextBoxIfBlank(KeepRightNumber_TextBox, "0");
                CurrentField.KeepRightChars = int.Parse(KeepRightNumber_TextBox.Text);

                FormUtil.SetTextBoxIfBlank(ExtractItem_TextBox, "0");
                CurrentField.ExtractItem = int.Parse(ExtractItem_TextBox.Text);

                // A blank split delimiter becomes the platform's directory separator character.
                FormUtil.SetTextBoxIfBlank(SplitDelimiter_TextBox, Path.DirectorySeparatorChar.ToString());
                CurrentField.SplitDelimiter = SplitDelimiter_TextBox.Text;

                FormUtil.SetTextBoxIfBlank(IncrementBy_TextBox, "0");
                CurrentField.IncrementValueBy = int.Parse(IncrementBy_TextBox.Text);

                // Must run before ReusePreviousFieldValue is overwritten below: it compares the
                // stored flag with the check box, and only when reuse is turned off does it clear
                // Retain and the retained value.
                if (CurrentField.ReusePreviousFieldValue && ReusePreviousValue_CheckBox.Checked == false)
                {
                    CurrentField.Retain = false;
                    CurrentField.RetainedValue = string.Empty;
                }

                CurrentField.ReusePreviousFieldValue = ReusePreviousValue_CheckBox.Checked;
                FormUtil.SetTextBoxIfBlank(IncrementItBy_TextBox, "0");
                CurrentField.IncrementPreviousValueBy = int.Parse(IncrementItBy_TextBox.Text);
                // SelectedIndex is stored as is, so -1 is saved when nothing is selected.
                CurrentField.FieldToAddToReusePreviousValue = IncrementFromField_ComboBox.SelectedIndex;

                CurrentField.UseBarcode = Barcode1Value1_CheckBox.Checked;
                CurrentField.UseBarcode2 = Barcode1Value2_CheckBox.Checked;

                CurrentField.UseDoc2Barcode = Barcode2Value1_CheckBox.Checked;
                CurrentField.UseDoc2Barcode2 = Barcode2Value2_CheckBox.Checked;

                CurrentField.UseBatchHeaderBarcode = Batch1Barcode1_CheckBox.Checked;
                CurrentField.UseBatchHeaderBarcode2 = Batch1Barcode2_CheckBox.Checked;

                CurrentField.UseTodaysDate = CurrentDate_CheckBox.Checked;
                CurrentField.UseCurrentTime = CurrentTime_CheckBox.Checked;
                CurrentField.UseBrowseDialogDirectoryName = UseSubfolderName_CheckBox.Checked;

                return true;
            }
            catch (Exception e)
            {
                _logger.LogError(e, e.ToString());
                return false;
            }
        }
    }
}

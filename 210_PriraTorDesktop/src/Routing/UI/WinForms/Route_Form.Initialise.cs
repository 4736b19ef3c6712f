/*
 * Sets up the route configuration form: the constructor builds combo box managers, the mappers
 * between enum values and their display texts, and the folder validation helpers, and Initialise
 * then stores the service host factory, creates the rule output settings and unlocks the imaging
 * control. The fill helpers load combo boxes and lists from the application configuration's route,
 * KFI and upload names. They also load the rule combo boxes from one route's rules and can restore
 * each box's previous text. Other helpers convert deskew names to and from their enum and toggle
 * controls on the configuration tab pages. Most methods catch and log their exceptions, so a
 * failure part way leaves the form partly set up instead of throwing to the caller.
 */
using Drarivan.ImagXpressSdk;
using PriraTor.Collections;
using PriraTor.Collections.Extensions;
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Core.Plugins.Extending;
using PriraTor.Core.Recognition.FormDetection;
using PriraTor.Core.Recognition.Text;
using PriraTor.Core.Scanning.Import;
using PriraTor.Core.Settings.Exceptions;
using PriraTor.Core.Settings.Models.Extensions;
using PriraTor.Core.Settings.Plugins;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.IO;
using PriraTor.Desktop.Plugins;
using PriraTor.Desktop.Plugins.Hosting;
using PriraTor.Desktop.Plugins.Hosting.Routing;
using PriraTor.Desktop.Plugins.P2P.Client;
using PriraTor.Desktop.Plugins.P2P.Common;
using PriraTor.Desktop.Routing.Integrations.Utilities;
using PriraTor.Desktop.Routing.UI.Wpf.RouteEditor;
using PriraTor.Desktop.Settings;
using PriraTor.Desktop.UI.WinForms.Controls;
using PriraTor.Images.Drarivan;
using PriraTor.Windows.WinForms.Extensions;
using PriraTor.Windows.WinForms.Extensions.DataGridViewExtensions;
using FluentResults;
using MediatR;
using Microsoft.Extensions.Logging;
using System.ComponentModel;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace PriraTor.Desktop.Routing.UI.WinForms
{
    internal partial class Route_Form : PriraTor.Desktop.UI.WinForms.FenveTia, IRouteEditorPresenter, IRouteFolderValidator
    {
        /// <summary>
        /// Display entries for InputSource_ComboBox, added by PopulateComboBoxes in exactly this
        /// order with "(None)" first.
        /// </summary>
        private readonly string[] INPUT_SOURCE_OPTIONS = new string[7]
        {
            "(None)",
            "Verify KFI",
            "Text/CSV",
            "XML",
            "XST",
            "INI",
            "HPS"
        };

        /// <summary>
        /// These texts must match the names DeskewTypeFromName recognises, because any text it does
        /// not recognise maps to Normal.
        /// </summary>
        private readonly string[] DESKEW_OPTIONS = new string[]
        {
            "(None)",
            DESKEW_NORMAL,
            DESKEW_FAX
        };

        private List<decimal> _rowSplits = new List<decimal>();

        private List<decimal> _columnSplits = new List<decimal>();

        private PriraTor.Configuration.Models.RouteConfiguration CurrentRoute => _currentRoute;

        /// <summary>
        /// InitializeComponent has to run before the managers and mappers below, since the
        /// ComboBoxManager instances wrap designer controls that are null until it has run.
        /// </summary>
        public Route_Form(PriraTor.Core.Common.AppContext app_context, ILogger logger)
            : base(app_context, logger)
        {
            InitializeComponent();
            _serverBatchIDCombo = new ComboBoxManager(ServerBatchIDCounter_Combo, "(none)");
            _serverDocIDCombo = new ComboBoxManager(ServerDocIDCounter_Combo, "(none)");
            // Each mapper pairs an enum value with the text the user sees, and PopulateComboBoxes
            // fills combo boxes with texts looked up from these mappers, so changing a text here
            // changes what those combo boxes show.
            _errorFileNamingMapper = new ValueMapper<PriraTor.Configuration.Models.ExceptionFileNamingAction, string>().Add(PriraTor.Configuration.Models.ExceptionFileNamingAction.AppendTimestamp, "Append Current Timestamp (default)").Add(PriraTor.Configuration.Models.ExceptionFileNamingAction.AppendVersion, "Append Version when File Already Exists").Add(PriraTor.Configuration.Models.ExceptionFileNamingAction.Overwrite, "Overwrite Existing Files");
            _binariseValueNamingMapper = new ValueMapper<PriraTor.Configuration.Models.BinariseOption, string>().Add(PriraTor.Configuration.Models.BinariseOption.None, "(None)").Add(PriraTor.Configuration.Models.BinariseOption.Auto, "Auto").Add(PriraTor.Configuration.Models.BinariseOption.ForceBitonal, "Force Bitonal").Add(PriraTor.Configuration.Models.BinariseOption.ForceGreyscale, "Force Grayscale");
            _largeFileTargetNamingMapper = new ValueMapper<PriraTor.Configuration.Models.MoveLargeFilesTarget, string>().Add(PriraTor.Configuration.Models.MoveLargeFilesTarget.None, "(none)").Add(PriraTor.Configuration.Models.MoveLargeFilesTarget.Folder, "Folder").Add(PriraTor.Configuration.Models.MoveLargeFilesTarget.Rule, "Rule");
            _discardPagesTypeMapper = new ValueMapper<PriraTor.Configuration.Models.DiscardPagesType, string>().Add(PriraTor.Configuration.Models.DiscardPagesType.None, "(none)").Add(PriraTor.Configuration.Models.DiscardPagesType.StartOfDocument, "Start of Document").Add(PriraTor.Configuration.Models.DiscardPagesType.EndOfDocument, "End of Document").Add(PriraTor.Configuration.Models.DiscardPagesType.StartOfFirstDocument, "Start of the First Document Only").Add(PriraTor.Configuration.Models.DiscardPagesType.EndOfFirstDocument, "End of the First Document Only");
            _folderValidator = new FolderPathValidator(app_context, logger);
            // The form itself is passed to the factory, which lets the factory reach the form
            // through the interfaces it implements.
            _missingFolderActionFactory = new MissingFolderActionFactory(app_context, this, logger);
            _routeDefaultValues = new PriraTor.Core.Settings.RouteDefaultValues(app_context);
        }

        /// <summary>
        /// Runs after construction. If any step throws, the exception is dropped and nothing is
        /// logged, and only the steps before it have taken effect; UnlockRuntimes catches and logs
        /// its own failures.
        /// </summary>
        internal void Initialise(RouteFormServiceHostFactory route_service_host_factory)
        {
            try
            {
                _routeServiceHostFactory = route_service_host_factory;
                _ruleOutputSettings = new PriraTor.Desktop.Settings.RuleOutputSettings(_logger);
                UnlockRuntimes();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Trace: "(None)" gives None, DESKEW_FAX gives Fax, and any other text gives Normal,
        /// including an empty string or null, since a null string matches no case.
        /// </summary>
        private static PriraTor.Configuration.Models.DeskewTypes DeskewTypeFromName(string name)
        {
            switch (name)
            {
                case "(None)":
                    return PriraTor.Configuration.Models.DeskewTypes.None;
                case DESKEW_FAX:
                    return PriraTor.Configuration.Models.DeskewTypes.Fax;
                default:
                    return PriraTor.Configuration.Models.DeskewTypes.Normal;
            }
        }

        /// <summary>
        /// Inverse of DeskewTypeFromName: None and Fax map back to their own names, and every other
        /// value maps to DESKEW_NORMAL, so Fax round-trips to Fax.
        /// </summary>
        private static string DeskewTypeToName(PriraTor.Configuration.Models.DeskewTypes deskew_type)
        {
            switch (deskew_type)
            {
                case PriraTor.Configuration.Models.DeskewTypes.None:
                    return "(None)";
                case PriraTor.Configuration.Models.DeskewTypes.Fax:
                    return DESKEW_FAX;
                default:
                    return DESKEW_NORMAL;
            }
        }

        /// <summary>
        /// Looks up the current routing name, with null treated as an empty name, and falls back to
        /// the route named DEFAULT_ITEM when no route matches; the result is still null when
        /// neither lookup finds a route.
        /// </summary>
        private PriraTor.Configuration.Models.RouteConfiguration CurrentOrDefaultRoute()
        {
            return _appContext.AppConfig.Routes.ItemOrNullByName(_appContext.AppConfig.CurrentRoutingName ?? string.Empty) ?? _appContext.AppConfig.Routes.ItemOrNullByName(PriraTor.Core.Common.ApplicationConstants.DEFAULT_ITEM);
        }

        /// <summary>
        /// The panel is shown when either the name or the description is non-empty, and the
        /// instance number is then taken from the running application's info, not from
        /// server_settings.
        /// </summary>
        private void SetupServerIdentityPanel(ServerSettings server_settings)
        {
            if (!string.IsNullOrEmpty(server_settings.Name) || !string.IsNullOrEmpty(server_settings.Description))
            {
                ServerNameValue_Label.Text = server_settings.Name;
                ServerDescriptionValue_Label.Text = server_settings.Description;
                ServerInstanceValue_Label.Text = ApplicationInstance.ApplicationInfo.InstanceNumber.ToString();
                Server_FlowLayoutPanel.Visible = true;
            }
            else
            {
                Server_FlowLayoutPanel.Visible = false;
            }
        }

        /// <summary>
        /// Disposing the image and then clearing the reference keeps the control from holding a
        /// disposed image; a null control or a control with no image is left alone.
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
        /// Unlocks the ImagXpress control through the shared licensing proxy; a failure is logged
        /// and the form carries on.
        /// </summary>
        private void UnlockRuntimes()
        {
            try
            {
                _logger.LogDebug("Unlocking ImagXpress control");
                ((IImagXpressLicensing)ExternalLicensingProxy.Instance).Unlock(_imagXpress);
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        /// <summary>
        /// Only disables or highlights controls; nothing here re-enables them, so the checks apply
        /// once per call against the current licence.
        /// </summary>
        private void RestrictUnlicensedControls()
        {
            try
            {
                if (!_appContext.License.LicensedForAudit)
                {
                    UpdateAuditDatabase_CheckBox.Enabled = false;
                }
                if (_appContext.License.IsProEvaluation)
                {
                    LicenceStatus_Label.Visible = true;
                    DetectionBarcode_RadioButton.ForeColor = Color.Red;
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        /// <summary>
        /// Covers these seven tab pages only; any other tab page keeps its state.
        /// </summary>
        private void EnableConfigurationTabPages(bool enable_tab_pages)
        {
            try
            {
                EnableChildControls(Mode_TabPage, enable_tab_pages);
                EnableChildControls(Import_TabPage, enable_tab_pages);
                EnableChildControls(Enhancement_TabPage, enable_tab_pages);
                EnableChildControls(Profiling_TabPage, enable_tab_pages);
                EnableChildControls(Rules_TabPage, enable_tab_pages);
                EnableChildControls(Logging_TabPage, enable_tab_pages);
                EnableChildControls(Cascading_TabPage, enable_tab_pages);
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        /// <summary>
        /// Sets Enabled only on direct children, but in WinForms a control inside a disabled
        /// container also acts disabled, so nested controls follow their parent.
        /// </summary>
        private void EnableChildControls(Control parent_control, bool enable_controls)
        {
            try
            {
                foreach (Control control in parent_control.Controls)
                {
                    control.Enabled = enable_controls;
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        private void PopulateComboBoxes()
        {
            try
            {
                // Natural sort, ignoring case, orders "Route2" before "Route10". The same sorted
                // sequence feeds both route combo boxes.
                IEnumerable<string> names = _appContext.AppConfig.Routes.Names.NaturalSort(StringComparison.CurrentCultureIgnoreCase);
                _logger.LogDebug("Filling RouteName_ComboBox");
                RouteName_ComboBox.FillComboBox(names);
                FileSortMode_ComboBox.FillComboBox(FileSortModesConverter.GetNames());
                FolderSortMode_ComboBox.FillComboBox(FileSortModesConverter.GetNames());
                _logger.LogDebug("Filling CascadedRoutes_ComboBox");
                // The "(none)" entry is loaded first, and the route names then go in through a
                // second call with both flags set to false.
                CascadedRoutes_ComboBox.FillComboBox(new string[1] { "(none)" });
                CascadedRoutes_ComboBox.FillComboBox(names, false, false);
                IEnumerable<string> names2 = _appContext.AppConfig.Kfis.Names.NaturalSort(StringComparison.CurrentCultureIgnoreCase);
                _logger.LogDebug("Filling KFI_ComboBox");
                KFI_ComboBox.FillComboBox(names2);
                // The leading empty string lets the user leave the upload unset. Concat is
                // deferred, so each of the two fills enumerates the upload names again.
                IEnumerable<string> collection = new string[1] { string.Empty }.Concat(_appContext.AppConfig.Uploads.Names.NaturalSort(StringComparison.CurrentCultureIgnoreCase));
                _logger.LogDebug("Filling KfiUpload_ComboBox");
                KfiUpload_ComboBox.FillComboBox(collection, true, true);
                _logger.LogDebug("Filling Upload_ComboBox");
                Upload_ComboBox.FillComboBox(collection, true, true);
                // ToList copies the names, so sorting does not reorder OCR_LANGUAGE_NAMES; the
                // default comparer uses the current culture.
                List<string> lst = OcrLanguageNames.OCR_LANGUAGE_NAMES.ToList();
                lst.Sort();
                _logger.LogDebug("Filling OcrLanguages_ListView");
                OcrLanguages_ListView.Fill(lst);
                _logger.LogDebug("Filling InputSource_ComboBox");
                InputSource_ComboBox.FillComboBox(INPUT_SOURCE_OPTIONS);
                // The order of the arguments sets the order of the combo box items.
                string[] values = _errorFileNamingMapper
                    .Lookup(
                        ExceptionFileNamingAction.AppendTimestamp,
                        ExceptionFileNamingAction.AppendVersion,
                        ExceptionFileNamingAction.Overwrite
                    )
                    .ToArray();


                ErrorFileNaming_ComboBox.FillComboBox(values);
                // Only Folder and Rule are offered, although None also has a text in the mapper.
                string[] values2 = _largeFileTargetNamingMapper.Lookup(MoveLargeFilesTarget.Folder, MoveLargeFilesTarget.Rule).ToArray();
                MoveLargeFilesTarget_ComboBox.FillComboBox(values2);
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        private void PopulateRuleComboBoxes(PriraTor.Configuration.Models.RouteConfiguration route, bool maintain_selections)
        {
            try
            {
                // Example: rules "A" and "B" give ["(none)", "A", "B"], and the same array is
                // shared by the four exception and match combo boxes.
                string[] array = new string[1] { "(none)" }.Concat(route.RoutingRules.Names()).ToArray();
                PopulateRuleComboBox(GeneralExceptionsRule_ComboBox, maintain_selections, array);
                PopulateRuleComboBox(KfiExceptionRules_ComboBox, maintain_selections, array);
                PopulateRuleComboBox(UploadExceptionRules_ComboBox, maintain_selections, array);
                PopulateRuleComboBox(MatchedRule_ComboBox, maintain_selections, array);
                // Skip(1) drops "(none)", so with rules "A" and "B" this combo box offers only
                // ["A", "B"] and always names a real rule.
                PopulateRuleComboBox(MoveLargeFilesTargetRule_ComboBox, maintain_selections, array.Skip(1).ToArray());
                // The PDF target column uses an empty string instead of "(none)" as its unset
                // entry, built as a separate list.
                PdfTargetRule_Column.DataSource = new string[1] { string.Empty }.Concat(route.RoutingRules.Names()).ToList();
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        /// <summary>
        /// The current text is read before refilling, because FillComboBox replaces the items and
        /// may change the text. It is then reselected by value through SafeComboBoxTextSelect when
        /// maintain_selections is true.
        /// </summary>
        private void PopulateRuleComboBox(ComboBox combo_box, bool maintain_selections, string[] rule_names)
        {
            _logger.LogDebug("Filling " + combo_box.Name);
            string text = combo_box.Text;
            combo_box.FillComboBox(rule_names);
            if (maintain_selections)
            {
                _logger.LogDebug("Selecting " + combo_box.Name + " item - " + text);
                FormUtil.SafeComboBoxTextSelect(combo_box, text);
            }
        }
    }
}

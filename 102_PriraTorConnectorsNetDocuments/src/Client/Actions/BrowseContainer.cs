/*
 * Provides a browse action that lets a user pick a repository, cabinet, workspace or folder
 * through a browse window and turns the picked object into one display value and one hidden value.
 * SettingDefinitions registers the checkboxes, format strings, result limit, start folder and
 * browse window settings, and hooks three settings-editor events. OnInitialisedForEdit and
 * OnSettingChanging keep each kind's two format settings visible only while that kind's checkbox
 * is on. OnBrowseSetting opens a folder picker or a property chooser for those settings. At run
 * time ShowBrowseDialog reads everything through LoadBrowseContainerSettings, opens the window for
 * the checked kinds, and fills the value lists by placeholder replacement against the chosen
 * object.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PriraTor.Connectors.NetDocuments.Common;
using PriraTor.Connectors.NetDocuments.UI;
using PriraTor.Connectors.NetDocuments.UI.Forms;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Extensions;
using PriraTor.Integrations.UI.BrowseWindow;
using Microsoft.Extensions.Logging;
using ApiModels = PriraTor.Connectors.NetDocuments.ApiClients.Models;
namespace PriraTor.Connectors.NetDocuments.Client.Actions
{
    /// <summary>
    /// Implements IKfiBrowse; field values are produced only interactively through
    /// ShowBrowseDialog, because GetFieldValues always cancels.
    /// </summary>
    internal class BrowseContainer : IKfiBrowse
    {
        /// <summary>
        /// Connector used to build the API client, both for the run-time browse and for the
        /// start-folder picker in the settings editor.
        /// </summary>
        private readonly Connector _connector;

        /// <summary>
        /// Setting ids used as keys into the settings collection and as switch labels in the event
        /// handlers, so a key and its matching case label must be changed together.
        /// </summary>
        private const string MAX_RESULTS                 = "MaxResults";
        private const string ROOT_FOLDER                 = "RootFolder";
        
        /// <summary>
        /// Each object kind has a checkbox that enables it in the browse window, plus a display
        /// format and a hidden format that are applied to the chosen object of that kind.
        /// </summary>
        private const string BROWSE_REPOSITORIES         = "BrowseRepositories";
        private const string REPOSITORY_DISPLAY_VALUE_FORMAT = "RepositoryDisplayValueFormat";
        private const string REPOSITORY_HIDDEN_VALUE_FORMAT  = "RepositoryHiddenValueFormat";
        private const string BROWSE_CABINETS             = "BrowseCabinets";
        private const string CABINET_DISPLAY_VALUE_FORMAT= "CabinetDisplayValueFormat";
        private const string CABINET_HIDDEN_VALUE_FORMAT = "CabinetHiddenValueFormat";
        private const string BROWSE_WORKSPACES           = "BrowseWorkspaces";
        private const string WORKSPACE_DISPLAY_VALUE_FORMAT = "WorkspaceDisplayValueFormat";
        private const string WORKSPACE_HIDDEN_VALUE_FORMAT  = "WorkspaceHiddenValueFormat";
        private const string BROWSE_FOLDERS              = "BrowseFolders";
        private const string FOLDER_DISPLAY_VALUE_FORMAT = "FolderDisplayValueFormat";
        private const string FOLDER_HIDDEN_VALUE_FORMAT  = "FolderHiddenValueFormat";

        public BrowseContainer(Connector connector)
        {
            _connector = connector;
        }
        /// <summary>
        /// Registers every setting of the action, hides the eight format settings and attaches the
        /// editor event handlers; it always returns true.
        /// </summary>
        public virtual bool SettingDefinitions(IContext context, ISettings kfi_field_settings)
        {
            // Each checkbox is created with value "true" and default_value "false", while
            // LoadBrowseContainerSettings falls back to false when a stored value cannot be read
            // as a boolean.
            kfi_field_settings.AddCheckBoxSetting(BROWSE_REPOSITORIES, "Browse Repositories", "Browse for a Repository", value: "true", default_value: "false");
            kfi_field_settings.AddBrowseSetting(REPOSITORY_DISPLAY_VALUE_FORMAT, "Repository Display Value Format", "Specify the fields and formatting to use to return values for the selected item.", value: "{Name}");
            kfi_field_settings.AddBrowseSetting(REPOSITORY_HIDDEN_VALUE_FORMAT, "Repository Hidden Value Format", "Specify the fields and formatting to use to return values for the selected item into the Hidden KFI Partner field.", value: "{Id}");

            kfi_field_settings.AddCheckBoxSetting(BROWSE_WORKSPACES, "Browse Workspaces", "Browse for a Workspace", value: "true", default_value: "false");
            // Workspace and folder formats use the Attributes/Name path because both kinds resolve
            // to DocumentModel in ResolveSearchType, whereas repositories and cabinets use a
            // top-level Name.
            kfi_field_settings.AddBrowseSetting(WORKSPACE_DISPLAY_VALUE_FORMAT, "Workspace Display Value Format", "Specify the fields and formatting to use to return values for the selected item.", value: "{Attributes/Name}");
            kfi_field_settings.AddBrowseSetting(WORKSPACE_HIDDEN_VALUE_FORMAT, "Workspace Hidden Value Format", "Specify the fields and formatting to use to return values for the selected item into the Hidden KFI Partner field.", value: "{Id}");

            kfi_field_settings.AddCheckBoxSetting(BROWSE_CABINETS, "Browse Cabinets", "Browse for a Cabinet", value: "true", default_value: "false");
            kfi_field_settings.AddBrowseSetting(CABINET_DISPLAY_VALUE_FORMAT, "Cabinet Display Value Format", "Specify the fields and formatting to use to return values for the selected item.", value: "{Name}");
            kfi_field_settings.AddBrowseSetting(CABINET_HIDDEN_VALUE_FORMAT, "Cabinet Hidden Value Format", "Specify the fields and formatting to use to return values for the selected item into the Hidden KFI Partner field.", value: "{Id}");

            kfi_field_settings.AddCheckBoxSetting(BROWSE_FOLDERS, "Browse Folders", "Browse for a Folder", value: "true", default_value: "false");
            kfi_field_settings.AddBrowseSetting(FOLDER_DISPLAY_VALUE_FORMAT, "Folder Display Value Format", "Specify the fields and formatting to use to return values for the selected item.", value: "{Attributes/Name}");
            // Folders default to DocId as their hidden value, while the other three kinds default
            // to Id.
            kfi_field_settings.AddBrowseSetting(FOLDER_HIDDEN_VALUE_FORMAT, "Folder Hidden Value Format", "Specify the fields and formatting to use to return values for the selected item into the Hidden KFI Partner field.", value: "{DocId}");

            // Limited to digits in the editor; LoadBrowseContainerSettings reads it with a
            // fallback of 200, and CreateClient receives it as its last argument.
            kfi_field_settings.AddTextSetting(MAX_RESULTS, "Max Results", "Specify the maximum number of results that search can return", value: "200", validation: ConnectorTextBoxValidations.NumbersOnly);
            // Empty by default; its placeholder-replaced value is passed to the browse window as
            // the starting point, and it is filled by the folder picker in OnBrowseSetting.
            kfi_field_settings.AddBrowseSetting(ROOT_FOLDER, "Start at folder", "Select the workspace/folder to start at when browsing for a folder, or to search within when using a lookup query", value: "");

            // Adds the shared browse window settings that LoadBrowseContainerSettings later reads
            // back with LoadBrowseWindowSettings.
            kfi_field_settings.AddBrowseWindowSettings();


            // All format settings start hidden; OnInitialisedForEdit and OnSettingChanging show
            // the pair for each kind whose checkbox is on.
            kfi_field_settings[REPOSITORY_DISPLAY_VALUE_FORMAT].Visible = false;
            kfi_field_settings[REPOSITORY_HIDDEN_VALUE_FORMAT].Visible  = false;
            kfi_field_settings[CABINET_DISPLAY_VALUE_FORMAT].Visible    = false;
            kfi_field_settings[CABINET_HIDDEN_VALUE_FORMAT].Visible     = false;
            kfi_field_settings[WORKSPACE_DISPLAY_VALUE_FORMAT].Visible  = false;
            kfi_field_settings[WORKSPACE_HIDDEN_VALUE_FORMAT].Visible   = false;
            kfi_field_settings[FOLDER_DISPLAY_VALUE_FORMAT].Visible     = false;
            kfi_field_settings[FOLDER_HIDDEN_VALUE_FORMAT].Visible      = false;

            // Without these subscriptions the format settings would stay hidden and the browse
            // buttons for the start folder and the formats would do nothing.
            kfi_field_settings.SettingBrowsing += OnBrowseSetting;
            kfi_field_settings.SettingChanging += OnSettingChanging;
            kfi_field_settings.InitialisedForEdit += OnInitialisedForEdit;

            return true;
        }

        /// <summary>
        /// Hidden data is reported when any of the repository, cabinet, workspace or folder hidden
        /// formats is set.
        /// </summary>
        public ActionResult FieldReturnsHiddenData(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out bool returns_hidden_data)
        {
            // Starts false and ORs in each kind, so a single non-empty hidden format is enough;
            // for example, with only the folder hidden format set to {DocId}, the result is true.
            returns_hidden_data = false;

            // Tests the raw stored value, before placeholder replacement, and counts it even when
            // that kind's Browse checkbox is off.
            returns_hidden_data |= !string.IsNullOrEmpty(kfi_field_settings[REPOSITORY_HIDDEN_VALUE_FORMAT].Value);
            returns_hidden_data |= !string.IsNullOrEmpty(kfi_field_settings[CABINET_HIDDEN_VALUE_FORMAT].Value);
            returns_hidden_data |= !string.IsNullOrEmpty(kfi_field_settings[WORKSPACE_HIDDEN_VALUE_FORMAT].Value);
            returns_hidden_data |= !string.IsNullOrEmpty(kfi_field_settings[FOLDER_HIDDEN_VALUE_FORMAT].Value);

            return ActionResult.Success;
        }

        /// <summary>
        /// Leaves both lists untouched and reports Cancel; this action yields values only from
        /// ShowBrowseDialog.
        /// </summary>
        public ActionResult GetFieldValues(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values)
        {
            return ActionResult.Cancel;
        }

        public ActionResult GetKfiFieldType(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out KfiFieldTypes field_type)
        {
            // The field is always reported as a text field, whatever the settings hold.
            field_type = KfiFieldTypes.Text;
            return ActionResult.Success;
        }

        /// <summary>
        /// Reads the settings, opens the browse window, works out which format pair applies to the
        /// picked object's type, and writes at most one display value and one hidden value.
        /// </summary>
        public ActionResult ShowBrowseDialog(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values)
        {
            try
            {
                // Format strings and the root folder come back with context placeholders already
                // replaced.
                BrowseContainerSettings action_settings = LoadBrowseContainerSettings(context, kfi_field_settings);

                // Create the client use with the API
                if (!_connector.CreateClient(context, connection_settings, out var api_client, action_settings.MaxResults))
                {
                    // Returns Fail without writing any user message here when no client can be
                    // created.
                    return ActionResult.Fail;
                }

                // Kinds are added in the order repository, workspace, cabinet, folder; if every
                // checkbox is off, an empty array is passed to the mediator.
                List<IBrowseObjectDefinition> lib = new List<IBrowseObjectDefinition>();
                if(action_settings.BrowseRepositories)
                    lib.Add(BrowseTypes.REPOSITORY);
                if(action_settings.BrowseWorkspaces)
                    lib.Add(BrowseTypes.WORKSPACE);
                if(action_settings.BrowseCabinets)
                    lib.Add(BrowseTypes.CABINET);
                if(action_settings.BrowseFolders)
                    lib.Add(BrowseTypes.FOLDER);

                var mediator = new NetDocumentsBrowseWindowMediator(context.Logger, api_client, lib.ToArray());
                // Typed as object because the choice may be any of several model types; null is
                // treated as a cancelled dialog and ends in Cancel.
                var results = DialogUtil.ShowBrowseWindow<object>(context, mediator, action_settings.RootFolder, action_settings.BrowseWindowSettings);

                if (results !=null)
                {
                    string results_type = null;
                    string hidden_format = null;
                    // Type tests choose the format pair; a type not matched here leaves both
                    // formats null, so nothing is written but Success is still returned.
                    if(results is ApiModels.RepositoryInformation)
                    {
                        results_type = action_settings.RepositoryDisplayValueFormat;
                        hidden_format = action_settings.RepositoryHiddenValueFormat;
                    }
                    else if (results is ApiModels.CabinetInformation)
                    {
                        results_type = action_settings.CabinetDisplayValueFormat;
                        hidden_format = action_settings.CabinetHiddenValueFormat;
                    }
                    else if (results is ApiModels.DocumentModel r)
                    {
                        // A DocumentModel is classed by its extension, "ndws" as a workspace and
                        // "ndfld" as a folder; any other extension leaves both formats null.
                        switch (r.Attributes.Ext)
                        {
                            case "ndws":
                                results_type = action_settings.WorkspaceDisplayValueFormat;
                                hidden_format = action_settings.WorkspaceHiddenValueFormat;
                                break;
                            case "ndfld":
                                results_type = action_settings.FolderDisplayValueFormat;
                                hidden_format = action_settings.FolderHiddenValueFormat;
                                break;
                            default:
                                break;
                        }
                    }
                    else if (results is ApiModels.Section sect)
                    {
                        // A Section is swapped for the full container information fetched by its
                        // EnvId, blocking on the async call, so the formats are applied to that
                        // object and not to the Section.
                        var result = api_client.ContainerGetInfoAsync(sect.EnvId).GetAwaiter().GetResult();
                        if (!result.Success)
                        {
                            // A cancelled lookup is not reported to the user, but both a cancel
                            // and a failure are still returned through ToActionResult.
                            if (!result.Cancelled)
                            {
                                context.LogUserErrorMessage($"ShowBrowseDialog Error: {result.ErrorMessage}");
                            }
                            return result.ToActionResult();
                        }
                        else
                        {
                            results = result.Value;
                            // Only the Folder and Workspace item types pick a format pair; any
                            // other item type leaves both formats null.
                            switch (sect.ItemType)
                            {
                                case ApiModels.Section.ItemTypeEnum.Folder:
                                    results_type = action_settings.FolderDisplayValueFormat;
                                    hidden_format = action_settings.FolderHiddenValueFormat;
                                    break;
                                case ApiModels.Section.ItemTypeEnum.Workspace:
                                    results_type = action_settings.WorkspaceDisplayValueFormat;
                                    hidden_format = action_settings.WorkspaceHiddenValueFormat;
                                    break;
                            }
                        }
                    }
                    

                    // The list is cleared and refilled only when the replacement gives a non-empty
                    // string, so an empty result keeps whatever display value was already there.
                    if (!string.IsNullOrEmpty(results_type))
                    {
                        var result = ObjectPlaceholderReplacer.Replace(context, results_type, results);
                        if(!string.IsNullOrEmpty(result))
                        {
                            display_values.Clear();
                            display_values.Add(result);
                        }
                    }
                    // Works the same way as the display value, with its own format, so each list
                    // can be replaced independently of the other.
                    if (!string.IsNullOrEmpty(hidden_format))
                    {
                        var hidden_result = ObjectPlaceholderReplacer.Replace(context, hidden_format, results);
                        if (!string.IsNullOrEmpty(hidden_result))
                        {
                            hidden_values.Clear();
                            hidden_values.Add(hidden_result);
                        }
                    }
                    // Reached whenever an object was chosen, even when neither list changed.
                    return ActionResult.Success;
                }
                return ActionResult.Cancel;
            }
            catch (Exception ex)
            {
                // Any exception, including one from the blocking Section lookup, is logged with
                // its stack and shown to the user, then the method falls through to Fail.
                context.Logger.LogWarning(ex, ex.Message);
                context.LogUserErrorMessage($"ShowBrowseDialog Ex: {ex.Message}");
            }
            return ActionResult.Fail;
        }


        /// <summary>
        /// Builds the settings snapshot: checkboxes default to false, the result limit defaults to
        /// 200, and format strings and the root folder go through context.ReplacePlaceholders
        /// before ObjectPlaceholderReplacer later applies them to the chosen object.
        /// </summary>
        private BrowseContainerSettings LoadBrowseContainerSettings(IContext context, ISettings action_settings)
        {
            return new BrowseContainerSettings
            {
                BrowseRepositories = action_settings[BROWSE_REPOSITORIES].ValueAsBoolean(false),
                RepositoryDisplayValueFormat = context.ReplacePlaceholders(action_settings[REPOSITORY_DISPLAY_VALUE_FORMAT].Value),
                RepositoryHiddenValueFormat = context.ReplacePlaceholders(action_settings[REPOSITORY_HIDDEN_VALUE_FORMAT].Value),

                BrowseCabinets = action_settings[BROWSE_CABINETS].ValueAsBoolean(false),
                CabinetDisplayValueFormat = context.ReplacePlaceholders(action_settings[CABINET_DISPLAY_VALUE_FORMAT].Value),
                CabinetHiddenValueFormat = context.ReplacePlaceholders(action_settings[CABINET_HIDDEN_VALUE_FORMAT].Value),


                BrowseWorkspaces = action_settings[BROWSE_WORKSPACES].ValueAsBoolean(false),
                WorkspaceDisplayValueFormat = context.ReplacePlaceholders(action_settings[WORKSPACE_DISPLAY_VALUE_FORMAT].Value),
                WorkspaceHiddenValueFormat = context.ReplacePlaceholders(action_settings[WORKSPACE_HIDDEN_VALUE_FORMAT].Value),

                BrowseFolders = action_settings[BROWSE_FOLDERS].ValueAsBoolean(false),
                FolderDisplayValueFormat = context.ReplacePlaceholders(action_settings[FOLDER_DISPLAY_VALUE_FORMAT].Value),
                FolderHiddenValueFormat = context.ReplacePlaceholders(action_settings[FOLDER_HIDDEN_VALUE_FORMAT].Value),

                MaxResults = action_settings[MAX_RESULTS].ValueAsInt32(200),
                RootFolder = context.ReplacePlaceholders(action_settings[ROOT_FOLDER].Value),
                BrowseWindowSettings = action_settings.LoadBrowseWindowSettings()
            };
        }

        /// <summary>
        /// Handles the browse button of a setting: the start folder gets a folder picker, and each
        /// format setting gets a property chooser for the matching model type. Other ids are
        /// ignored.
        /// </summary>
        internal virtual void OnBrowseSetting(object sender, SettingBrowsingEventArgs e)
        {
            // Returns the loaded, placeholder-replaced format for the setting, which the chooser
            // uses as its preselected history item; unknown ids give "".
            string ResolveInitialValue(BrowseContainerSettings options, string setting)
            {
                switch (setting)
                {
                    case REPOSITORY_DISPLAY_VALUE_FORMAT:
                        return options.RepositoryDisplayValueFormat;
                    case REPOSITORY_HIDDEN_VALUE_FORMAT:
                        return options.RepositoryHiddenValueFormat;
                    case WORKSPACE_DISPLAY_VALUE_FORMAT:
                        return options.WorkspaceDisplayValueFormat;
                    case WORKSPACE_HIDDEN_VALUE_FORMAT:
                        return options.WorkspaceHiddenValueFormat;
                    case CABINET_DISPLAY_VALUE_FORMAT:
                        return options.CabinetDisplayValueFormat;
                    case CABINET_HIDDEN_VALUE_FORMAT:
                        return options.CabinetHiddenValueFormat;
                    case FOLDER_DISPLAY_VALUE_FORMAT:
                        return options.FolderDisplayValueFormat;
                    case FOLDER_HIDDEN_VALUE_FORMAT:
                        return options.FolderHiddenValueFormat;
                    default:
                        return "";
                }
            }
            // Every format setting is closed with "}" to match the fixed "{" prefix below, so a
            // chosen property comes back in the form {Path}; other ids give no suffix.
            string ResolveSuffix(string setting)
            {
                switch (setting)
                {
                    case REPOSITORY_DISPLAY_VALUE_FORMAT:
                    case REPOSITORY_HIDDEN_VALUE_FORMAT:
                    case WORKSPACE_DISPLAY_VALUE_FORMAT:
                    case WORKSPACE_HIDDEN_VALUE_FORMAT:
                    case CABINET_DISPLAY_VALUE_FORMAT:
                    case CABINET_HIDDEN_VALUE_FORMAT:
                    case FOLDER_DISPLAY_VALUE_FORMAT:
                    case FOLDER_HIDDEN_VALUE_FORMAT:
                        return "}";
                    default:
                        return "";
                }
            }
            // Chooses the model type whose properties the chooser lists; workspace and folder
            // formats share DocumentModel, and unknown ids return null so that no chooser opens.
            Type ResolveSearchType(string setting)
            {
                switch (setting)
                {
                    case REPOSITORY_DISPLAY_VALUE_FORMAT:
                    case REPOSITORY_HIDDEN_VALUE_FORMAT:
                        return typeof(ApiModels.RepositoryInformation);
                    case WORKSPACE_DISPLAY_VALUE_FORMAT:
                    case WORKSPACE_HIDDEN_VALUE_FORMAT:
                        return typeof(ApiModels.DocumentModel);
                    case CABINET_DISPLAY_VALUE_FORMAT:
                    case CABINET_HIDDEN_VALUE_FORMAT:
                        return typeof(ApiModels.CabinetInformation);
                    case FOLDER_DISPLAY_VALUE_FORMAT:
                    case FOLDER_HIDDEN_VALUE_FORMAT:
                        return typeof(ApiModels.DocumentModel);
                    default:
                        return null;
                }
            }
            try
            {
                // Loaded once up front because both cases need the browse window settings, and the
                // format case also needs the current format values.
                BrowseContainerSettings action_settings = LoadBrowseContainerSettings(e.Context, e.ActionSettings);

                switch (e.CurrentSetting.Id)
                {
                    case ROOT_FOLDER:
                        {
                            // Create the client use with the API
                            if (!_connector.CreateClient(e.Context, e.ConnectionSettings, out var api_client, 200))
                            {
                                return;
                            }
                            // All four kinds are offered whatever the checkboxes say, so the start
                            // point can be a folder, cabinet, workspace or repository.
                            var mediator = new NetDocumentsBrowseWindowMediator(e.Context.Logger, api_client, BrowseTypes.FOLDER, BrowseTypes.CABINET, BrowseTypes.WORKSPACE, BrowseTypes.REPOSITORY);
                            // Starts from the setting's current value; a null result means the
                            // user cancelled, and NewValue is then left unset.
                            var result = DialogUtil.ShowBrowseWindowForId(e.Context, mediator, e.CurrentSetting.Value, action_settings.BrowseWindowSettings);
                            if (result != null)
                            {
                                e.NewValue = result;
                            }
                            break;
                        }
                    // This guard lists the same eight ids as the helper switches, so inside this
                    // case ResolveSearchType always finds a type.
                    case string s when
                    s == REPOSITORY_DISPLAY_VALUE_FORMAT ||
                    s == REPOSITORY_HIDDEN_VALUE_FORMAT ||
                    s == WORKSPACE_DISPLAY_VALUE_FORMAT ||
                    s == CABINET_DISPLAY_VALUE_FORMAT ||
                    s == CABINET_HIDDEN_VALUE_FORMAT ||
                    s == FOLDER_DISPLAY_VALUE_FORMAT ||
                    s == WORKSPACE_HIDDEN_VALUE_FORMAT || 
                    s == FOLDER_HIDDEN_VALUE_FORMAT:
                        {
                            var current = ResolveInitialValue(action_settings, e.CurrentSetting.Id);
                            var searchType = ResolveSearchType(e.CurrentSetting.Id);
                            var suffix = ResolveSuffix(e.CurrentSetting.Id);
                            if (searchType != null)
                            {
                                // The chooser is disposed when it closes, and NewValue is set only
                                // when the user confirms with OK.
                                using (var form = new ChoosePropertyItemsForm(searchType, prefix:"{",suffix:suffix, selectedHistoryItem:current))
                                {
                                    // The title comes from the type name, so the workspace and
                                    // folder choosers both show "DocumentModel Placeholders".
                                    form.FormName = searchType.Name + " Placeholders";
                                    if (form.ShowDialog() == DialogResult.OK)
                                    {
                                        e.NewValue = form.ReturnString;
                                    }
                                }
                            }
                            break;
                        }

                }

               
            }
            catch (Exception ex)
            {
                // Errors are logged and shown to the user, and NewValue is left unset, so the
                // setting keeps its old value.
                e.Context.Logger.LogWarning(ex, ex.Message);
                e.Context.LogUserErrorMessage($"OnBrowseSetting Ex: {ex.Message}");
            }
        }
        /// <summary>
        /// When any Browse checkbox is about to change, all four kinds' format pairs are shown or
        /// hidden again, using the pending value for the checkbox being changed.
        /// </summary>
        internal void OnSettingChanging(object sender, SettingChangingEventArgs e)
        {
            // The changing setting's new value is not stored yet, so it is parsed from NewValue,
            // and the others are read from storage. For example, unchecking BrowseCabinets passes
            // "false", which hides the cabinet pair; text that does not parse counts as false.
            bool ResolveValue(string setting_id)
            {
                bool value = false;
                if (e.CurrentSetting.Id == setting_id)
                {
                    if (!bool.TryParse(e.NewValue, out value))
                    {
                        value = false;
                    }
                }
                else
                {
                    value = e.ActionSettings[setting_id].ValueAsBoolean(false);
                }
                return value;
            }
            try
            {
                BrowseContainerSettings action_settings = LoadBrowseContainerSettings(e.Context, e.ActionSettings);

                switch (e.CurrentSetting.Id)
                {
                    case BROWSE_REPOSITORIES:
                    case BROWSE_CABINETS:
                    case BROWSE_WORKSPACES:
                    case BROWSE_FOLDERS:
                        {
                            // Each kind's display and hidden format settings are always shown or
                            // hidden together.
                            if (ResolveValue(BROWSE_REPOSITORIES))
                            {
                                e.ActionSettings[REPOSITORY_DISPLAY_VALUE_FORMAT].Visible = true;
                                e.ActionSettings[REPOSITORY_HIDDEN_VALUE_FORMAT].Visible = true;
                            }
                            else
                            {
                                e.ActionSettings[REPOSITORY_DISPLAY_VALUE_FORMAT].Visible = false;
                                e.ActionSettings[REPOSITORY_HIDDEN_VALUE_FORMAT].Visible = false;
                            }
                            if (ResolveValue(BROWSE_CABINETS))
                            {
                                e.ActionSettings[CABINET_DISPLAY_VALUE_FORMAT].Visible = true;
                                e.ActionSettings[CABINET_HIDDEN_VALUE_FORMAT].Visible = true;
                            }
                            else
                            {
                                e.ActionSettings[CABINET_DISPLAY_VALUE_FORMAT].Visible = false;
                                e.ActionSettings[CABINET_HIDDEN_VALUE_FORMAT].Visible = false;
                            }

                            if (ResolveValue(BROWSE_WORKSPACES))
                            {
                                e.ActionSettings[WORKSPACE_DISPLAY_VALUE_FORMAT].Visible = true;
                                e.ActionSettings[WORKSPACE_HIDDEN_VALUE_FORMAT].Visible = true;
                            }
                            else
                            {
                                e.ActionSettings[WORKSPACE_DISPLAY_VALUE_FORMAT].Visible = false;
                                e.ActionSettings[WORKSPACE_HIDDEN_VALUE_FORMAT].Visible = false;
                            }

                            if (ResolveValue(BROWSE_FOLDERS))
                            {
                                e.ActionSettings[FOLDER_DISPLAY_VALUE_FORMAT].Visible = true;
                                e.ActionSettings[FOLDER_HIDDEN_VALUE_FORMAT].Visible = true;
                            }
                            else
                            {
                                e.ActionSettings[FOLDER_DISPLAY_VALUE_FORMAT].Visible = false;
                                e.ActionSettings[FOLDER_HIDDEN_VALUE_FORMAT].Visible = false;
                            }
                            break;
                        }
                }
            }
            catch (Exception ex)
            {
                e.Context.Logger.LogWarning(ex, ex.Message);
                e.Context.LogUserErrorMessage($"OnSettingChanging Ex: {ex.Message}");
            }
        }

        /// <summary>
        /// When the editor opens, shows each kind's format pair whose stored checkbox is true,
        /// undoing the blanket hide that SettingDefinitions applied.
        /// </summary>
        internal void OnInitialisedForEdit(object sender, SettingsInitialisedEventArgs e)
        {
            try
            {
                // A stored value that cannot be read as a boolean counts as false and keeps that
                // pair hidden.
                if (e.ActionSettings[BROWSE_REPOSITORIES].ValueAsBoolean(false))
                {
                    e.ActionSettings[REPOSITORY_DISPLAY_VALUE_FORMAT].Visible = true;
                    e.ActionSettings[REPOSITORY_HIDDEN_VALUE_FORMAT].Visible = true;
                }
                else
                {
                    e.ActionSettings[REPOSITORY_DISPLAY_VALUE_FORMAT].Visible = false;
                    e.ActionSettings[REPOSITORY_HIDDEN_VALUE_FORMAT].Visible = false;
                }


                if (e.ActionSettings[BROWSE_CABINETS].ValueAsBoolean(false))
                {
                    e.ActionSettings[CABINET_DISPLAY_VALUE_FORMAT].Visible = true;
                    e.ActionSettings[CABINET_HIDDEN_VALUE_FORMAT].Visible = true;
                }
                else
                {
                    e.ActionSettings[CABINET_DISPLAY_VALUE_FORMAT].Visible = false;
                    e.ActionSettings[CABINET_HIDDEN_VALUE_FORMAT].Visible = false;
                }

                if (e.ActionSettings[BROWSE_WORKSPACES].ValueAsBoolean(false))
                {
                    e.ActionSettings[WORKSPACE_DISPLAY_VALUE_FORMAT].Visible = true;
                    e.ActionSettings[WORKSPACE_HIDDEN_VALUE_FORMAT].Visible = true;
                }
                else
                {
                    e.ActionSettings[WORKSPACE_DISPLAY_VALUE_FORMAT].Visible = false;
                    e.ActionSettings[WORKSPACE_HIDDEN_VALUE_FORMAT].Visible = false;
                }

                if (e.ActionSettings[BROWSE_FOLDERS].ValueAsBoolean(false))
                {
                    e.ActionSettings[FOLDER_DISPLAY_VALUE_FORMAT].Visible = true;
                    e.ActionSettings[FOLDER_HIDDEN_VALUE_FORMAT].Visible = true;
                }
                else
                {
                    e.ActionSettings[FOLDER_DISPLAY_VALUE_FORMAT].Visible = false;
                    e.ActionSettings[FOLDER_HIDDEN_VALUE_FORMAT].Visible = false;
                }
            }
            catch (Exception ex)
            {
                // Errors here are logged and shown; pairs already handled before the failure keep
                // their new visibility.
                e.Context.Logger.LogWarning(ex, ex.Message);
                e.Context.LogUserErrorMessage($"OnInitialisedForEdit Ex: {ex.Message}");
            }
        }
    }
}

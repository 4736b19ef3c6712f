/*
 * Lets a KFI field browse the server's collections and files and writes the chosen item's handle
 * string into the field. SettingDefinitions declares the field's action check boxes, a
 * parent-collection browse setting, a return-type list and a hidden form position. It also hooks
 * OnBrowseSetting so the parent collection can be picked interactively while the field is being
 * configured. At browse time, ShowBrowseDialog reads those settings back through LoadSettings and
 * asks the user to pick one action when more than one is enabled. It then derives a caption and
 * format flag from that action, builds the browse options, and opens the browse form with a client
 * from the shared Connector.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PriraTor.Connectors.DocuShare.Common;
using PriraTor.Connectors.DocuShare.Library;
using PriraTor.Connectors.DocuShare.UI.Forms;
using PriraTor.Connectors.Sdk;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.UI;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.DocuShare.Client.Actions;

/// <summary>
/// Registered by Connector as an IKfiBrowse action; each instance keeps the connector that created
/// it so it can open a server client whenever a dialog needs one.
/// </summary>
internal class DocumentAndCollectionBrowseProvider : IKfiBrowse
{
    #region Constants
    /// <summary>
    /// Setting ids shared by SettingDefinitions, which creates the settings, and LoadSettings,
    /// which reads them back through the indexer; an id changed in one place but not the other
    /// would look up a different setting.
    /// </summary>
    private const string PREPEND_FILE = "PrependFile";
    private const string APPEND_FILE = "AppendFile";
    private const string REPLACE_FILE = "ReplaceFile";
    private const string BROWSE_FOLDER = "BrowseFolder";
    private const string CREATE_FOLDER = "CreateFolder";
    private const string SEARCH_RETURN_TYPE = "SearchReturnType";
    private const string PARENT_FOLDER = "ParentFolder";
    private const string FORM_POSITION = "FormPosition";
    /// <summary>
    /// These two display strings are both the list options and the keys
    /// SearchFormReturnTypeFromName matches, so any change of wording must be made in both roles at
    /// once.
    /// </summary>
    private const string SELECTED_OBJECT_ONLY = "Selected Object Only";
    private const string SELECTED_OBJECT_AND_PARENT = "Selected Object + Parent Folder";
    #endregion

    private static readonly string[] SEARCH_RETURN_TYPES =
    {
        SELECTED_OBJECT_ONLY,
        SELECTED_OBJECT_AND_PARENT
    };

    private readonly Connector _connector;

    public DocumentAndCollectionBrowseProvider(Connector connector)
    {
        _connector = connector;
    }

    /// <summary>
    /// OnBrowseSetting is hooked before the settings are added, so the Parent Collection browse
    /// button opens the collection picker; the method returns true after adding the definitions.
    /// </summary>
    public bool SettingDefinitions(IContext context, ISettings kfi_field_settings)
    {
        kfi_field_settings.SettingBrowsing += OnBrowseSetting;

        kfi_field_settings.AddCheckBoxSetting(BROWSE_FOLDER, "Create new file in an existing collection only", "Display a DocuShare File New button during KFI for this field");
        kfi_field_settings.AddCheckBoxSetting(CREATE_FOLDER, "Create new file in an existing or new collection", "Display a DocuShare Create Collection button during KFI for this field");
        kfi_field_settings.AddCheckBoxSetting(PREPEND_FILE, "Prepend File", "Check this option to select a file to be Prepended");
        kfi_field_settings.AddCheckBoxSetting(APPEND_FILE, "Append File", "Check this option to select a file to be Appended");
        kfi_field_settings.AddCheckBoxSetting(REPLACE_FILE, "Replace File", "Check this option to select a file to be Replaced");

        // The stored value has the form 'handle || title', which
        // SplitParentCollectionNameAndHandle later splits and which OnBrowseSetting writes in the
        // same order.
        kfi_field_settings.AddBrowseSetting(PARENT_FOLDER, "Parent Collection", "Start At Parent Collection (handle || desc)");
        kfi_field_settings.AddListSetting(SEARCH_RETURN_TYPE, "Search type", "Enter the parent collection details in format 'handle || description' (e.g. Collection-10 || Test Folder), or leave blank to default to top level", default_value: SELECTED_OBJECT_AND_PARENT, options: SEARCH_RETURN_TYPES);

        // Hidden from the user; ShowBrowseDialog passes this setting to the window manager as the
        // position for both of its dialogs.
        kfi_field_settings.AddTextSetting(FORM_POSITION, "Form Position", "");
        kfi_field_settings[FORM_POSITION].Visible = false;

        return true;
    }

    /// <summary>
    /// Turns the saved field settings into a typed object. Checked actions are added in a fixed
    /// order: existing collection, create collection, replace, prepend, append. That is the order
    /// the action chooser receives, and its first entry is the one used when only one is checked.
    /// Throws if the Search type value is not one of the two known options.
    /// </summary>
    public static DocumentAndCollectionBrowseProviderSettings LoadSettings(ISettings action_settings)
    {
        var browse_actions = new List<FieldBrowseActions>();

        if (action_settings[BROWSE_FOLDER].Checked)
        {
            browse_actions.Add(FieldBrowseActions.ExistingCollection);
        }

        if (action_settings[CREATE_FOLDER].Checked)
        {
            browse_actions.Add(FieldBrowseActions.CreateCollection);
        }

        if (action_settings[REPLACE_FILE].Checked)
        {
            browse_actions.Add(FieldBrowseActions.ReplaceFile);
        }

        if (action_settings[PREPEND_FILE].Checked)
        {
            browse_actions.Add(FieldBrowseActions.PrependFile);
        }

        if (action_settings[APPEND_FILE].Checked)
        {
            browse_actions.Add(FieldBrowseActions.AppendFile);
        }

        var (parentCollectionName, parentCollectionHandle) = SplitParentCollectionNameAndHandle(action_settings[PARENT_FOLDER].Value!);

        return new DocumentAndCollectionBrowseProviderSettings()
        {
            FormPosition = action_settings[FORM_POSITION],
            SearchReturnType = SearchFormReturnTypeFromName(action_settings[SEARCH_RETURN_TYPE].Value!),
            BrowseActions = browse_actions,
            ParentCollectionName = parentCollectionName,
            ParentCollectionHandle = parentCollectionHandle
        };
    }

    /// <summary>
    /// Splits on every '||' but reads only the first two parts, trimmed. For example,
    /// 'Collection-10 || Test Folder' gives handle 'Collection-10' and name 'Test Folder', and any
    /// text after a second '||' is ignored. An empty value, or one without '||', leaves both null,
    /// so the browse form gets no root collection.
    /// </summary>
    private static (string? Name, string? Handle) SplitParentCollectionNameAndHandle(string parent_collection)
    {
        string? parentCollectionName = null;
        string? parentCollectionHandle = null;

        if (!string.IsNullOrEmpty(parent_collection))
        {
            if (parent_collection.Contains("||"))
            {
                var parts = parent_collection.Split(new[] { "||" }, StringSplitOptions.None);
                parentCollectionHandle = parts.ElementAt(0).Trim();
                parentCollectionName = parts.ElementAt(1).Trim();
            }
        }
        
        return (parentCollectionName, parentCollectionHandle);
    }

    /// <summary>
    /// Maps the stored list text back to the enum; matching is exact and case-sensitive, so any
    /// other text, including an empty value, throws, and ShowBrowseDialog reports that as an error.
    /// </summary>
    private static SearchFormReturnType SearchFormReturnTypeFromName(string return_type)
    {
        return return_type switch
        {
            SELECTED_OBJECT_AND_PARENT => SearchFormReturnType.SelectedObjectAndParent,
            SELECTED_OBJECT_ONLY => SearchFormReturnType.SelectedObjectOnly,
            _ => throw new Exception("Invalid search form return type"),
        };
    }

    /// <summary>
    /// Fields using this browser store only the visible value, so no hidden data is reported.
    /// </summary>
    public ActionResult FieldReturnsHiddenData(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out bool returns_hidden_data)
    {
        returns_hidden_data = false;

        return ActionResult.Success;
    }

    /// <summary>
    /// The field is always treated as plain text.
    /// </summary>
    public ActionResult GetKfiFieldType(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out KfiFieldTypes field_type)
    {
        field_type = KfiFieldTypes.Text;

        return ActionResult.Success;
    }

    /// <summary>
    /// Chooses the dialog caption and the format flag that ShowBrowseDialog passes to the selected
    /// item's GetHandleString. Both collection actions share one caption and flag, and an action
    /// not listed here leaves both empty.
    /// </summary>
    private (string FormCaption, string FormatString) SetCaption(FieldBrowseActions browse_action)
    {
        var form_caption = "";
        var format_string = "";

        switch (browse_action)
        {
            case FieldBrowseActions.ReplaceFile:
                form_caption = "Select DocuShare File to Replace";
                format_string = "-rf";
                break;
            case FieldBrowseActions.PrependFile:
                form_caption = "Select DocuShare File to Prepend To";
                format_string = "-pf";
                break;
            case FieldBrowseActions.AppendFile:
                form_caption = "Select DocuShare File to Append To";
                format_string = "-af";
                break;
            case FieldBrowseActions.ExistingCollection:
            case FieldBrowseActions.CreateCollection:
                form_caption = "Select DocuShare Collection";
                format_string = "-cf";
                break;
        }

        return (form_caption, format_string);
    }

    /// <summary>
    /// Copies the parent collection and return type from the settings, then sets what the browse
    /// form may pick. Collection actions allow only collections, with creation only for
    /// CreateCollection, and file actions allow only files. An action not listed leaves the three
    /// flags at their defaults.
    /// </summary>
    private BrowseCollectionsParams SetBrowseOption(DocumentAndCollectionBrowseProviderSettings settings, FieldBrowseActions browse_action, string form_caption)
    {
        var browse_options = new BrowseCollectionsParams()
        {
            FormCaption = form_caption,
            RootCollectionHandle = settings.ParentCollectionHandle,
            RootCollectionTitle = settings.ParentCollectionName,
            SearchFormReturnType = settings.SearchReturnType
        };

        switch (browse_action)
        {
            case FieldBrowseActions.CreateCollection:
                browse_options.CanSelectCollections = true;
                browse_options.CanCreateCollections = true;
                browse_options.CanSelectFiles = false;
                break;
            case FieldBrowseActions.ExistingCollection:
                browse_options.CanSelectCollections = true;
                browse_options.CanCreateCollections = false;
                browse_options.CanSelectFiles = false;
                break;
            case FieldBrowseActions.PrependFile:
            case FieldBrowseActions.AppendFile:
            case FieldBrowseActions.ReplaceFile:
                browse_options.CanSelectCollections = false;
                browse_options.CanCreateCollections = false;
                browse_options.CanSelectFiles = true;
                break;
        }

        return browse_options;
    }

    /// <summary>
    /// Loads the settings, picks one action, opens the browse form and writes the result into
    /// display_values[0], so the list must already hold at least one entry. Cancelling either
    /// dialog returns Cancel. A failed client creation or any exception returns Error, the latter
    /// after being logged and shown to the user.
    /// </summary>
    public ActionResult ShowBrowseDialog(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values)
    {
        try
        {
            var settings = LoadSettings(kfi_field_settings);

            // With exactly one checked action this is the one used; the chooser appears only when
            // two or more are checked.
            var browse_action = settings.BrowseActions.FirstOrDefault();
            if (settings.BrowseActions.Count > 1)
            {
                using var save_action_form = new SaveAction_Form(settings.BrowseActions);
                context.Logger.LogInformation("Showing Save Action form");

                if (context.GetService<IWindowManager>().ShowDialog(save_action_form, settings.FormPosition, context.OwnerWindowHandle) == System.Windows.Forms.DialogResult.OK)
                {
                    browse_action = save_action_form.SelectedItem;
                }
                else
                {
                    return ActionResult.Cancel;
                }
            }

            // The caption and flag both depend on the chosen action, so they are derived only
            // after the chooser has closed.
            var (form_caption, format_string) = SetCaption(browse_action);
            var options = SetBrowseOption(settings, browse_action, form_caption);

            // A new connected client is made for each browse; when this fails, CreateClient has
            // already logged the status or exception.
            if (!_connector.CreateClient(context, connection_settings, out var web_client))
            {
                return ActionResult.Error;
            }

            using var browse_form = new BrowseCollections_Form(context.Logger, web_client, options);
            context.Logger.LogInformation("Showing Browse Collections form");

            if (context.GetService<IWindowManager>().ShowDialog(browse_form, settings.FormPosition, context.OwnerWindowHandle) == System.Windows.Forms.DialogResult.OK)
            {
                context.Logger.LogInformation("Item returned = " + browse_form.SelectedItem.Handle);

                // Only the visible value is set and hidden_values is left untouched, in line with
                // FieldReturnsHiddenData reporting no hidden data.
                display_values[0] = browse_form.SelectedItem.GetHandleString(format_string);

                return ActionResult.Success;
            }
            else
            {
                return ActionResult.Cancel;
            }
        }
        catch (Exception ex)
        {
            context.Logger.LogWarning(ex, ex.ToString());
            context.LogUserErrorMessage("ShowBrowseDialog Ex: " + ex.Message);
            return ActionResult.Error;
        }
    }

    /// <summary>
    /// Handles the Browse button on the field settings and reacts only to Parent Collection. It
    /// opens the collection picker with creation allowed and no root collection, then stores the
    /// choice as 'handle || title' so LoadSettings can split it again. Failing to connect, or
    /// closing the form without OK, sets Cancel instead of a new value.
    /// </summary>
    private void OnBrowseSetting(object? sender, SettingBrowsingEventArgs e)
    {
        if (e.CurrentSetting.Id == PARENT_FOLDER)
        {
            var options = new BrowseCollectionsParams()
            {
                FormCaption = "Select Parent Collection",
                CanCreateCollections = true,
                CanSelectCollections = true,
                SearchFormReturnType = SearchFormReturnType.SelectedObjectOnly
            };

            if (!_connector.CreateClient(e.Context, e.ConnectionSettings, out var web_client))
            {
                e.Cancel = true;
                return;
            }

            using var browse_form = new BrowseCollections_Form(e.Context.Logger, web_client, options);
            e.Context.Logger.LogInformation("Showing Browse Collections form");

            // Unlike ShowBrowseDialog, this dialog is shown directly rather than through the
            // window manager, so the stored form position is not applied here.
            if (browse_form.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                var selectedItem = browse_form.SelectedItem;
                e.NewValue = selectedItem.Handle + " || " + selectedItem.Title;
            }
            else
            {
                e.Cancel = true;
            }
        }
    }
}

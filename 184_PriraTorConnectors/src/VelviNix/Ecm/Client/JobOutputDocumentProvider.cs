/*
 * Defines an output-document action for an ECM connector, covering both its settings and its
 * interactive run. SettingDefinitions registers three visible settings and four hidden text
 * settings, and hooks a browse handler that lets the user pick a search profile from the
 * connection's document schema. OutputDocument reads those same keys through LoadSettings, creates
 * a client, loads the schema and resolves the optional search profile. It then shows a modal form
 * that starts from the previous document reference. On OK it writes the form's state back into the
 * hidden settings and fills the document references with the chosen document and set IDs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.UI;
using PriraTor.Connectors.VelviNix.Ecm.UI.Forms;
using PriraTor.Connectors.VelviNix.Ecm.Common;
using PriraTor.Connectors.VelviNix.Ecm.Settings;
using PriraTor.Connectors.VelviNix.Ecm.Utils;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.VelviNix.Ecm.Client;

internal class JobOutputDocumentProvider : IActionProvider, IJobOutputDocument
{
    /// <summary>
    /// Setting keys shared by SettingDefinitions, LoadSettings, SaveFormSettings and the browse
    /// handler, so a renamed key must change in one place only.
    /// </summary>
    private const string SEARCH_PROFILE = "SearchProfile";
    private const string UPLOAD_CHUNK_SIZE = "UploadChunkSize";
    private const string RETURN_ID = "ReturnId";
    private const string FORM_POSITION = "FormPosition";
    private const string SAVED_DOCUMENT_SEARCHES = "SavedDocumentSearches";
    private const string SAVED_INDEX_SEARCHES = "SavedIndexSearches";
    private const string LAST_INDEX_SEARCH_VIEW_NAME = "LastIndexSearchViewName";

    /// <summary>
    /// Display strings offered for the chunk-size list; LoadSettings turns the selected string into
    /// an int through Converters.GetUploadChunkSizeFromParameters.
    /// </summary>
    private static readonly string[] UPLOAD_CHUNK_SIZES = [ "256 KB", "512 KB", "1 MB", "2 MB" ];

    public JobOutputDocumentProvider(IClientConnector connector) => _connector = connector;

    private readonly IClientConnector _connector;

    /// <summary>
    /// Registers every key that LoadSettings and SaveFormSettings later index, so a key added there
    /// must also be registered here.
    /// </summary>
    public bool SettingDefinitions(
        IContext context,
        ISettings output_settings)
    {
        output_settings.AddBrowseSetting(
            SEARCH_PROFILE,
            "Search Profile",
            "Select the search profile to use when searching for indexes, or leave blank to show all views.");

        output_settings.AddListSetting(
            UPLOAD_CHUNK_SIZE,
            "Upload Chunk Size",
            "The upload chunk size to use when uploading files to ECM using the CMIS connector.",
            editMode: ConnectorEditModes.Editable,
            defaultValue: "512 KB",
            values: UPLOAD_CHUNK_SIZES);

        output_settings.AddListSetting(
            RETURN_ID,
            "Return ID",
            "Specify the type of ID that should be used to populate the <<DOCID>> placeholder.",
            editMode: ConnectorEditModes.Editable,
            defaultValue: "Document",
            values: DocumentReferenceTypeNames.All());

        // These four settings carry no label and are hidden below; they only hold the form's
        // window position and serialised search state between runs.
        output_settings.AddTextSetting(FORM_POSITION, "", "");
        output_settings.AddTextSetting(SAVED_DOCUMENT_SEARCHES, "", "");
        output_settings.AddTextSetting(SAVED_INDEX_SEARCHES, "", "");
        output_settings.AddTextSetting(LAST_INDEX_SEARCH_VIEW_NAME, "", "");

        output_settings[FORM_POSITION].Visible = false;
        output_settings[SAVED_DOCUMENT_SEARCHES].Visible = false;
        output_settings[SAVED_INDEX_SEARCHES].Visible = false;
        output_settings[LAST_INDEX_SEARCH_VIEW_NAME].Visible = false;

        // The lambda captures _connector because OnBrowseSetting is static and receives the
        // connector explicitly.
        output_settings.SettingBrowsing += (_, e) => OnBrowseSetting(_connector, e);

        return true;
    }

    /// <summary>
    /// FormPosition is taken as the ISetting object itself rather than its Value, because the whole
    /// setting is passed to ShowDialog. The saved searches go through the OrNull deserialiser
    /// together with the logger.
    /// </summary>
    private static JobOutputDocumentProviderSettings LoadSettings(
        ILogger logger,
        ISettings action_settings) =>
        new()
        {
            SearchProfile = action_settings[SEARCH_PROFILE].Value,
            UploadChunkSize =
                Converters.GetUploadChunkSizeFromParameters(action_settings[UPLOAD_CHUNK_SIZE].Value),
            ReturnDocumentReferenceType = action_settings[RETURN_ID].Value,

            FormPosition = action_settings[FORM_POSITION],
            FormSettings = new OutputFormSettings
            {
                SavedDocumentSearches = SavedIndexSearchSerialiser.DeserialiseOrNull(
                        logger, action_settings[SAVED_DOCUMENT_SEARCHES].Value),
                SavedIndexSearches = SavedIndexSearchSerialiser.DeserialiseOrNull(
                        logger, action_settings[SAVED_INDEX_SEARCHES].Value),
                LastIndexSearchViewName = action_settings[LAST_INDEX_SEARCH_VIEW_NAME].Value
            }
        };

    /// <summary>
    /// Writes back only the three form-state keys; FormPosition is not touched here.
    /// </summary>
    private static void SaveFormSettings(
        ILogger logger,
        ISettings action_settings,
        OutputFormSettings form_settings)
    {
        action_settings[SAVED_DOCUMENT_SEARCHES].Value = SavedIndexSearchSerialiser.SerialiseOrNull(
            logger, form_settings.SavedDocumentSearches);
        action_settings[SAVED_INDEX_SEARCHES].Value = SavedIndexSearchSerialiser.SerialiseOrNull(
            logger, form_settings.SavedIndexSearches);
        action_settings[LAST_INDEX_SEARCH_VIEW_NAME].Value = form_settings.LastIndexSearchViewName;
    }

    public ActionResult OutputDocument(
        IContext context,
        ISettings connection_settings,
        ISettings output_settings,
        string document_path,
        IDocumentReferenceCollection document_references,
        IDocumentInfo document_info)
    {
        try
        {
            // Settings are read before any connection work, and this happens inside the try, so a
            // throw while loading ends in the catch and returns Failure.
            var settings = LoadSettings(context.Logger, output_settings);

            // A client that cannot be created returns Failure without a user message from this
            // method.
            if (!_connector.CreateClient(context, connection_settings, out var ecm_client))
            {
                return ActionResult.Failure;
            }

            var ecm_settings = _connector.LoadDocumentSchemaOrNull(connection_settings);

            // Without a schema there are no search profiles and nothing to give the form, so the
            // action fails after telling both the log and the user.
            if (ecm_settings == null)
            {
                context.Logger.LogWarning("No document schema file found. " +
                    "Please configure the 'Document Schema' field in the Connection Properties and then try again.");
                context.LogUserErrorMessage("No document schema file found. " +
                    "Please configure the 'Document Schema' field in the Connection Properties and then try again.");
                return ActionResult.Failure;
            }

            // The IDs default to 0; document_id stays 0 when there is no previous reference or it
            // does not parse.
            var document_id = 0;
            var form_document_id = 0;
            var form_document_set_id = 0;

            SearchFormProfile? search_form_profile = null;

            if (!string.IsNullOrWhiteSpace(settings.SearchProfile))
            {
                context.Logger.LogInformation(
                    "Searching for search form profile: " + settings.SearchProfile);

                // A null profile list counts as empty. The match is the first case-insensitive one
                // under the current culture, so a setting of "invoices" finds a profile named
                // "Invoices".
                search_form_profile =
                    (ecm_settings.SearchFormProfiles ?? new List<SearchFormProfile>()).FirstOrDefault(
                        profile => profile.Name.Equals(settings.SearchProfile, StringComparison.CurrentCultureIgnoreCase));

                if (search_form_profile == null)
                {
                    // A named profile that is missing is an error rather than a fall-back to all
                    // views; the catch below turns it into Failure with the message.
                    throw new Exception("Search profile " + settings.SearchProfile + " does not exist");
                }
            }

            // Only the first previous reference is used. For example, "42" gives document_id 42,
            // while "abc" logs a warning and leaves 0, because TryParse sets its out value to 0 on
            // failure.
            if (context.PreviousDocumentReferences.Count > 0)
            {
                if (!int.TryParse(
                        context.PreviousDocumentReferences[0].InternalValue, out document_id))
                {
                    context.Logger.LogWarning(
                        $"Unable to parse previous document reference '{context.PreviousDocumentReferences[0].InternalValue}'");
                }
            }

            // The using declaration disposes the form when the method exits, after the dialog
            // result and the form's IDs have been read.
            using var form = new OutputDocument_Form(
                ecm_client,
                context,
                ecm_settings,
                settings.FormSettings,
                document_path,
                document_id,
                search_form_profile,
                settings.UploadChunkSize);

            context.Logger.LogInformation("Showing Output Document Form");
            var result = context
                .GetService<IWindowManager>()
                .ShowDialog(form, settings.FormPosition, context.OwnerWindowHandle);

            // Any result other than OK returns Ignore, and the form state is not saved.
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                form_document_id = form.DocumentId;
                form_document_set_id = form.DocumentSetId;

                // Saves settings.FormSettings, the same object handed to the form, so whatever
                // state it holds after the dialog is persisted.
                SaveFormSettings(context.Logger, output_settings, settings.FormSettings);

                context.Logger.LogInformation($"Updating document reference. DocID={form_document_id}, DocSetID={form_document_set_id}");
                // Both IDs are passed as strings together with the configured reference type; the
                // type decides which ID fills <<DOCID>>.
                document_references.Populate(settings.ReturnDocumentReferenceType, form_document_id.ToString(), form_document_set_id.ToString());

                return ActionResult.Success;
            }

            return ActionResult.Ignore;
        }
        catch (Exception ex)
        {
            // The full exception goes to the log, and only its message is shown to the user.
            context.Logger.LogWarning(ex, ex.ToString());
            context.LogUserErrorMessage("OutputDocument Ex: " + ex.Message);
            return ActionResult.Failure;
        }
    }

    /// <summary>
    /// Fills new_value with the user's choice, or sets cancel when the client cannot be created or
    /// the chooser does not return Success.
    /// </summary>
    private static void OnBrowseSearchProfileSetting(
        IClientConnector connector,
        IContext context,
        ISettings connection_settings,
        string current_value,
        ref string? new_value,
        ref bool cancel)
    {
        if (!connector.CreateClient(context, connection_settings, out var ecm_client))
        {
            cancel = true;
            return;
        }

        var settings = connector.LoadDocumentSchemaOrNull(connection_settings);

        context.Logger.LogInformation("Getting search form profile names");

        // A missing schema returns without setting cancel or new_value, so both keep the values
        // they came in with.
        if (settings == null)
        {
            context.Logger.LogWarning(
                "ECM settings File must be configured to perform this operation.");
            context.LogUserErrorMessage(
                "ECM settings file must be configured to perform this operation.");
            return;
        }

        // A null profile list yields an empty list of names for the chooser.
        var profile_names = (settings.SearchFormProfiles ?? new List<SearchFormProfile>()).Select(x => x.Name).ToList();

        context.Logger.LogInformation("Showing Choose From List Form");
        if (context
            .GetService<IFormTools>()
            .ShowChooseFromListForm(
                "Select Search Profile",
                "",
                profile_names,
                current_value,
                out var selected,
                ownerHandle: context.OwnerWindowHandle) == ActionResult.Success)
        {
            new_value = selected;
        }
        else
        {
            cancel = true;
        }
    }

    /// <summary>
    /// Properties cannot be passed by ref in C#, so NewValue and Cancel are copied into locals and
    /// written back afterwards. Settings other than the search profile get their original values
    /// back unchanged.
    /// </summary>
    private static void OnBrowseSetting(
        IClientConnector connector,
        SettingBrowsingEventArgs e)
    {
        try
        {
            var new_value = e.NewValue;
            var cancel = e.Cancel;

            if (e.CurrentSetting.Id == SEARCH_PROFILE)
            {
                OnBrowseSearchProfileSetting(
                    connector,
                    e.Context,
                    e.ConnectionSettings,
                    e.CurrentSetting.Value,
                    ref new_value,
                    ref cancel);
            }

            e.NewValue = new_value;
            e.Cancel = cancel;
        }
        catch (Exception ex)
        {
            e.Context.Logger.LogWarning(ex, ex.ToString());
            e.Context.LogUserErrorMessage("OnBrowseSetting Ex: " + ex.Message);

            // Any exception during browsing cancels the browse after it is logged and shown to the
            // user.
            e.Cancel = true;
        }
    }
}

/// <summary>
/// Values read by LoadSettings for a single OutputDocument run; FormSettings is the object shared
/// with the form and saved back on OK.
/// </summary>
internal record JobOutputDocumentProviderSettings
{
    public string SearchProfile { get; init; }
    public int UploadChunkSize { get; init; }
    public string ReturnDocumentReferenceType { get; init; }
    public OutputFormSettings FormSettings { get; init; }
    /// <summary>
    /// Holds the setting itself, not a string, because ShowDialog takes the setting object.
    /// </summary>
    public ISetting FormPosition { get; init; }
}

/*
 * Provides the import-documents action of an Outlook mailbox connector. SettingDefinitions
 * declares the job's settings and attaches a browse handler. At run time ImportDocumentsAsync
 * reads those settings into download options and gets a client from the connector. It can let the
 * user pick a subfolder, then expands folder placeholders in the filesystem subfolder and
 * downloads emails either through a selection form or directly. The browse handler serves the two
 * mailbox-folder browse settings, and the record at the end carries the three values this class
 * reads for itself.
 */
using PriraTor.Connectors.Microsoft.Office365.Outlook.Common;
using PriraTor.Connectors.Microsoft.Office365.Outlook.Types;
using PriraTor.Connectors.Microsoft.Office365.Outlook.UI.SelectEmails.Common;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Integrations.UI.BrowseWindow;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.Microsoft.Office365.Outlook.Client.Actions;

/// <summary>
/// The injected connector is the only source of Outlook clients, used both by the import run and by
/// the browse handler.
/// </summary>
class JobImportDocuments(Connector connector) : IJobImportDocuments
{
    /// <summary>
    /// These ids are shared by SettingDefinitions, which adds the settings, and LoadSettings, which
    /// reads them back, so changing one changes both.
    /// </summary>
    const string PROMPT_FOR_SUBFOLDER = "PromptForSubfolder";
    const string SELECT_EMAILS_PROPERTY_ID = "SelectEmailsToImport";

    /// <summary>
    /// The same prefix must be used when adding the browse window settings and when loading them,
    /// or LoadBrowseWindowSettings will not find what was stored.
    /// </summary>
    const string BROWSE_MAILBOXES_PREFIX = "BrowseMailboxes";

    /// <summary>
    /// Registers the browse handler and every setting of the action, then always returns true;
    /// LoadSettings and the indexer accesses further down depend on these ids existing.
    /// </summary>
    public bool SettingDefinitions(IContext context, ISettings import_document_settings)
    {
        // Without this subscription the browse buttons of SourceMailboxFolder and
        // MoveToMailboxFolder would have nothing here to open the mailbox browse window.
        import_document_settings.SettingBrowsing += OnBrowseSetting;

        import_document_settings.AddTextSetting("Mailbox", "Mailbox",
            "The user id or user principal name (e.g. invoices@company.example) of the mailbox to download emails from. Or leave blank for the authenticated user's mailbox (not available when using application permissions)");

        import_document_settings.AddBrowseSetting("SourceMailboxFolder", "Source Folder",
            "Select the mailbox folder to download emails from, default is Inbox",
            default_value: "inbox");

        import_document_settings.AddTextSetting("FilterExpression", "Filter Expression",
            "Specify the Filter Expression to include, for processing, emails which match the expression and exclude those which don't match the expression; leave blank for no Filtering",
            default_value: "");

        import_document_settings.AddCheckBoxSetting(PROMPT_FOR_SUBFOLDER, "Prompt for subfolder",
            "Prompt user to select subfolder to import emails from", "true", "false", false);

        import_document_settings.AddBrowseSetting("MoveToMailboxFolder", "Move to folder",
            "Select the mailbox folder to move the email to after processing, or leave blank to delete the email");

        // This checkbox decides, in ImportDocumentsAsync, whether emails go through the Select
        // Emails form or are downloaded without prompting.
        import_document_settings.AddCheckBoxSetting(SELECT_EMAILS_PROPERTY_ID, "Select emails to download",
            "Check to prompt the user for which email messages to process", "true", "false", false);

        import_document_settings.AddCheckBoxSetting("SelectEmailsIncrementalLoad",
            "Incrementally Load Emails",
            "Incrementally load emails in the Select Emails form when the user scrolls to the end of the list, otherwise preload all emails",
            "true", "false", true);

        import_document_settings.AddListSetting("DownloadAttachmentsFilter", "Download attachments filter",
            "Select 'Import Types Only' to only download file types this Job can import, otherwise select 'All' to download all file types",
            ConnectorEditModes.Required, DownloadAttachmentTypesConverter.ToName(DownloadAttachmentTypes.ImportTypesOnly),
            DownloadAttachmentTypesConverter.GetNames());

        import_document_settings.AddListSetting("SearchResultFilter", "Email search filter",
            "Optionally restrict email search results using this filter", ConnectorEditModes.Required, "None",
            EmailDownloadOptionsManager.SearchResultFilterMap.Keys);

        import_document_settings.AddTextSetting("DownloadCountLimit", "Download count limit",
            "Specify the maximum number of emails to display/download, default is 0 for unlimited",
            ConnectorTextBoxValidations.NumbersOnly, "0");

        import_document_settings.AddTextSetting("EmailDocumentBaseName", "Document basename",
            "Specify the base name to use when downloading the email or attachments (supported placeholders include <<Email:ToAddress>>, <<Email:Subject>>, <<Attachment:Base>>, and <<Attachment:Number>>)",
            default_value: "");

        import_document_settings.AddCheckBoxSetting("CreateEmailIndexFile", "Create index from headers",
            "Generate an XML index file from the email header that can be used to populate fields in KFI", "true",
            "false", false);

        // Both HTML-related settings name CreateEmailIndexFile as their dependency, tying them to
        // the index-file checkbox.
        import_document_settings.AddCheckBoxSetting("ConvertHtmlBodyToXml", "Convert HTML body to XML",
            "Convert HTML body to XML when inserting it into the XML index file", "true", "false", false,
            dependency_property_id: "CreateEmailIndexFile");

        import_document_settings.AddTextSetting("HtmlTagsToRemove", "HTML tags to remove",
            "Enter the name of the HTML tags to remove when converting the HTML body to XML (for example, \"img;br;script\")",
            default_value: "", dependency_property_id: "CreateEmailIndexFile");

        import_document_settings.AddCheckBoxSetting("CreateEmlFileFromEmail",
            "Generate .eml file from email",
            "Generates an .eml file from the email body and TIFF/PDF attachments", "true", "false", false);

        import_document_settings.AddTextSetting("FilesystemSubfolder", "Filesystem subfolder",
            "The subfolder to use in the Job's import directory, or leave blank to not use a subfolder",
            default_value: "");

        import_document_settings.AddCheckBoxSetting("MarkAsReadAfterMove", "Mark Email as Read after Move",
            "Marks Email as Read after moving between mailboxes", "true", "false", true);

        import_document_settings.AddCheckBoxSetting("DownloadNewestEmailsFirst", "Download Newest Emails First",
            "Download Newest Emails first if checked; otherwise, oldest first", "true", "false", false);

        import_document_settings.AddCheckBoxSetting("LoadSignedAttachments", "Load Signed Attachments",
            "Load Signed Attachments when Selecting an Email. WARNING: This will slow email selection.", "true",
            "false", false);

        // These five form-state settings are hidden below, and ImportDocumentsAsync builds
        // SelectEmailsSettings from the same settings collection and saves it back there after
        // selection.
        import_document_settings.AddTextSetting("SelectEmailsSplitterDistance",
            "Select Emails Form - Splitter Distance", default_value: "-1");
        import_document_settings.AddTextSetting("SelectEmailsSortOption", "Select Emails Form - Sort Option",
            default_value: "");
        import_document_settings.AddCheckBoxSetting("SelectEmailsSortAscending",
            "Select Emails Form - Sort Ascending", "", "true", "false", true);
        import_document_settings.AddTextSetting("SelectEmailsColumnWidths", "Select Emails Form - Column Widths",
            default_value: "");
        import_document_settings.AddTextSetting("SelectEmailsFormPosition", "Select Emails Form - Position",
            default_value: "");

        // Adds the browse window settings under BROWSE_MAILBOXES_PREFIX; LoadSettings reads them
        // with the same prefix.
        import_document_settings.AddBrowseWindowSettings(BROWSE_MAILBOXES_PREFIX);


        // hide select email form settings
        import_document_settings["SelectEmailsSplitterDistance"].Visible = false;
        import_document_settings["SelectEmailsSortOption"].Visible = false;
        import_document_settings["SelectEmailsSortAscending"].Visible = false;
        import_document_settings["SelectEmailsColumnWidths"].Visible = false;
        import_document_settings["SelectEmailsFormPosition"].Visible = false;

        return true;
    }

    /// <summary>
    /// Copies the two checkbox states and the browse window settings into an immutable record; the
    /// indexer lookups assume SettingDefinitions has already added these ids.
    /// </summary>
    private static JobImportDocumentsSettings LoadSettings(ISettings action_settings)
    {
        return new JobImportDocumentsSettings
        {
            PromptForSubfolder = action_settings[PROMPT_FOR_SUBFOLDER].Checked,
            SelectEmailsToImport = action_settings[SELECT_EMAILS_PROPERTY_ID].Checked,
            BrowseWindowSettings = action_settings.LoadBrowseWindowSettings(BROWSE_MAILBOXES_PREFIX)
        };
    }

    public async Task<Sdk.Client.Actions.Import.ImportedDocumentsResult> ImportDocumentsAsync(IContext context,
        ISettings connection_settings, ISettings import_documents_settings, IEnumerable<string> files_to_import,
        IEnumerable<string> files_to_delete, string target_folder,
        CancellationToken cancellation_token = new CancellationToken())
    {
        try
        {
            var settings = LoadSettings(import_documents_settings);
            // The rest of the run works on this options record, replacing fields in copies rather
            // than rereading settings.
            var download_options = EmailDownloadOptionsManager.From(context, import_documents_settings, files_to_import);

            var client_result = connector.CreateClient(context, connection_settings);
            // CreateClient returns a tuple of status, client and error message; any non-success
            // status ends the import at once with that status and message.
            if (client_result.Item1 != ActionProviderResult.Success) return new Sdk.Client.Actions.Import.ImportedDocumentsResult { Result=client_result.Item1, ErrorMessage=client_result.Item3 };

            // The null-forgiving operator relies on a successful status always coming with a
            // client.
            var outlook_client = client_result.Item2!;
            var mailbox_client = outlook_client.GetMailboxClient(download_options.MailboxId);

            if (settings.PromptForSubfolder)
                try
                {
                    var folders = await mailbox_client.GetMailboxFoldersAsync(download_options.SourceFolderId, cancellation_token);
                    // A failed folder listing is shown to the user only when it was not a
                    // cancellation; either way the listing's own outcome becomes the import
                    // result.
                    if (!folders.Success) { if (!folders.Cancelled) { context.LogUserErrorMessage(folders.ErrorMessage); } return folders.ToImportedDocumentsResult(); }
                    var folder_ids = folders.Value.Select(x => x.Id).ToList();
                    var folder_names = folders.Value.Select(x => x.DisplayName!).ToList();

                    if (context.GetService<PriraTor.Connectors.Sdk.UI.IFormTools>().ShowChooseFromListForm(
                                "Select Subfolder", "", folder_names, null, false, out var indices, "",
                                context.OwnerWindowHandle ) == ActionResult.Accept)
                    {
                        // Only the first chosen index is used; the id and name lists come from the
                        // same sequence in the same order, so an index picks the matching id, e.g.
                        // index 2 gives the third folder's id and name.
                        var index = indices.First();
                        var id = folder_ids[index];
                        var name = folder_names[index];

                        context.Logger.LogInformation($"Setting Mailbox = Id: '{id}', Name: '{name}'");
                        // The with expression makes a copy carrying the chosen folder id, so the
                        // ancestor lookup and download below use the subfolder instead of the
                        // configured source folder.
                        download_options = download_options with { SourceFolderId = id };
                    }
                    else
                    {
                        context.Logger.LogInformation("User cancelled subfolder prompt");
                        // Declining the list ends the whole import as cancelled, before any email
                        // is fetched.
                        return Sdk.Client.Actions.Import.ImportedDocumentsResult.Cancel();
                    }
                }
                catch (Exception ex)
                {
                    // This inner catch covers only the subfolder prompt, turning its failures into
                    // an error result before the folder path or download are reached.
                    context.LogUserErrorMessage("Get subfolders failed. Error=" + ex.Message);
                    return Sdk.Client.Actions.Import.ImportedDocumentsResult.Error(ex.Message);
                }

            // Runs after any subfolder choice, so the placeholders are filled from the folder
            // actually being imported.
            var ancestors_result =
                await mailbox_client.GetMailboxFolderAncestorsAndSelfAsync(download_options.SourceFolderId,
                    cancellation_token);
            // A failed ancestor lookup stops the import and becomes the result without a user
            // message here.
            if (!ancestors_result.Success) return ancestors_result.ToImportedDocumentsResult();
            var replacer = new MailboxPlaceholderReplacer(ancestors_result.Value!);
            // Placeholders in the filesystem subfolder are replaced from the folder chain, with a
            // backslash passed as the second argument; the result again replaces the options copy.
            download_options =
                download_options with
                { FilesystemSubfolder = replacer.Replace(download_options.FilesystemSubfolder, @"\") };

            ImportItems result;
            if (settings.SelectEmailsToImport)
            {
                var form_settings = SelectEmailsSettings.From(import_documents_settings);
                result = await ClientUtils.SelectAndDownloadEmailsAsync(context, mailbox_client, download_options,
                    form_settings, target_folder, cancellation_token);

                context.Logger.LogInformation("Saving Select Emails form settings");
                // Save runs whatever result the selection returned, so form layout changes are
                // written back even when the user cancels.
                form_settings.Save(import_documents_settings);
            }
            else
            {
                // ConfigureAwait(false) lets the continuation run on any thread; nothing after it
                // touches UI.
                result = await ClientUtils.DownloadAvailableEmailsAsync(context, mailbox_client, download_options,
                    target_folder, cancellation_token).ConfigureAwait(false);
            }

            // Only Accept, Cancel and Unauthorised map to their own results; every other
            // ActionResult becomes a generic download error.
            return result.Result switch
            {
                ActionResult.Accept => Sdk.Client.Actions.Import.ImportedDocumentsResult.Accept(),
                ActionResult.Cancel => Sdk.Client.Actions.Import.ImportedDocumentsResult.Cancel(),
                ActionResult.Unauthorised => Sdk.Client.Actions.Import.ImportedDocumentsResult.Unauthorised(),
                _ => Sdk.Client.Actions.Import.ImportedDocumentsResult.Error("Download available emails failed")
            };
        }
        catch (Exception ex)
        {
            // The outer catch logs the full exception as a warning, shows its message to the user
            // and returns it as an error result.
            context.Logger.LogWarning(ex, ex.ToString());
            context.LogUserErrorMessage("ImportDocumentsAsync Ex: " + ex.Message);
            return Sdk.Client.Actions.Import.ImportedDocumentsResult.Error(ex.Message);
        }
    }

    /// <summary>
    /// Handles browse clicks for this action's settings; only a folder browse that completes
    /// without an exception leaves e.Cancel unset.
    /// </summary>
    private void OnBrowseSetting(object? sender, SettingBrowsingEventArgs e)
    {
        try
        {
            var settings = LoadSettings(e.ActionSettings);

            // If no client can be created the browse is cancelled without any user message from
            // this handler.
            if (!connector.CreateClient(e.Context, e.ConnectionSettings, out var outlook_client))
            {
                e.Cancel = true;
                return;
            }

            var key = e.CurrentSetting.Id;
            switch (key)
            {
                case "SourceMailboxFolder":
                case "MoveToMailboxFolder":
                {
                    // The mailbox comes straight from the Mailbox setting as it stands in the
                    // edited settings, since download options are not built when browsing.
                    var mailbox_id = e.ActionSettings["Mailbox"].Value!;
                    var mailbox_client = outlook_client.GetMailboxClient(mailbox_id);
                    ClientUtils.BrowseMailboxes(e, mailbox_client, settings.BrowseWindowSettings);
                    // Returning here skips the cancel at the end; a failure inside BrowseMailboxes
                    // would instead reach the catch and then the cancel.
                    return;
                }
            }
        }
        catch (Exception ex)
        {
            e.Context.Logger.LogWarning(ex, ex.ToString());
            e.Context.LogUserErrorMessage("OnBrowseSetting Ex: " + ex.Message);
        }

        // Reached for any other setting id and after an exception, so those browse requests are
        // always cancelled.
        e.Cancel = true;
    }
}


/// <summary>
/// Filled only by LoadSettings; the init-only properties keep the values fixed for the rest of one
/// import run or browse.
/// </summary>
record JobImportDocumentsSettings
{
    public bool PromptForSubfolder { get; init; }
    public bool SelectEmailsToImport { get; init; }
    public IBrowseWindowSettings BrowseWindowSettings { get; init; }
}

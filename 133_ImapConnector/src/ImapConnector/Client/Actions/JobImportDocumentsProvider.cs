/*
 * Imports emails from an IMAP server into a job's target folder, and defines the job settings that
 * control that import. ImportDocumentsAsync reads the connection and import settings into an
 * EmailDownloadOptions and opens one ImapSession. If configured, it lets the user pick a subfolder
 * below the configured mailbox and then resolves the mailbox-dependent placeholders again. It then
 * hands the session to either the interactive select-and-download helper or the unattended
 * download helper. SettingDefinitions registers every setting, including hidden ones that keep the
 * Select Emails form's layout, and attaches OnSettingBrowsing, which lists the server's mailboxes
 * when the user browses either mailbox setting.
 */
using System.Windows.Forms;
using Microsoft.Extensions.Logging;
using ImapConnector.Forms;
using ImapConnector.Imap;
using ImapConnector.Types;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Client.Actions.Bind;
using PriraTor.Connectors.Sdk.Client.Actions.Import;
using PriraTor.Connectors.Sdk.Client.Actions.Index;
using PriraTor.Connectors.Sdk.Client.Actions.Job;
using PriraTor.Connectors.Sdk.Client.Actions.Template;
using PriraTor.Connectors.Sdk.Client.Actions.Template.Part;
using PriraTor.Connectors.Sdk.Extensions;
using PriraTor.Connectors.Sdk.UI;
using WindowPosition = PriraTor.Connectors.Sdk.UI.WindowPosition;

namespace ImapConnector.Client.Actions
{
    /// <inheritdoc /> 
    internal class JobImportDocumentsProvider : IJobImportDocuments
    {
        /// <summary>
        /// Each id is the key used both to add a setting in SettingDefinitions and to look it up in
        /// the parse methods, so the two uses must stay identical.
        /// </summary>
        private const string MAILBOX_PROPERTY_ID = "Mailbox";
        private const string PROMPT_FOR_SUBFOLDER = "PromptForSubfolder";
        private const string MOVE_TO_MAILBOX_PROPERTY_ID = "MoveToMailbox";
        private const string EMAIL_DOWNLOAD_LIMIT_ID = "DownloadCountLimit";
        private const string DOWNLOAD_ATTACHMENTS_FILTER_ID = "DownloadAttachmentsFilter";
        private const string SELECT_EMAILS_PROPERTY_ID = "SelectEmailsToImport";
        private const string EMAIL_DOCUMENT_BASE_NAME_ID = "EmailDocumentBaseName";
        private const string CREATE_XML_PROPERTY_ID = "CreateEmailIndexFile";  
        private const string CONVERT_HTML_BODY_TO_XML_PROPERTY_ID = "ConvertHtmlBodyToXml";
        private const string HTML_TAGS_TO_REMOVE_PROPERTY_ID = "HtmlTagsToRemove";
        private const string CREATE_EML_PROPERTY_ID = "CreateEmlFileFromEmail";  
        private const string SEARCH_RESULT_FILTER = "SearchResultFilter";
        private const string FILESYSTEM_SUBFOLDER = "FilesystemSubfolder";
        private const string SELECT_EMAILS_SPLITTER_DISTANCE_ID = "SelectEmailsSplitterDistance";
        private const string SELECT_EMAILS_SORT_COLUMN = "SelectEmailsSortColumn";  
        private const string SELECT_EMAILS_SORT_ASCENDING = "SelectEmailsSortAscending";  
        private const string SELECT_EMAILS_COLUMN_WIDTHS = "SelectEmailsColumnWidths";  
        private const string SELECT_EMAILS_FORM_POSITION = "SelectEmailsFormPosition";
        /// <summary>
        /// These strings are both the choices shown in the search filter list and the keys of
        /// _searchResultFilterMap.
        /// </summary>
        private const string SEARCH_RESULT_FITLER_NONE = "None";
        private const string SEARCH_RESULT_FITLER_HAS_ATTACHMENTS = "Has Attachments";
        private const string SEARCH_RESULT_FITLER_NO_ATTACHMENTS = "No Attachments";

        /// <summary>
        /// ParseEmailDownloadOptions indexes this map directly with the stored list value. A value
        /// outside these three keys throws KeyNotFoundException, which the outer catch in
        /// ImportDocumentsAsync turns into an error result.
        /// </summary>
        private static readonly Dictionary<string, EmailSearchFilter> _searchResultFilterMap = new Dictionary<string, EmailSearchFilter> {
            { SEARCH_RESULT_FITLER_NONE, EmailSearchFilter.None },
            { SEARCH_RESULT_FITLER_HAS_ATTACHMENTS, EmailSearchFilter.HasAttachments },
            { SEARCH_RESULT_FITLER_NO_ATTACHMENTS, EmailSearchFilter.NoAttachments }
        };

        /// <inheritdoc />
        public async Task<ImportedDocumentsResult> ImportDocumentsAsync(IContext context, ISettings connection_settings, ISettings import_documents_settings, IEnumerable<string> files_to_import, IEnumerable<string> files_to_delete, string target_folder, CancellationToken cancellation_token = default)
        {
            // The outer try turns any exception, including one from parsing settings, into an
            // Error result. OperationCanceledException is caught first, so cancellation yields
            // Cancel instead.
            try
            {
                var email_connection_options = Connector.ParseConnectionSettings(context, connection_settings);
                // Mailbox-dependent values are computed here from the configured mailbox and
                // computed again if the user later picks a subfolder.
                var email_download_options = ParseEmailDownloadOptions(context, import_documents_settings, files_to_import);

                // Set by one of the two download branches; the null-conditional checks below still
                // treat a null result as a failure.
                ClientResult<ImportItems> result = null;

                // One session serves both the subfolder prompt and the download, and it is
                // disposed before the result is inspected.
                using (var session = new ImapSession(context.Logger))
                {
                    if(((ISetting)import_documents_settings[PROMPT_FOR_SUBFOLDER]).Checked)
                    {
                        // This inner try reports prompt failures with a "Get subfolders failed"
                        // message rather than the generic ImportDocuments one.
                        try
                        {
                            var connect_result = await session.ConnectAsync(email_connection_options);

                            // The same text is both logged for the user and returned as the error,
                            // and the import stops before any download.
                            if (!connect_result.Success) {
                                context.LogUserErrorMessage("Unable to connect to IMAP server - " + connect_result.ErrorMessage);
                                
                                return ImportedDocumentsResult.Error("Unable to connect to IMAP server - " + connect_result.ErrorMessage);
                            }

                            // Get list of the subfolders directly below the current mailbox
                            var search_path = email_download_options.Mailbox.TrimEnd('/') + "/";

                            // search_path always ends in exactly one slash, so both "Inbox" and
                            // "Inbox/" give "Inbox/". In an IMAP LIST, the "%" wildcard matches a
                            // single hierarchy level, so only direct children are listed.
                            var mailboxes_result = await session.GetMailboxesAndFoldersAsync(search_path, "%");

                            if(!mailboxes_result.Success)
                            {
                                context.LogUserErrorMessage("Unable to Get Mailboxes - " + mailboxes_result.ErrorMessage);                        
                                return ImportedDocumentsResult.Error("Unable to Get Mailboxes - " + mailboxes_result.ErrorMessage);
                            }

                            // Cuts the parent prefix off each name, so the user sees only child
                            // names, for example "Inbox/Invoices" becomes "Invoices". Each
                            // returned name is expected to begin with search_path.
                            var mailboxes_list = mailboxes_result.Value.Select(s => s.Substring(search_path.Length)).OrderBy(s => s).ToList();

                            // Let user select subfolder to import from
                            var form_tools = context.GetService<IFormTools>();
                            // The list opens with no preselected entry; selected_mailbox is only
                            // used when the form is accepted.
                            var form_result = form_tools.ShowChooseFromListForm("Select Subfolder", string.Empty, mailboxes_list, string.Empty, out var selected_mailbox, string.Empty, context.OwnerWindowHandle);


                            // Rebuilds the full path from prefix and choice, for example "Inbox/"
                            // + "Invoices" gives "Inbox/Invoices".
                            if (form_result == ActionResult.Accept)
                            {
                                var mailbox = search_path + selected_mailbox;
                                context.Logger.LogInformation($"Setting Mailbox = '{mailbox}'");                                                                                                
                                // Assigned before the re-parse below, because that method builds
                                // its mailbox placeholder replacer from download_options.Mailbox.
                                email_download_options.Mailbox = mailbox;
                                
                                // Need to re-parse the mailbox dependant settings since the mailbox has now been changed
                                // So we can't rely on ParseEmailDownloadOptions() in these cases
                                ParseMailboxDependentSettings(context, import_documents_settings, email_download_options);
                            }
                            else
                            {
                                // Any form result other than Accept is treated as a user cancel,
                                // and nothing is downloaded.
                                context.Logger.LogInformation("User cancelled subfolder prompt");
                                return ImportedDocumentsResult.Cancel();
                            }
                        }
                        catch(Exception ex)
                        {
                            // Any exception raised while connecting, listing or showing the form
                            // ends the import with an error result.
                            context.LogUserErrorMessage($"Get subfolders failed. Error={ex.Message}");                                                        
                            return ImportedDocumentsResult.Error($"Get subfolders failed. Error={ex.Message}");
                        }
                    }

                    if (((ISetting)import_documents_settings[SELECT_EMAILS_PROPERTY_ID]).Checked)
                    {
                        // Passes the layout saved by a previous run to the form; the same object
                        // is written back after the download.
                        var select_emails_form_settings = ParseSelectEmailsFormSettings(context, import_documents_settings);

                        // Interactive path, where the user picks which emails to download. Unlike
                        // the other branch, this call takes no cancellation token.
                        result = await ImapConnector.Imap.ImapUtil.SelectAndDownloadEmailsAsync(context, session, email_connection_options, email_download_options, select_emails_form_settings, target_folder);

                        // Save any changes made in Select Emails form into Job AFTER running, so any placeholders
                        // are properly expanded.
                        context.Logger.LogInformation("Saving Select Emails form settings");
                        // This runs whenever the call returns without throwing, whether or not the
                        // download succeeded.
                        ApplySelectEmailsFormSettings(context, import_documents_settings, select_emails_form_settings);
                    }
                    else
                    {
                        // Unattended path, which receives the cancellation token. If cancellation
                        // surfaces as OperationCanceledException, the catch below returns Cancel.
                        result = await ImapConnector.Imap.ImapUtil.DownloadAvailableEmailsAsync(context, session, email_connection_options, email_download_options, target_folder, cancellation_token);
                    }
                }

                // The output paths are only logged; Accept() below carries none of them.
                if(result?.Success == true)
                {
                    if(result.Value?.OutputFilePaths?.Any() == true) {
                        foreach(var s in result.Value.OutputFilePaths) {
                            context.Logger.LogInformation($"Returning path '{s}'");
                        }                    
                    }
                }
                
                // A null result or a failed one becomes Error with the result's message, which may
                // itself be null.
                return result?.Success == true ? ImportedDocumentsResult.Accept() : ImportedDocumentsResult.Error(result?.ErrorMessage);
            }
            catch (OperationCanceledException ex)
            {
                // Cancellation is logged as a warning with the full exception text but is not
                // shown to the user as an error.
                context.Logger.LogWarning(ex, ex.ToString());
                return ImportedDocumentsResult.Cancel();
            }
            catch (Exception ex)
            {
                // Any other exception is logged in full and reported to the user with only its
                // message.
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage($"ImportDocuments Ex: {ex.Message}");
                return ImportedDocumentsResult.Error($"ImportDocuments Ex: {ex.Message}");
            }
        }

        /// <inheritdoc />
        /// <remarks><para>This methods always returns true because a job does not define any bind field settings which require customisation.</para></remarks>
        public bool ImportDocumentSettings(IContext context, ISettings import_document_settings)
        {
            return true;
        }

        /// <inheritdoc />
        public bool SettingDefinitions(IContext context, ISettings import_documents_settings)
        {
            // Attaches the browse handler to the collection passed in, so clicking a setting on
            // that collection calls OnSettingBrowsing.
            import_documents_settings.SettingBrowsing += OnSettingBrowsing;

            // The value may contain placeholders, which ParseEmailDownloadOptions expands through
            // the context before the import uses it.
            import_documents_settings.AddBrowseSetting(MAILBOX_PROPERTY_ID, MAILBOX_PROPERTY_ID, "Specify the IMAP mailbox to download emails from, default is Inbox", ConnectorBrowseButtons.Ellipsis, ConnectorEditModes.Editing, "Inbox");
            import_documents_settings.AddCheckBoxSetting(PROMPT_FOR_SUBFOLDER, "Prompt for subfolder", "Prompt user to select subfolder to import emails from", "true", "false", false);
            // The value may contain placeholders relative to the current mailbox, which
            // ParseMailboxDependentSettings resolves with "/" as the path delimiter.
            import_documents_settings.AddBrowseSetting(MOVE_TO_MAILBOX_PROPERTY_ID, "Move to mailbox", "Specify the IMAP mailbox to move the email to after processing, or leave blank to delete the email", ConnectorBrowseButtons.Ellipsis, ConnectorEditModes.Editing, "Deleted Items");            
            import_documents_settings.AddCheckBoxSetting(SELECT_EMAILS_PROPERTY_ID, "Select emails to download", "Check to prompt the user for which email messages to process", "true", "false", false);
            // The default is stored by its name, and CreateAttachmentFilter converts it back with
            // FromName.
            import_documents_settings.AddListSetting(DOWNLOAD_ATTACHMENTS_FILTER_ID, "Download attachments filter", "Select 'Import Types Only' to only download file types this Job can import, otherwise select 'All' to download all file types", ConnectorEditModes.Default, DownloadAttachmentTypesConverter.ToName(DownloadAttachmentTypes.ImportTypesOnly), DownloadAttachmentTypesConverter.GetNames());
            // The choices are exactly the map's keys, so any value picked from this list resolves
            // in _searchResultFilterMap.
            import_documents_settings.AddListSetting(SEARCH_RESULT_FILTER, "Email search filter", "Optionally restrict email search results using this filter", ConnectorEditModes.Default, SEARCH_RESULT_FITLER_NONE, _searchResultFilterMap.Keys);
            // The default "0" is stored as text and converted to an integer when the import runs.
            import_documents_settings.AddTextSetting(EMAIL_DOWNLOAD_LIMIT_ID, "Download count limit", "Specify the maximum number of emails to display/download, default is 0 for unlimited", ConnectorTextBoxValidations.AlphaNumericNoSplChars, "0");
            import_documents_settings.AddTextSetting(EMAIL_DOCUMENT_BASE_NAME_ID, "Document basename", "Specify the base name to use when downloading the email or attachments (supported placeholders include <<Email:ToAddress>>, <<Email:Subject>>, <<Attachment:Base>>, and <<Attachment:Number>>)");
            import_documents_settings.AddCheckBoxSetting(CREATE_XML_PROPERTY_ID, "Create index from headers", "Generate an XML index file from the email header that can be used to populate fields in KFI", "true", "false", false);
            // The parent_id makes this setting, like the tag list below, a child of the index-file
            // checkbox.
            import_documents_settings.AddCheckBoxSetting(CONVERT_HTML_BODY_TO_XML_PROPERTY_ID, "Convert HTML body to XML", "Convert HTML body to XML when inserting it into the XML index file", "true", "false", false, parent_id: CREATE_XML_PROPERTY_ID);
            // ParseEmailDownloadOptions splits this value on ';', so "img;br;script" becomes three
            // tag names.
            import_documents_settings.AddTextSetting(HTML_TAGS_TO_REMOVE_PROPERTY_ID, "HTML tags to remove", "Enter the name of the HTML tags to remove when converting the HTML body to XML (for example, \"img;br;script\")", parent_id: CREATE_XML_PROPERTY_ID);            
            import_documents_settings.AddCheckBoxSetting(CREATE_EML_PROPERTY_ID, "Generate .eml file from email", "Generates an .eml file from the email body and TIFF/PDF attachments", "true", "false", false);
            // Resolved with "\" as the path delimiter, because it names a filesystem folder rather
            // than an IMAP mailbox.
            import_documents_settings.AddTextSetting(FILESYSTEM_SUBFOLDER, "Filesystem subfolder", "The subfolder to use in the Job's import directory, or leave blank to not use a subfolder");

            // Settings used by Select Emails form and that we'll want to save the state of, but not to be seen by the user                        
            import_documents_settings.AddTextSetting(SELECT_EMAILS_SPLITTER_DISTANCE_ID, "Select Emails Form - Splitter Distance", "", ConnectorTextBoxValidations.None, "-1");
            // The -1 defaults for splitter and sort column match the value passed to ValueAsInt32
            // when they are read back.
            import_documents_settings.AddTextSetting(SELECT_EMAILS_SORT_COLUMN, "Select Emails Form - Sort Column", "", ConnectorTextBoxValidations.None, "-1");
            import_documents_settings.AddCheckBoxSetting(SELECT_EMAILS_SORT_ASCENDING, "Select Emails Form - Sort Ascending", "", "true", "false", true);
            // Holds column widths as comma-separated integers; an empty string means no widths
            // have been saved.
            import_documents_settings.AddTextSetting(SELECT_EMAILS_COLUMN_WIDTHS, "Select Emails Form - Column Widths", "", ConnectorTextBoxValidations.None, string.Empty);
            import_documents_settings.AddTextSetting(SELECT_EMAILS_FORM_POSITION, "Select Emails Form - Position", "", ConnectorTextBoxValidations.None, string.Empty);
            // Hide these because we don't need to show them to the user            
            import_documents_settings[SELECT_EMAILS_SPLITTER_DISTANCE_ID].Visible = false;
            import_documents_settings[SELECT_EMAILS_SORT_COLUMN].Visible = false;
            import_documents_settings[SELECT_EMAILS_SORT_ASCENDING].Visible = false;
            import_documents_settings[SELECT_EMAILS_COLUMN_WIDTHS].Visible = false;
            import_documents_settings[SELECT_EMAILS_FORM_POSITION].Visible = false;

            // Reports that the definitions were added.
            return true;
        }

        /// <summary>
        /// Reads the hidden layout settings into a new object. ApplySelectEmailsFormSettings writes
        /// the same fields back, so both must use the same formats: comma-separated widths, and the
        /// string WindowPosition writes and reads.
        /// </summary>
        private static SelectEmailsFormSettings ParseSelectEmailsFormSettings(IContext context, ISettings import_document_settings)
        {
            var settings = new SelectEmailsFormSettings();
            settings.SplitterDistance = ((ISetting)import_document_settings[SELECT_EMAILS_SPLITTER_DISTANCE_ID]).ValueAsInt32(-1);
            settings.SortColumn = ((ISetting)import_document_settings[SELECT_EMAILS_SORT_COLUMN]).ValueAsInt32(-1);
            settings.SortAscending = ((ISetting)import_document_settings[SELECT_EMAILS_SORT_ASCENDING]).Checked;
            // Blank gives null, and "120,80,200" gives [120, 80, 200]. A non-numeric entry makes
            // int.Parse throw, which is not caught here.
            settings.ColumnWidths = string.IsNullOrWhiteSpace(((ISetting)import_document_settings[SELECT_EMAILS_COLUMN_WIDTHS]).Value) ? null : ((ISetting)import_document_settings[SELECT_EMAILS_COLUMN_WIDTHS]).Value.Split(',').Select(int.Parse).ToArray();
            settings.FormPosition = new WindowPosition();

            // Position parse failures are only logged, leaving the default WindowPosition, so a
            // bad saved position does not stop the import.
            try {
                if (!string.IsNullOrEmpty(((ISetting)import_document_settings[SELECT_EMAILS_FORM_POSITION]).Value)) {
                    settings.FormPosition.ReadFromString(((ISetting)import_document_settings[SELECT_EMAILS_FORM_POSITION]).Value);
                }
            }
            catch(Exception ex) {
                context.Logger.LogWarning(ex, ex.ToString());
            }

            return settings;
        }

        /// <summary>
        /// Inverse of ParseSelectEmailsFormSettings. Null widths are written as an empty string,
        /// which the parser reads back as null, so the values survive the round trip.
        /// </summary>
        private static void ApplySelectEmailsFormSettings(IContext context, ISettings import_document_settings, SelectEmailsFormSettings form_settings) 
        {
            ((ISetting)import_document_settings[SELECT_EMAILS_SPLITTER_DISTANCE_ID]).Value = form_settings.SplitterDistance.ToString();
            ((ISetting)import_document_settings[SELECT_EMAILS_SORT_COLUMN]).Value = form_settings.SortColumn.ToString();
            ((ISetting)import_document_settings[SELECT_EMAILS_SORT_ASCENDING]).Checked = form_settings.SortAscending;
            ((ISetting)import_document_settings[SELECT_EMAILS_COLUMN_WIDTHS]).Value = string.Join(",", form_settings.ColumnWidths ?? Array.Empty<int>());            
            ((ISetting)import_document_settings[SELECT_EMAILS_FORM_POSITION]).Value = form_settings.FormPosition.WriteToString();            
        }

        /// <summary>
        /// Builds the download options from the settings. The mailbox is expanded with the
        /// context's placeholders first, because the mailbox-dependent settings parsed last are
        /// resolved against it.
        /// </summary>
        private static EmailDownloadOptions ParseEmailDownloadOptions(IContext context, ISettings import_document_settings, IEnumerable<string> files_to_import)
        {
            var download_options = new EmailDownloadOptions();
            
            download_options.Mailbox = context.ReplacePlaceholders(((ISetting)import_document_settings[MAILBOX_PROPERTY_ID]).Value);
            download_options.DownloadCountLimit = ((ISetting)import_document_settings[EMAIL_DOWNLOAD_LIMIT_ID]).ValueAsInt32(-1);
            download_options.DocumentBaseName = ((ISetting)import_document_settings[EMAIL_DOCUMENT_BASE_NAME_ID]).Value;
            download_options.CreateEmailIndexFile = ((ISetting)import_document_settings[CREATE_XML_PROPERTY_ID]).Checked;
            download_options.ConvertHtmlBodyToXml = ((ISetting)import_document_settings[CONVERT_HTML_BODY_TO_XML_PROPERTY_ID]).Checked;
            // A null value gives a null array; "img;br" gives ["img", "br"].
            download_options.HtmlTagsToRemove = ((ISetting)import_document_settings[HTML_TAGS_TO_REMOVE_PROPERTY_ID]).Value?.Split(';');
            download_options.GenerateEmlFile = ((ISetting)import_document_settings[CREATE_EML_PROPERTY_ID]).Checked;
            // files_to_import holds the job's import patterns and may be null, which
            // CreateAttachmentFilter handles.
            download_options.AttachmentFilter = CreateAttachmentFilter(import_document_settings, files_to_import?.ToArray());          
            download_options.SearchResultFilter = _searchResultFilterMap[((ISetting)import_document_settings[SEARCH_RESULT_FILTER]).Value];

            // Runs after Mailbox is set, because the mailbox placeholder replacer is built from
            // it.
            ParseMailboxDependentSettings(context, import_document_settings, download_options);

            return download_options;
        }

        /// <summary>
        /// Chooses which attachments to download. With ImportTypesOnly, only the job's import types
        /// pass; any other choice passes everything.
        /// </summary>
        private static IAttachmentFilter CreateAttachmentFilter(ISettings import_documents_settings, IList<string> files_to_import)
        {
            var download_attachment_type = DownloadAttachmentTypesConverter.FromName(((ISetting)import_documents_settings[DOWNLOAD_ATTACHMENTS_FILTER_ID]).Value);

            if(download_attachment_type == DownloadAttachmentTypes.ImportTypesOnly) {
                // Clean the file extensions so we're just left with extension
                var cleaned_file_extensions = files_to_import?.Select(v => v.Replace("*.", string.Empty)).ToArray() ?? Array.Empty<string>();
                // Patterns such as "*.pdf" become "pdf" before they reach the filter. A null list
                // gives an empty extension array.
                return new AttachmentExtensionFilter(cleaned_file_extensions);
            }
            else {
                return new AnyAttachmentFilter();
            }
        }

        /// <summary>
        /// Resolves the settings whose paths can refer to the current mailbox. It is called once
        /// from ParseEmailDownloadOptions and again after the user picks a subfolder, so both
        /// results follow the chosen mailbox.
        /// </summary>
        private static void ParseMailboxDependentSettings(IContext context, ISettings import_document_settings, EmailDownloadOptions download_options)
        {
            // Replaces a folder path placeholder that refers to a folder relative to the current mailbox,
            // and also system placeholders like this:
            //    <<MailboxPath>>IMAP Imported>>
            //    <<MailboxConfig:UserName>>-IMAP Imported-<<Date:dd-MMM-yyy>>        
            string ReplacePlaceholdersIncludeMailbox(string input_value, string path_delimiter)
            {
                // The replacer is built from the current mailbox on every call. The mailbox
                // placeholder is replaced before the context's placeholders, so the two kinds can
                // appear in the same value.
                var placeholder_replacer = new MailboxPlaceholderReplacer(download_options.Mailbox, path_delimiter);
                input_value = placeholder_replacer.Replace(input_value);

                return context.ReplacePlaceholders(input_value);
            }

            // The IMAP path uses "/" as its delimiter.
            download_options.MoveToMailbox = ReplacePlaceholdersIncludeMailbox(((ISetting)import_document_settings[MOVE_TO_MAILBOX_PROPERTY_ID]).Value, "/");
            // The filesystem path uses "\" as its delimiter.
            download_options.FilesystemSubfolder = ReplacePlaceholdersIncludeMailbox(((ISetting)import_document_settings[FILESYSTEM_SUBFOLDER]).Value, @"\");
        }

        /// <summary>
        /// Applies the same "*." stripping as CreateAttachmentFilter, but returns null when the
        /// type is not ImportTypesOnly or when the list is null.
        /// </summary>
        private static string[] CleanImportTypeExtensions(ISettings import_documents_settings, IEnumerable<string> files_to_import)
        {
            var download_attachment_type = DownloadAttachmentTypesConverter.FromName(((ISetting)import_documents_settings[DOWNLOAD_ATTACHMENTS_FILTER_ID]).Value);

            if (download_attachment_type == DownloadAttachmentTypes.ImportTypesOnly)
            {
                // Clean the file extensions so we're just left with extension
                return files_to_import?.Select(s => s.Replace("*.", "")).ToArray();
            }
            else
            {
                return null;
            }
        }              

        /// <summary>
        ///     Called by the setting collection whenever a setting is clicked on by the user to allow custom setting changes to be made.
        /// </summary>
        /// <param name="sender">The setting collection raising the event.</param>
        /// <param name="e"><see cref="SettingBrowsingEventArgs" /> containing the current setting the user has selected.</param>
        private void OnSettingBrowsing(object sender, SettingBrowsingEventArgs e)
        {
            // Any exception thrown here is logged, and execution falls through to the final Cancel
            // = true, which leaves the setting's value unchanged.
            try
            {
                // Connection settings are parsed on every browse, before the setting id is
                // checked.
                var email_connection_options = Connector.ParseConnectionSettings(e.Context, e.ConnectionSettings);

                // Only the two mailbox settings are handled; any other setting falls through to
                // Cancel = true.
                if (e.CurrentSetting.Id == MAILBOX_PROPERTY_ID || e.CurrentSetting.Id == MOVE_TO_MAILBOX_PROPERTY_ID)
                {
                    using (var session = new ImapSession(e.Context.Logger))
                    {
                        // The handler is synchronous, so it blocks on the connect and on the
                        // listing below until they finish.
                        var connect_result = session.ConnectAsync(email_connection_options).GetAwaiter().GetResult();

                        if(!connect_result.Success)
                        {
                            MessageBox.Show(connect_result.ErrorMessage, "Unable to connect to IMAP server", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            // Cancelling keeps the setting's previous value.
                            e.Cancel = true;
                            return;
                        }

                        if (e.CurrentSetting.Id == MAILBOX_PROPERTY_ID || e.CurrentSetting.Id == MOVE_TO_MAILBOX_PROPERTY_ID)
                        {
                            try
                            {
                                // An empty reference with the "*" wildcard lists mailboxes at
                                // every depth, so both settings are offered full paths.
                                var mailboxes_result = session.GetMailboxesAndFoldersAsync("", "*").GetAwaiter().GetResult();

                                if(!mailboxes_result.Success)
                                {
                                    MessageBox.Show(mailboxes_result.ErrorMessage, "Unable to get Mailboxes", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                    e.Cancel = true;
                                    return;
                                }

                                var mailboxes_list = mailboxes_result.Value;
                                // The list returned by the session is sorted in place before it is
                                // shown.
                                mailboxes_list.Sort();

                                var form_tools = e.Context.GetService<IFormTools>();
                                // The setting's current value is passed to the form, so the
                                // existing mailbox can be preselected.
                                var form_result = form_tools.ShowChooseFromListForm("IMAP Mailboxes", string.Empty, mailboxes_list, e.CurrentSetting.Value, out var selected_mailbox, string.Empty, e.Context.OwnerWindowHandle);


                                // Only on Accept does the setting take the new value; the return
                                // skips the final Cancel = true.
                                if (form_result == ActionResult.Accept)
                                {
                                    e.NewValue = selected_mailbox;
                                    e.Cancel = false;
                                    return;
                                }
                            }
                            catch(Exception ex)
                            {
                                // The error is shown and logged, and the browse is then cancelled
                                // below.
                                MessageBox.Show(ex.Message, "List IMAP Mailboxes Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                e.Context.Logger.LogWarning(ex, ex.ToString());
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                e.Context.Logger.LogWarning(ex, ex.ToString());
            }

            // Reached on every path except an accepted choice, so the setting keeps its previous
            // value.
            e.Cancel = true;
        }
    }
}

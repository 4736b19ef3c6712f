/*
 * Imports emails from a POP3 account as documents for a job. ImportDocumentsAsync turns the
 * connection settings and the import settings into options. It then either shows an email
 * selection dialog or downloads every available email through Pop3Util, and maps the
 * DownloadResult to an accept, cancel or error result. SettingDefinitions registers every setting
 * that the parse helpers later read. Five of those settings are hidden and keep the selection
 * dialog's layout between runs: ParseSelectEmailsFormSettings reads them before the dialog opens,
 * and ApplySelectEmailsFormSettings writes them back afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Client.Actions.Import;
using PriraTor.Connectors.Sdk.Extensions;
using PriraTor.Connectors.Sdk.UI;
using Microsoft.Extensions.Logging;
using Pop3Connector.Client;
using Pop3Connector.Forms;
using Pop3Connector.Pop3;
using Pop3Connector.Types;

namespace Pop3Connector.Actions
{
    // This class implements the ImportDocuments action for the POP3 connector
    // To add additional actions to the connector then rename/copy this file and add more classes to
    //  implement other connector actions
    class JobImportDocumentsProvider : IJobImportDocuments
    {
        // Settings properties
        private const string EMAIL_DOWNLOAD_LIMIT_ID = "DownloadCountLimit";

        /// <summary>
        /// Each constant is the key that SettingDefinitions registers and the parse helpers read,
        /// so both sides must use the same string for a setting to be found.
        /// </summary>
        private const string DOWNLOAD_ATTACHMENTS_FILTER_ID = "DownloadAttachmentsFilter";
        private const string SELECT_EMAILS_PROPERTY_ID = "SelectEmailsToImport";
        private const string EMAIL_DOCUMENT_BASE_NAME_ID = "EmailDocumentBaseName";
        private const string CREATE_XML_PROPERTY_ID = "CreateEmailIndexFile";
        private const string CONVERT_HTML_BODY_TO_XML_PROPERTY_ID = "ConvertHtmlBodyToXml";
        private const string HTML_TAGS_TO_REMOVE_PROPERTY_ID = "HtmlTagsToRemove";
        private const string CREATE_EML_PROPERTY_ID = "CreateEmlFileFromEmail";
        private const string FILTER_EMAILS_BY_ATTACHMENTS_PROPERTY_ID = "FilterEmailsByAttachments";
        /// <summary>
        /// These last five keys hold the selection dialog's splitter, sort, column widths and
        /// position; SettingDefinitions hides them from the settings UI.
        /// </summary>
        private const string SELECT_EMAILS_SPLITTER_DISTANCE_ID = "SelectEmailsSplitterDistance";
        private const string SELECT_EMAILS_SORT_COLUMN = "SelectEmailsSortColumn";
        private const string SELECT_EMAILS_SORT_ASCENDING = "SelectEmailsSortAscending";
        private const string SELECT_EMAILS_COLUMN_WIDTHS = "SelectEmailsColumnWidths";
        private const string SELECT_EMAILS_FORM_POSITION = "SelectEmailsFormPosition";

        /// <summary>
        /// Never throws to the caller: any exception is logged and returned as an Error result. The
        /// entries in files_to_import serve as the allowed attachment patterns when the attachments
        /// filter is set to import types only.
        /// </summary>
        public async Task<ImportedDocumentsResult> ImportDocumentsAsync(IContext context, ISettings connection_settings, ISettings import_documents_settings, IEnumerable<string> files_to_import, IEnumerable<string> files_to_delete, string target_folder, CancellationToken cancellation_token = default)
        {
            // The try also covers settings parsing, so a malformed saved column width, which makes
            // int.Parse throw, ends as an Error result rather than an exception.
            try
            {
                // Parse the connection settings
                var settings = Connector.ParseConnectionSettings(context, connection_settings);

                // Parse the import documents settings
                var download_options = ParseEmailDownloadOptions(import_documents_settings, files_to_import);

                var downloaded_filenames = new List<string>();
                var attachment_filenames = new List<string>();
                DownloadResult results = null;

                // Determine whether the user should select which emails to import
                if (import_documents_settings[SELECT_EMAILS_PROPERTY_ID].Checked)
                {
                    // The form settings are read before the dialog is shown so that it can reopen
                    // with its previously saved layout.
                    var form_settings = ParseSelectEmailsFormSettings(context, import_documents_settings);
                    results = await Pop3Util.SelectAndDownloadEmailsAsync(context, settings, download_options, form_settings, target_folder, downloaded_filenames, attachment_filenames).ConfigureAwait(false);
                    context.Logger.LogInformation("Saving Select Emails form settings");
                    // Runs only when the select call returns without throwing; if it throws, the
                    // catch skips this step and the layout is not saved.
                    ApplySelectEmailsFormSettings(context, import_documents_settings, form_settings);
                }
                else
                {
                    results = await Pop3Util.DownloadAvailableEmailsAsync(context, settings, download_options, target_folder, downloaded_filenames, attachment_filenames).ConfigureAwait(false);
                }

                // Succeeded is checked first; otherwise Cancelled decides between a Cancel result
                // and an Error carrying the download's message.
                if (results.Succeeded)
                    return ImportedDocumentsResult.Accept();

                return results.Cancelled ? ImportedDocumentsResult.Cancel() : ImportedDocumentsResult.Error(results.ErrorMessage);
            }

            catch (Exception ex)
            {
                // The full exception goes to the logger, while the user log and the returned Error
                // carry only the message.
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage("ImportDocumentsAsync Ex: " + ex.Message);
                return ImportedDocumentsResult.Error(ex.Message);
            }
        }

        // In order to add new settings properties, you only need to edit this function, not the downloader connector UI.
        public bool SettingDefinitions(IContext context, ISettings import_documents_settings)
        {
            // Always returns true. The default for Download Count Limit is "0", which the
            // description text calls unlimited; ParseEmailDownloadOptions falls back to -1 only
            // when the value can't be read as an Int32. The two HTML settings are nested under the
            // XML index checkbox through parent.
            import_documents_settings.AddCheckBoxSetting(SELECT_EMAILS_PROPERTY_ID, "Select emails to download", "Check to prompt the user for which email messages to process");
            import_documents_settings.AddListSetting(DOWNLOAD_ATTACHMENTS_FILTER_ID, "Download Attachments Filter", "Select 'Import Types Only' to only download file types this Job can import, otherwise select 'All' to download all file types", ConnectorEditModes.DropDownList, DownloadAttachmentTypesConverter.ToName(DownloadAttachmentTypes.ImportTypesOnly), DownloadAttachmentTypesConverter.GetNames());
            import_documents_settings.AddCheckBoxSetting(FILTER_EMAILS_BY_ATTACHMENTS_PROPERTY_ID, "Filter Emails By Attachments", "Check this to only download emails matching the Download Attachment Filter");
            import_documents_settings.AddTextSetting(EMAIL_DOWNLOAD_LIMIT_ID, "Download Count Limit", "Specify the maximum number of emails to display/download, default is 0 for unlimited", ConnectorTextBoxValidations.PositiveWholeNumber, "0");
            import_documents_settings.AddTextSetting(EMAIL_DOCUMENT_BASE_NAME_ID, "Document Basename", "Specify the base name to use when downloading the email or attachments (supported placeholders include <<Email:ToAddress>>, <<Email:Subject>>, <<Attachment:Base>>, and <<Attachment:Number>>)", ConnectorTextBoxValidations.None);
            import_documents_settings.AddCheckBoxSetting(CREATE_XML_PROPERTY_ID, "Create index from headers", "Generate an XML index file from the email header that can be used to populate fields in KFI");
            import_documents_settings.AddCheckBoxSetting(CONVERT_HTML_BODY_TO_XML_PROPERTY_ID, "Convert HTML body to XML", "Convert HTML body to XML when inserting it into the XML index file", parent: CREATE_XML_PROPERTY_ID);
            import_documents_settings.AddTextSetting(HTML_TAGS_TO_REMOVE_PROPERTY_ID, "HTML tags to remove", "Enter the name of the HTML tags to remove when converting the HTML body to XML (for example, \"img;br;script\")", ConnectorTextBoxValidations.None, parent: CREATE_XML_PROPERTY_ID);
            import_documents_settings.AddCheckBoxSetting(CREATE_EML_PROPERTY_ID, "Generate .eml file from email", "Generates an .eml file from the email body and TIFF/PDF attachments");
            import_documents_settings.AddTextSetting(SELECT_EMAILS_SPLITTER_DISTANCE_ID, "Select Emails Form - Splitter Distance", "", ConnectorTextBoxValidations.None, "-1");
            import_documents_settings.AddTextSetting(SELECT_EMAILS_SORT_COLUMN, "Select Emails Form - Sort Column", "", ConnectorTextBoxValidations.None, "-1");
            import_documents_settings.AddCheckBoxSetting(SELECT_EMAILS_SORT_ASCENDING, "Select Emails Form - Sort Ascending", "", isChecked: true);
            import_documents_settings.AddTextSetting(SELECT_EMAILS_COLUMN_WIDTHS, "Select Emails Form - Column Widths");
            import_documents_settings.AddTextSetting(SELECT_EMAILS_FORM_POSITION, "Select Emails Form - Position");

            // These settings have to be added above before they can be indexed here; hiding them
            // keeps the stored dialog layout out of the user's settings UI.
            import_documents_settings[SELECT_EMAILS_SPLITTER_DISTANCE_ID].Visible = false;
            import_documents_settings[SELECT_EMAILS_SORT_COLUMN].Visible = false;
            import_documents_settings[SELECT_EMAILS_SORT_ASCENDING].Visible = false;
            import_documents_settings[SELECT_EMAILS_COLUMN_WIDTHS].Visible = false;
            import_documents_settings[SELECT_EMAILS_FORM_POSITION].Visible = false;

            return true;
        }

        /// <summary>
        /// Both splitter distance and sort column fall back to -1. A position string that fails to
        /// parse is only logged, leaving a default WindowPosition. A non-numeric column width is
        /// not caught here and reaches the catch in ImportDocumentsAsync.
        /// </summary>
        private static SelectEmailsFormSettings ParseSelectEmailsFormSettings(IContext context, ISettings import_document_settings)
        {
            // Build the SelectEmailsFormSettings object to pass to the email selection dialog.
            var form_settings = new SelectEmailsFormSettings();

            form_settings.SplitterDistance = import_document_settings[SELECT_EMAILS_SPLITTER_DISTANCE_ID].ValueAsInt32(-1);
            form_settings.SortColumn = import_document_settings[SELECT_EMAILS_SORT_COLUMN].ValueAsInt32(-1);
            form_settings.SortAscending = import_document_settings[SELECT_EMAILS_SORT_ASCENDING].Checked;
            // Splits the comma-separated widths, for example "120,80,200" becomes [120, 80, 200];
            // a blank or whitespace value gives null.
            form_settings.ColumnWidths = string.IsNullOrWhiteSpace(import_document_settings[SELECT_EMAILS_COLUMN_WIDTHS].Value) ? null : import_document_settings[SELECT_EMAILS_COLUMN_WIDTHS].Value.Split(',').Select(int.Parse).ToArray();
            form_settings.FormPosition = new WindowPosition();
            // Only the position parsing is guarded, so a bad position string cannot stop the
            // dialog from opening.
            try
            {
                if (!string.IsNullOrEmpty(import_document_settings[SELECT_EMAILS_FORM_POSITION].Value))
                    form_settings.FormPosition.ReadFromString(import_document_settings[SELECT_EMAILS_FORM_POSITION].Value);
            }
            catch (Exception ex)
            {

                context.Logger.LogWarning(ex, ex.ToString());
            }
            return form_settings;
        }
        /// <summary>
        /// Inverse of ParseSelectEmailsFormSettings: every value is written back as text under the
        /// same hidden keys.
        /// </summary>
        private static void ApplySelectEmailsFormSettings(IContext context, ISettings import_document_settings, SelectEmailsFormSettings form_settings)
        {
            import_document_settings[SELECT_EMAILS_SPLITTER_DISTANCE_ID].Value = form_settings.SplitterDistance.ToString();
            import_document_settings[SELECT_EMAILS_SORT_COLUMN].Value = form_settings.SortColumn.ToString();
            import_document_settings[SELECT_EMAILS_SORT_ASCENDING].Checked = form_settings.SortAscending;
            // Null widths are stored as an empty string, which ParseSelectEmailsFormSettings reads
            // back as null, so the round trip is kept.
            import_document_settings[SELECT_EMAILS_COLUMN_WIDTHS].Value = string.Join(",", form_settings.ColumnWidths ?? Array.Empty<int>());
            // WriteToString pairs with the ReadFromString call in ParseSelectEmailsFormSettings.
            import_document_settings[SELECT_EMAILS_FORM_POSITION].Value = form_settings.FormPosition.WriteToString();
        }

        /// <summary>
        /// Collects the import settings into the options used by both download paths.
        /// HtmlTagsToRemove splits on ';', so "img;br;script" becomes ["img", "br", "script"]. A
        /// null value stays null, while an empty string yields one empty entry.
        /// </summary>
        private static EmailDownloadOptions ParseEmailDownloadOptions(ISettings import_document_settings, IEnumerable<string> files_to_import)
        {
            // Build the EmailDownloadOptions object to pass to the email selection dialog or silently download found emails.
            return new EmailDownloadOptions
            {
                DownloadCountLimit = import_document_settings[EMAIL_DOWNLOAD_LIMIT_ID].ValueAsInt32(-1),
                DocumentBaseName = import_document_settings[EMAIL_DOCUMENT_BASE_NAME_ID].Value,
                CreateEmailIndexFile = import_document_settings[CREATE_XML_PROPERTY_ID].Checked,
                ConvertHtmlBodyToXml = import_document_settings[CONVERT_HTML_BODY_TO_XML_PROPERTY_ID].Checked,
                HtmlTagsToRemove = import_document_settings[HTML_TAGS_TO_REMOVE_PROPERTY_ID].Value?.Split(';'),
                GenerateEmlFile = import_document_settings[CREATE_EML_PROPERTY_ID].Checked,
                AllowedAttachments = CleanImportTypeExtensions(import_document_settings, files_to_import),
                FilterEmailsByAttachments = import_document_settings[FILTER_EMAILS_BY_ATTACHMENTS_PROPERTY_ID].Checked,
            };
        }

        /// <summary>
        /// Strips "*." from each pattern, so "*.tif" becomes "tif"; Replace removes every
        /// occurrence in the string. A null files_to_import, or any filter other than
        /// ImportTypesOnly, returns null, which stands for all file types.
        /// </summary>
        private static string[] CleanImportTypeExtensions(ISettings import_documents_settings, IEnumerable<string> files_to_import)
        {
            // If this job should only download file types it can import, then clean up the extensions being used to pass to the client,
            // otherwise return null to imply 'All' files should be downloaded
            return DownloadAttachmentTypesConverter.FromName(import_documents_settings[DOWNLOAD_ATTACHMENTS_FILTER_ID].Value) == DownloadAttachmentTypes.ImportTypesOnly ? files_to_import?.Select(v => v.Replace("*.", "")).ToArray() : null;
        }
    }
}

/*
 * Downloads emails from a POP3 mailbox into a target folder for a routing import, and declares the
 * settings that control that download. ImportDocumentsAsync builds connection options through
 * Connector.ParseConnectionSettings and download options through ParseEmailDownloadOptions. It
 * passes both to Pop3Util.DownloadAvailableEmailsAsync and maps the DownloadResult onto an
 * ImportedDocumentsResult. SettingDefinitions registers settings under the same key constants the
 * parser reads back, so changing a constant changes both the stored key and its lookup. Exceptions
 * are logged and returned as an error result instead of being rethrown.
 */
using Pop3Connector.Pop3;
using Pop3Connector.Types;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Client.Actions.Import;
using PriraTor.Connectors.Sdk.Extensions;
using Microsoft.Extensions.Logging;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
using static Pop3Connector.Types.SecurityTypesConverter;

namespace Pop3Connector.Client.Actions
{
    internal class RoutingImportDocumentsProvider : IRoutingImportDocuments
    {
        /// <summary>
        /// Keys for each import setting. SettingDefinitions registers a setting under each key, and
        /// ParseEmailDownloadOptions reads it back with that same key.
        /// </summary>
        private const string EMAIL_DOWNLOAD_LIMIT_ID = "DownloadCountLimit";
        private const string DOWNLOAD_ATTACHMENTS_FILTER_ID = "DownloadAttachmentsFilter";
        private const string EMAIL_DOCUMENT_BASE_NAME_ID = "EmailDocumentBaseName";
        private const string CREATE_XML_PROPERTY_ID = "CreateEmailIndexFile";
        private const string CONVERT_HTML_BODY_TO_XML_PROPERTY_ID = "ConvertHtmlBodyToXml";
        private const string HTML_TAGS_TO_REMOVE_PROPERTY_ID = "HtmlTagsToRemove";
        private const string CREATE_EML_PROPERTY_ID = "CreateEmlFileFromEmail";
        private const string FILTER_EMAILS_BY_ATTACHMENTS_PROPERTY_ID = "FilterEmailsByAttachments";


        /// <summary>
        /// Success is checked before cancellation, so a result with both Succeeded and Cancelled
        /// set is accepted. Anything neither succeeded nor cancelled becomes an error that carries
        /// the download's own message.
        /// </summary>
        public async Task<ImportedDocumentsResult> ImportDocumentsAsync(IContext context,
            ISettings connection_settings, ISettings import_documents_settings,
            IEnumerable<string> files_to_import, IEnumerable<string> files_to_delete,
            string target_folder,
            CancellationToken cancellation_token = default)
        {
            try
            {
                // Parsing can throw, for example int.Parse on a blank or non-numeric port, and the
                // catch below turns that into an error result.
                EmailConnectionOptions email_connection_options = Connector.ParseConnectionSettings(context, connection_settings);
                // files_to_import is used only to derive the allowed attachment extensions, and
                // only when the attachment filter is set to import types only.
                EmailDownloadOptions email_download_options = ParseEmailDownloadOptions(import_documents_settings, files_to_import);
                
                List<string> document_filenames = new List<string>();
                List<string> downloaded_file_errors = new List<string>();

                // ConfigureAwait(false) lets the continuation run without returning to the
                // caller's synchronization context.
                DownloadResult download_result = await Pop3.Pop3Util.DownloadAvailableEmailsAsync(
                    context, email_connection_options, email_download_options, target_folder, 
                    document_filenames, downloaded_file_errors).ConfigureAwait(false);

                if (download_result.Succeeded)
                {
                    return ImportedDocumentsResult.Accept();
                }
                else if (download_result.Cancelled)
                {
                    return ImportedDocumentsResult.Cancel();
                }
                else
                {
                    return ImportedDocumentsResult.Error(download_result.ErrorMessage);
                }
            }
            catch (Exception ex)
            {
                // The full exception, including its stack, goes to the logger as a warning, while
                // only the short message reaches the user-facing log and the returned error.
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage("ImportDocumentsAsync Ex: " + ex.Message);
                return ImportedDocumentsResult.Error(ex.Message);
            }

        }

        /// <summary>
        /// Settings are added in display order. The two HTML-related settings get
        /// CREATE_XML_PROPERTY_ID as their filter argument, which ties them to the index-file
        /// checkbox. Always returns true.
        /// </summary>
        public bool SettingDefinitions(IContext context, ISettings import_documents_settings)
        {
            // The default, import types only, is the value CleanImportTypeExtensions compares
            // against to decide whether to build an extension list.
            import_documents_settings.AddListSetting(DOWNLOAD_ATTACHMENTS_FILTER_ID,
            "Download Attachments Filter",
            "Select 'Import Types Only' to only download file types this Job can import, otherwise select 'All' to download all file types",
            ConnectorEditModes.ReadOnly,
            DownloadAttachmentTypesConverter.ToName(DownloadAttachmentTypes.ImportTypesOnly),
            DownloadAttachmentTypesConverter.GetNames());

            import_documents_settings.AddCheckBoxSetting(FILTER_EMAILS_BY_ATTACHMENTS_PROPERTY_ID,
                "Filter Emails By Attachments", "Check this to only download emails matching the Download Attachment Filter",
                "true", "false", false);

            // The default text "0" is described to the user as unlimited. NumberOnly validation
            // limits the box to digits.
            import_documents_settings.AddTextSetting(EMAIL_DOWNLOAD_LIMIT_ID,
                "Download Count Limit",
                "Specify the maximum number of emails to display/download, default is 0 for unlimited",
                ConnectorTextBoxValidations.NumberOnly, "0");

            // No default value is given, so the base name comes back as whatever the user entered.
            import_documents_settings.AddTextSetting(EMAIL_DOCUMENT_BASE_NAME_ID,
                "Document Basename",
                "Specify the base name to use when downloading the email or attachments (supported placeholders include <<Email:ToAddress>>, <<Email:Subject>>, <<Attachment:Base>>, and <<Attachment:Number>>)");

            import_documents_settings.AddCheckBoxSetting(CREATE_XML_PROPERTY_ID,
                "Create index from headers", "Generate an XML index file from the email header that can be used to populate fields in KFI",
                "true", "false", false);

            import_documents_settings.AddCheckBoxSetting(CONVERT_HTML_BODY_TO_XML_PROPERTY_ID,
                "Convert HTML body to XML", "Convert HTML body to XML when inserting it into the XML index file",
                "true", "false", false, CREATE_XML_PROPERTY_ID);

            // The list is split on ';' during parsing, so "img;br;script" becomes three tag names.
            import_documents_settings.AddTextSetting(HTML_TAGS_TO_REMOVE_PROPERTY_ID,
                "HTML tags to remove",
                "Enter the name of the HTML tags to remove when converting the HTML body to XML (for example, \"img;br;script\")",
                default_value_: "", filter_by_: CREATE_XML_PROPERTY_ID);

            import_documents_settings.AddCheckBoxSetting(CREATE_EML_PROPERTY_ID,
                "Generate .eml file from email", "Generates an .eml file from the email body and TIFF/PDF attachments",
                "true", "false", false);

            return true;
        }
        
        /// <summary>
        /// Maps the settings onto EmailDownloadOptions. -1 is the fallback argument to ValueAsInt32
        /// for the count limit. The tag list is null only when the setting value is null; an empty
        /// string splits into a one-element array holding "".
        /// </summary>
        private static EmailDownloadOptions ParseEmailDownloadOptions(ISettings import_documents_settings, IEnumerable<string> files_to_import)
        {
            return new EmailDownloadOptions()
            {
                DownloadCountLimit = import_documents_settings[EMAIL_DOWNLOAD_LIMIT_ID].ValueAsInt32(-1),
                DocumentBaseName = import_documents_settings[EMAIL_DOCUMENT_BASE_NAME_ID].Value,
                CreateEmailIndexFile = import_documents_settings[CREATE_XML_PROPERTY_ID].Checked,
                ConvertHtmlBodyToXml = import_documents_settings[CONVERT_HTML_BODY_TO_XML_PROPERTY_ID].Checked,
                HtmlTagsToRemove = import_documents_settings[HTML_TAGS_TO_REMOVE_PROPERTY_ID].Value?.Split(';'),
                GenerateEmlFile = import_documents_settings[CREATE_EML_PROPERTY_ID].Checked,
                AllowedAttachments = CleanImportTypeExtensions(import_documents_settings, files_to_import),
                FilterEmailsByAttachments = import_documents_settings[FILTER_EMAILS_BY_ATTACHMENTS_PROPERTY_ID].Checked
            };
        }

        /// <summary>
        /// Returns null unless the filter is import types only and a pattern list was given.
        /// Otherwise it strips every "*." from each pattern, so "*.pdf" becomes "pdf", and a
        /// pattern without "*." passes through unchanged.
        /// </summary>
        private static string[] CleanImportTypeExtensions(ISettings import_documents_settings, IEnumerable<string> files_to_import)
        {
            if(( DownloadAttachmentTypesConverter.FromName(import_documents_settings[DOWNLOAD_ATTACHMENTS_FILTER_ID].Value) == DownloadAttachmentTypes.ImportTypesOnly ))
            {
                if(files_to_import == null)
                {
                    return null;
                }
                return files_to_import.Select(v => v.Replace("*.", "")).ToArray();
            }
            return null;
        }
    }
}

/*
 * Turns a connector's import settings into an EmailDownloadOptions record. From looks up each
 * value by one of the string keys declared here, resolves placeholders through the context for the
 * folder and subfolder settings, and deserialises the folder settings to keep only their ids. The
 * list of files to import takes part only when the attachment filter setting selects extensions,
 * where its patterns become the extension list. Missing source or move-to folder settings stop the
 * build with an exception before anything else is read.
 */
using PriraTor.Connectors.Microsoft.Office365.Outlook.ApiLibrary;
using PriraTor.Connectors.Microsoft.Office365.Outlook.ApiLibrary.Search;
using PriraTor.Connectors.Microsoft.Office365.Outlook.Client;
using PriraTor.Connectors.Microsoft.Office365.Outlook.Types;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.Connectors.Microsoft.Office365.Outlook.Common;

public static class EmailDownloadOptionsManager {
    /// <summary>
    /// These constants are the keys used to look up values in the ISettings passed to From.
    /// </summary>
    public const string MAILBOX_PROPERTY_ID = "Mailbox";
    public const string SOURCE_MAILBOX_FOLDER_PROPERTY_ID = "SourceMailboxFolder";
    public const string MOVE_TO_MAILBOX_FOLDER_PROPERTY_ID = "MoveToMailboxFolder";
    public const string MARK_AS_READ_AFTER_MOVE = "MarkAsReadAfterMove";

    public const string EMAIL_DOWNLOAD_LIMIT_ID = "DownloadCountLimit";
    public const string DOWNLOAD_ATTACHMENTS_FILTER_ID = "DownloadAttachmentsFilter";
    public const string DOWNLOAD_NEWEST_EMAILS_FIRST = "DownloadNewestEmailsFirst";
    public const string EMAIL_DOCUMENT_BASE_NAME_ID = "EmailDocumentBaseName";
    public const string CREATE_XML_PROPERTY_ID = "CreateEmailIndexFile";
    public const string CONVERT_HTML_BODY_TO_XML_PROPERTY_ID = "ConvertHtmlBodyToXml";
    public const string HTML_TAGS_TO_REMOVE_PROPERTY_ID = "HtmlTagsToRemove";
    public const string CREATE_EML_PROPERTY_ID = "CreateEmlFileFromEmail";
    public const string SEARCH_RESULT_FILTER = "SearchResultFilter";
    public const string FILESYSTEM_SUBFOLDER = "FilesystemSubfolder";
    public const string LOAD_SIGNED_ATTACHMENTS = "LoadSignedAttachments";

    public const string FILTER_EXPRESSION = "FilterExpression";

    /// <summary>
    /// Keys are the exact display strings stored in the SearchResultFilter setting. The default
    /// Dictionary comparer is case-sensitive, so "has attachments" does not match.
    /// </summary>
    public static readonly Dictionary<string, EmailSearchFilter> SearchResultFilterMap = new() {
        {"None", EmailSearchFilter.None},
        {"Has Attachments", EmailSearchFilter.HasAttachments},
        {"No Attachments", EmailSearchFilter.NoAttachments}
    };

    /// <summary>
    /// These constants repeat the map's keys, so a change to one must be made in both.
    /// </summary>
    public const string SEARCH_RESULT_FITLER_NONE = "None";
    public const string SEARCH_RESULT_FITLER_HAS_ATTACHMENTS = "Has Attachments";
    public const string SEARCH_RESULT_FITLER_NO_ATTACHMENTS = "No Attachments";

    /// <summary>
    /// Both folder settings are checked before the record is built, so a missing folder fails fast
    /// with a plain Exception. A SearchResultFilter value not in the map throws
    /// KeyNotFoundException, and a null value throws ArgumentNullException. Defaults passed to the
    /// typed readers are true for MarkAsReadAfterMove, false for LoadSignedAttachments and
    /// DownloadNewestEmailsFirst, and -1 for DownloadCountLimit. MailboxId is copied as-is, without
    /// placeholder replacement.
    /// </summary>
    public static EmailDownloadOptions From(IContext context, ISettings import_document_settings, IEnumerable<string> files_to_import) {
        var folder_setting_json = import_document_settings[SOURCE_MAILBOX_FOLDER_PROPERTY_ID].Value;
        if(String.IsNullOrEmpty(folder_setting_json))
            throw new Exception("Source folder has not been specified");

        var move_to_folder_setting_json = import_document_settings[MOVE_TO_MAILBOX_FOLDER_PROPERTY_ID].Value;
        if(String.IsNullOrEmpty(move_to_folder_setting_json))
            throw new Exception("Move to Mailbox has not been specified");

        // The folder settings hold serialised folder identities; after placeholders are replaced,
        // each is deserialised and only its Id is kept.
        var serialiser = new MailFolderIdentitySettingSerialiser();

        return new EmailDownloadOptions {
            MailboxId = import_document_settings[MAILBOX_PROPERTY_ID].Value,
            SourceFolderId = serialiser.Deserialise(context.ReplacePlaceholders(folder_setting_json)).Id,
            MoveToFolderId = serialiser.Deserialise(context.ReplacePlaceholders(move_to_folder_setting_json)).Id,
            MarkAsReadAfterMove = import_document_settings[MARK_AS_READ_AFTER_MOVE].ValueAsBoolean(true), 
            DocumentBaseName = import_document_settings[EMAIL_DOCUMENT_BASE_NAME_ID].Value,
            CreateEmailIndexFile = import_document_settings[CREATE_XML_PROPERTY_ID].Checked,
            ConvertHtmlBodyToXml = import_document_settings[CONVERT_HTML_BODY_TO_XML_PROPERTY_ID].Checked,
            HtmlTagsToRemove = import_document_settings[HTML_TAGS_TO_REMOVE_PROPERTY_ID].Value?.Split(';'),
            GenerateEmlFile = import_document_settings[CREATE_EML_PROPERTY_ID].Checked,
            AttachmentFilter = CreateAttachmentFilter(import_document_settings, files_to_import?.ToArray()),
            LoadSignedAttachments = import_document_settings[LOAD_SIGNED_ATTACHMENTS].ValueAsBoolean(false),
            FilesystemSubfolder = context.ReplacePlaceholders(import_document_settings[FILESYSTEM_SUBFOLDER].Value),
            MessageFilterOptions = new MessageFilterOptions {
                DownloadNewestEmailsFirst = import_document_settings[DOWNLOAD_NEWEST_EMAILS_FIRST].ValueAsBoolean(false),
                DownloadCountLimit = import_document_settings[EMAIL_DOWNLOAD_LIMIT_ID].ValueAsInt32(-1),
                SearchResultFilter = SearchResultFilterMap[import_document_settings[SEARCH_RESULT_FILTER].Value],
                FilterExpression = SearchParsing.ParseSearchExpression(import_document_settings[FILTER_EXPRESSION].Value),
            }
        };
    }

    /// <summary>
    /// Only the Extensions choice uses files_to_import. Every other choice returns a filter that
    /// accepts any attachment.
    /// </summary>
    private static IAttachmentFilter CreateAttachmentFilter(ISettings import_documents_settings, IList<string> files_to_import) {
        var download_attachments_filter = DownloadAttachmentTypesConverter.FromName(import_documents_settings[DOWNLOAD_ATTACHMENTS_FILTER_ID].Value);
        if(download_attachments_filter == DownloadAttachmentTypes.Extensions) {
            // Each pattern loses every "*." occurrence, so "*.pdf" becomes "pdf". A null list
            // gives an empty extension array instead of throwing.
            var extensions = files_to_import?.Select(v => v.Replace("*.", String.Empty)).ToArray() ?? [];
            return new AttachmentExtensionFilter(extensions);
        }
        return new AnyAttachmentFilter();
    }
}

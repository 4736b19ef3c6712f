/*
 * Implements the routing import action for an Outlook mailbox: it declares the action's settings,
 * runs the import and answers browse requests for the folder settings. SettingDefinitions
 * registers the settings and subscribes OnBrowseSetting to SettingBrowsing, so browsing works only
 * after it has run. ImportDocumentsAsync builds download options from the settings and creates a
 * client through the shared Connector. It then resolves the source folder chain to fill mailbox
 * placeholders in the subfolder, hands the download to ClientUtils and maps its result. Import and
 * browse each create their own client from the connection settings on every call.
 */
using PriraTor.Connectors.Microsoft.Office365.Outlook.ApiLibrary;
using PriraTor.Connectors.Microsoft.Office365.Outlook.Common;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions.Import;
using PriraTor.Integrations.UI;
using PriraTor.Integrations.UI.BrowseWindow;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.Connectors.Microsoft.Office365.Outlook.Client.Actions;

internal class RoutingImportDocuments : Sdk.Client.Actions.IRoutingImportDocuments
{
  // prefix for saving BrowseWindowSettings for the mailbox browser
  private const string BROWSE_MAILBOXES_PREFIX = "BrowseMailboxes";

  /// <summary>
  /// Shared connector that builds clients for both importing and browsing; it is set once in the
  /// constructor.
  /// </summary>
  private readonly Connector _connector;

  public RoutingImportDocuments(Connector connector) => _connector = connector;

    #region Settings

    /// <summary>
    /// Registers every setting and returns true. The ids given here are the keys read back
    /// elsewhere: "Mailbox" and the two folder ids are used in OnBrowseSetting, so renaming one
    /// breaks browsing.
    /// </summary>
    public bool SettingDefinitions(IContext context, ISettings import_documents_settings)
    {
        // Routes the browse buttons of the two AddBrowseSetting entries below to OnBrowseSetting.
        import_documents_settings.SettingBrowsing += OnBrowseSetting;

        // Email Settings
        import_documents_settings.AddTextSetting(
            "Mailbox",
            "Mailbox",
            tool_tip: "The user id or user principal name (e.g. invoices@prirator.local) of the mailbox "
                    + "to download emails from. Or leave blank for the authenticated user's mailbox (not available when using application permissions)");

        import_documents_settings.AddBrowseSetting(
            "SourceMailboxFolder",
            "Source Folder",
            tool_tip: "Select the mailbox folder to download emails from, default is Inbox");

        import_documents_settings.AddTextSetting(
            "FilterExpression",
            "Filter Expression",
            tool_tip: "Specify the Filter Expression to include, for processing, emails which match the expression "
                    + "and exclude those which don't match the expression; leave blank for no Filtering",
            default_value: "");

        // Shares the same case in OnBrowseSetting as SourceMailboxFolder, so both folder pickers
        // show the same mailbox browser.
        import_documents_settings.AddBrowseSetting(
            "MoveToMailboxFolder",
            "Move to folder",
            tool_tip: "Select the mailbox folder to move the email to after processing, or leave blank to delete the email");

        // Both the default and the offered items come from DownloadAttachmentTypesConverter, which
        // keeps the default among the listed names.
        import_documents_settings.AddListSetting(
            "DownloadAttachmentsFilter",
            "Download attachments filter",
            "Select 'Import Types Only' to only download file types this Job can import, otherwise select 'All' to download all file types",
            ConnectorEditModes.ReadOnly,
            default_item: Types.DownloadAttachmentTypesConverter.ToName(Types.DownloadAttachmentTypes.ImportTypesOnly),
            available_items: Types.DownloadAttachmentTypesConverter.GetNames());

        // Kept as text but limited to integers by the validation; the default "0" means no limit.
        import_documents_settings.AddTextSetting(
            "DownloadCountLimit",
            "Download count limit",
            tool_tip: "Specify the maximum number of emails to display/download, default is 0 for unlimited",
            validations: ConnectorTextBoxValidations.OnlyAcceptInteger,
            default_value: "0");

        // The offered items are the keys of SearchResultFilterMap, while the default is the
        // literal "None" and is not taken from that map.
        import_documents_settings.AddListSetting(
            "SearchResultFilter",
            "Email search filter",
            "Optionally restrict email search results using this filter",
            ConnectorEditModes.ReadOnly,
            default_item: "None",
            available_items: Common.EmailDownloadOptionsManager.SearchResultFilterMap.Keys);

        // Document Settings
        import_documents_settings.AddTextSetting(
            "EmailDocumentBaseName",
            "Document basename",
            "Specify the base name to use when downloading the email or attachments "
                + "(supported placeholders include <<Email:ToAddress>>, <<Email:Subject>>, <<Attachment:Base>>, and <<Attachment:Number>>)",
            default_value: "");

        // ConvertHtmlBodyToXml and HtmlTagsToRemove name this checkbox as their parent_id, which
        // nests them under it.
        import_documents_settings.AddCheckBoxSetting(
            "CreateEmailIndexFile",
            "Create index from headers",
            "Generate an XML index file from the email header that can be used to populate fields in KFI");
        import_documents_settings.AddCheckBoxSetting(
            "ConvertHtmlBodyToXml",
            "Convert HTML body to XML",
            "Convert HTML body to XML when inserting it into the XML index file",
            parent_id: "CreateEmailIndexFile");
        import_documents_settings.AddTextSetting(
            "HtmlTagsToRemove",
            "HTML tags to remove",
            "Enter the name of the HTML tags to remove when converting the HTML body to XML (for example, \"img;br;script\")",
            parent_id: "CreateEmailIndexFile",
            default_value: "");

        import_documents_settings.AddCheckBoxSetting(
            "CreateEmlFileFromEmail",
            "Generate .eml file from email",
            "Generates an .eml file from the email body and TIFF/PDF attachments");

        import_documents_settings.AddTextSetting(
            "FilesystemSubfolder",
            "Filesystem subfolder",
            "The subfolder to use in the Route's import directory, or leave blank to not use a subfolder",
            default_value: "");

        import_documents_settings.AddCheckBoxSetting(
            "MarkAsReadAfterMove",
            "Mark Email as Read after Move",
            "Marks Email as Read after moving between mailboxes",
            default_is_checked: true);

        import_documents_settings.AddCheckBoxSetting(
            "DownloadNewestEmailsFirst",
            "Download Newest Emails First",
            "Download Newest Emails first if checked; otherwise, oldest first");

        import_documents_settings.AddCheckBoxSetting(
            "LoadSignedAttachments",
            "Load Signed Attachments",
            "Load Signed Attachments when Selecting an Email. WARNING: This will slow email selection.");

        // add browse window settings for the mailbox browser
        import_documents_settings.AddBrowseWindowSettings(BROWSE_MAILBOXES_PREFIX);

        return true;
    }

    #endregion

    #region Import Settings

    /// <summary>
    /// Builds the per-action settings record. It reads only the browse window settings stored under
    /// BROWSE_MAILBOXES_PREFIX, the prefix SettingDefinitions registered.
    /// </summary>
    private static RoutingImportDocumentsSettings LoadSettings(ISettings action_settings) =>
        new() { BrowseWindowSettings = action_settings.LoadBrowseWindowSettings(BROWSE_MAILBOXES_PREFIX) };

    #endregion

  #region Import

  /// <summary>
  /// Early failures come back as results, not exceptions: a failed client creation passes through
  /// its ActionProviderResult and message, and a failed folder lookup is converted by
  /// ToImportedDocumentsResult. Cancellation is reported as Cancel; any other exception is logged
  /// and returned as Error with its message.
  /// </summary>
  public async Task<ImportedDocumentsResult> ImportDocumentsAsync(IContext context,
                                                           ISettings connection_settings,
                                                           ISettings import_documents_settings,
                                                           IEnumerable<string> files_to_import,
                                                           IEnumerable<string> files_to_delete,
                                                           string target_folder,
                                                           CancellationToken cancellation_token = default)
  {
    try
    {
      // Built first because its MailboxId and SourceFolderId choose the mailbox and folder used
      // below.
      EmailDownloadOptions download_options = EmailDownloadOptionsManager.From(context,
                                                                               import_documents_settings,
                                                                               files_to_import);
      // On any result other than OK, the method returns before any mailbox call is made.
      var (result, client, error_message) = _connector.CreateClient(context, connection_settings);
      if (result != ActionProviderResult.OK)
        return new() { Result = result, ErrorMessage = error_message };

      OutlookMailboxClient mailbox_client = client.GetMailboxClient(download_options.MailboxId);

      // replace Mailbox placeholders in the filesystem subfolder
      var ancestorAndSelfFolders = await mailbox_client.GetMailboxFolderAncestorsAndSelfAsync(download_options.SourceFolderId,
                                                                                              cancellation_token);
      // The placeholder replacement needs the folder chain, so a failed lookup stops the import
      // before anything is downloaded.
      if (!ancestorAndSelfFolders.Success)
        return ancestorAndSelfFolders.ToImportedDocumentsResult();
      var mailboxPlaceholderReplacer = new MailboxPlaceholderReplacer(ancestorAndSelfFolders.Value);
      // The with expression yields a copy in which only FilesystemSubfolder changes. Mailbox
      // placeholders are filled from the folder chain with "\\" as the separator argument, and
      // that copy is what the download receives.
      download_options = download_options with { FilesystemSubfolder = mailboxPlaceholderReplacer.Replace(download_options.FilesystemSubfolder, "\\") };

      // The download's outcome comes back in ImportItems.Result, which the switch below maps.
      ImportItems import_items = await ClientUtils.DownloadAvailableEmailsAsync(context,
                                                                                 mailbox_client,
                                                                                 download_options,
                                                                                 target_folder,
                                                                                 cancellation_token)
                                            .ConfigureAwait(false);
      // OK, Cancel and Unauthorised map one-to-one, and any other ActionResult becomes an error
      // with a fixed message.
      return import_items.Result switch
      {
        ActionResult.OK => ImportedDocumentsResult.Accept(),
        ActionResult.Cancel => ImportedDocumentsResult.Cancel(),
        ActionResult.Unauthorised => ImportedDocumentsResult.Unauthorised(),
        _ => ImportedDocumentsResult.Error("Download available emails failed")
      };
    }
    catch (OperationCanceledException)
    {
      // Covers TaskCanceledException as well, since it derives from OperationCanceledException, so
      // token cancellation is reported as Cancel and not as an error.
      return ImportedDocumentsResult.Cancel();
    }
    catch (Exception ex)
    {
      // The full exception goes to the log for diagnosis, while the user sees only its message.
      context.Logger.LogWarning(ex, ex.ToString());
      context.LogUserErrorMessage($"{nameof(ImportDocumentsAsync)} Ex: {ex.Message}");
      return ImportedDocumentsResult.Error(ex.Message);
    }
  }

  #endregion

  #region Private

  /// <summary>
  /// Every path except a finished mailbox browse ends with e.Cancel set to true: a failed client
  /// creation, an unhandled setting id, or any exception.
  /// </summary>
  private void OnBrowseSetting(object sender, SettingBrowsingEventArgs e)
  {
    try
    {
      // Loaded inside the try, so a failure reading the settings is logged and cancels the browse.
      var settings = LoadSettings(e.ActionSettings);

      if (!_connector.CreateClient(e.Context, e.ConnectionSettings, out OutlookClient client))
      {
        e.Cancel = true;
        return;
      }

      switch (e.CurrentSetting.Id)
      {
        case "SourceMailboxFolder" or "MoveToMailboxFolder":
          // Reads the mailbox value currently entered in the action settings and passes it on
          // unchanged.
          var mailboxId = e.ActionSettings["Mailbox"].Value;
          OutlookMailboxClient mailbox_client = client.GetMailboxClient(mailboxId);
          // Both folder settings use the same saved window settings for the browser.
          ClientUtils.BrowseMailboxes(e, mailbox_client, settings.BrowseWindowSettings);
          return;
      }
    }
    catch (Exception ex)
    {
      e.Context.Logger.LogWarning(ex, ex.ToString());
      e.Context.LogUserErrorMessage($"{nameof(OnBrowseSetting)} Ex: {ex.Message}");
    }

    e.Cancel = true;
  }

  #endregion
}

/// <summary>
/// Holds the per-action values built by LoadSettings; only the mailbox browser's window settings
/// are stored.
/// </summary>
internal record RoutingImportDocumentsSettings
{
  public IBrowseWindowSettings BrowseWindowSettings { get; init; }
}

/*
 * Moves Outlook emails from one mailbox folder to another through Microsoft Graph, as an
 * import-documents action that moves mail instead of importing files. SettingDefinitions registers
 * the settings and a browse handler, and LoadSettings turns the saved values into an
 * EmailRedirectorOptions. ImportDocumentsAsync checks those options, creates a Graph client and
 * hands control to RedirectEmails. RedirectEmails pages through the source folder, asks
 * CanRedirectEmail about each message, and moves the ones that pass. Paging relies on moved
 * messages leaving the source folder, so each new query skips only the messages that were left
 * behind.
 */
namespace PriraTor.Connectors.Microsoft.Office365.Outlook.Client.Actions;

using PriraTor.Connectors.Microsoft.Office365.Outlook.ApiLibrary;
using PriraTor.Connectors.Microsoft.Office365.Outlook.ApiLibrary.Search;
using PriraTor.Connectors.Microsoft.Office365.Outlook.Common;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Client.Actions.Import;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.Extensions;
using PriraTor.Connectors.Sdk.Service;
using ActionResult = PriraTor.Connectors.Sdk.Client.ActionResult;
using IContext = PriraTor.Connectors.Sdk.Client.IContext;
using ISettings = PriraTor.Connectors.Sdk.Client.ISettings;
using PriraTor.Integrations.UI.BrowseWindow;
using PriraTor.Integrations.UI.BrowseWindow.ViewModels;

using global::Microsoft.Extensions.Logging;
using global::Microsoft.Graph;

internal class EmailRedirector : IJobImportDocuments, IRoutingImportDocuments
{
    /// <summary>
    /// Setting ids are shared by SettingDefinitions, OnBrowseSetting and LoadSettings, so renaming
    /// one affects saved settings and lookups in all three.
    /// </summary>
    private const string MAILBOX = "Mailbox";
    private const string SOURCE_MAILBOX_FOLDER = "SourceMailboxFolder";
    private const string MOVE_TO_MAILBOX_FOLDER = "MoveToMailboxFolder";
    private const string FILTER_EXPRESSION = "FilterExpression";
    private const string REDIRECT_MODE = "RedirectMode";
    private const string INCLUDE_ATTACHMENTS_FILTER = "IncludeAttachmentsFilter";
    private const string EXCLUDE_ATTACHMENTS_FILTER = "ExcludeAttachmentsFilter";
    private const string REDIRECT_COUNT_LIMIT = "RedirectCountLimit";
    /// <summary>
    /// These display strings are both the combo items and the keys of _redirectModeMap, so each
    /// text must match exactly in both places.
    /// </summary>
    private const string ALL_EMAILS = "All emails";
    private const string EMAILS_WITH_ATTACHMENTS = "Emails with attachments";
    private const string EMAILS_WITHOUT_ATTACHMENTS = "Emails without Attachments";

    private readonly Connector _connector;
    private readonly string[] REDIRECT_MODES = [ALL_EMAILS, EMAILS_WITH_ATTACHMENTS, EMAILS_WITHOUT_ATTACHMENTS];
    /// <summary>
    /// LoadSettings looks up the saved combo text here; a value outside these three keys throws
    /// KeyNotFoundException, which ImportDocumentsAsync reports as an error.
    /// </summary>
    private readonly Dictionary<string, EmailRedirectModes> _redirectModeMap = new()
    {
        [ALL_EMAILS] = EmailRedirectModes.AllEmails,
        [EMAILS_WITH_ATTACHMENTS] = EmailRedirectModes.EmailsWithAttachments,
        [EMAILS_WITHOUT_ATTACHMENTS] = EmailRedirectModes.EmailsWithoutAttachments
    };

    public EmailRedirector(Connector connector)
    {
        _connector = connector;
    }

    public bool SettingDefinitions(
        IContext context,
        ISettings import_documents_settings)
    {
        // Browsing the two folder settings is handled by OnBrowseSetting; any other browse request
        // is cancelled there.
        import_documents_settings.SettingBrowsing += OnBrowseSetting;

        // A blank mailbox is passed on unchanged to GetMailboxClient in both browsing and
        // redirecting.
        import_documents_settings.AddTextSetting(
            MAILBOX,
            "Mailbox",
            "The user id or user principal name (e.g. invoices@company.example) of the mailbox to search for emails to redirect." +
            " Or leave blank for the authenticated user's mailbox (not available when using application permissions)",
            ConnectorTextBoxValidations.None);

        import_documents_settings.AddBrowseSetting(
            SOURCE_MAILBOX_FOLDER,
            "Source folder",
            "Select the mailbox folder to search for emails to redirect",
            ConnectorBrowseButtons.SelectFolder);

        import_documents_settings.AddBrowseSetting(
            MOVE_TO_MAILBOX_FOLDER,
            "Move to folder",
            "Redirect matched emails to this mailbox folder",
            ConnectorBrowseButtons.SelectFolder);

        import_documents_settings.AddListSetting(
            REDIRECT_MODE,
            "Redirect Mode",
            "Redirect emails using this mode",
            ConnectorEditModes.Combo,
            selected_index: EMAILS_WITHOUT_ATTACHMENTS,
            items: REDIRECT_MODES);

        // The value is parsed by SearchParsing.ParseSearchExpression in LoadSettings and sent to
        // the server as part of the message query.
        import_documents_settings.AddTextSetting(
            FILTER_EXPRESSION,
            "Filter Expression",
            "Also filter emails in the mailbox folder using this custom expression. For example, '{from} contains {o365mc@microsoft.com}'",
            ConnectorTextBoxValidations.None,
            defaultValue: string.Empty);

        // With "*.*" as the default, any named non-inline attachment counts as an include match
        // unless the exclude filter catches it first.
        import_documents_settings.AddTextSetting(
            INCLUDE_ATTACHMENTS_FILTER,
            "Include attachments filter",
            "Only redirect emails that have one or more attachments matching this filter. For example, '*.pdf;*.tif' for PDF and TIF files",
            ConnectorTextBoxValidations.None,
            defaultValue: "*.*");

        import_documents_settings.AddTextSetting(
            EXCLUDE_ATTACHMENTS_FILTER,
            "Exclude attachments filter",
            "Skip emails that have one or more attachments matching this filter. For example, '*.txt' for TXT files",
            ConnectorTextBoxValidations.None,
            defaultValue: string.Empty);

        // DigitsOnly keeps the value numeric; LoadSettings reads it with a default of 0, and
        // RedirectEmails treats 0 as no limit.
        import_documents_settings.AddTextSetting(
            REDIRECT_COUNT_LIMIT,
            "Redirect count limit",
            "Stop searching after this many emails have been redirected, default is 0 for unlimited",
            ConnectorTextBoxValidations.DigitsOnly,
            defaultValue: "0");

        return true;
    }

    /// <summary>
    /// Shows a folder picker for the source and move-to settings, listed by name, using the mailbox
    /// typed into the Mailbox setting. Only a successful browse returns before the final line; an
    /// unknown setting, a client that could not be created, or an exception all end with e.Cancel
    /// set to true.
    /// </summary>
    private void OnBrowseSetting(object? sender, SettingBrowsingEventArgs e)
    {
        try
        {
            if (!_connector.CreateClient(e.Context, e.ConnectionSettings, out var client))
            {
                e.Cancel = true;
                return;
            }

            var setting_id = e.CurrentSetting.Id;

            if (setting_id == SOURCE_MAILBOX_FOLDER ||
                setting_id == MOVE_TO_MAILBOX_FOLDER)
            {
                var mailbox = e.ActionSettings[MAILBOX].Value;

                var settings = new BrowseWindowSettings
                {
                    DisplayType = DisplayTypes.List,
                    SortType = SortTypes.ByName
                };

                var mailbox_client = client.GetMailboxClient(mailbox);
                ClientUtils.BrowseMailboxes(e, mailbox_client, settings);

                return;
            }
        }
        catch (Exception ex)
        {
            e.Context.Logger.LogWarning(ex, "Browse setting failed. Ex={Exception}", ex.ToString());
            // The warning log keeps the full exception, while the user sees only its message.
            e.Context.LogUserErrorMessage($"OnBrowseSetting Ex: {ex.Message}");
        }

        e.Cancel = true;
    }

    /// <summary>
    /// Reads and checks the saved settings and builds the options for one run, throwing when either
    /// folder is empty so ImportDocumentsAsync can report it. Placeholders in the folder values are
    /// replaced before the stored folder identity is deserialised, and only its Id is kept.
    /// </summary>
    private EmailRedirectorOptions LoadSettings(IContext context, ISettings import_documents_settings)
    {
        var source_folder = import_documents_settings[SOURCE_MAILBOX_FOLDER].Value;
        if (string.IsNullOrEmpty(source_folder))
        {
            throw new Exception("Source mailbox folder has not been specified");
        }

        var move_to_folder = import_documents_settings[MOVE_TO_MAILBOX_FOLDER].Value;
        if (string.IsNullOrEmpty(move_to_folder))
        {
            throw new Exception("Move to mailbox folder has not been specified");
        }

        // A null value yields an empty array, and empty entries are dropped, so "*.pdf;;*.tif;"
        // gives ["*.pdf", "*.tif"] and ";" gives none.
        var include_filters = 
            import_documents_settings[INCLUDE_ATTACHMENTS_FILTER].Value
                ?.Split(';', StringSplitOptions.RemoveEmptyEntries) ?? [];

        var exclude_filters =
            import_documents_settings[EXCLUDE_ATTACHMENTS_FILTER].Value
                ?.Split(';', StringSplitOptions.RemoveEmptyEntries) ?? [];

        var settings_serialiser = new MailFolderIdentitySettingSerialiser();

        return new EmailRedirectorOptions
        {
            Mailbox = import_documents_settings[MAILBOX].Value,
            SourceFolderId = settings_serialiser.Deserialise(context.ReplacePlaceholders(source_folder)).Id,
            MoveToFolderId = settings_serialiser.Deserialise(context.ReplacePlaceholders(move_to_folder)).Id,
            FilterExpression = SearchParsing.ParseSearchExpression(import_documents_settings[FILTER_EXPRESSION].Value),
            Mode = _redirectModeMap[import_documents_settings[REDIRECT_MODE].Value],
            IncludeAttachmentFilter = !include_filters.Any() ? new AnyAttachmentFilter() : new AttachmentNamePatternFilter(include_filters),
            ExcludeAttachmentFilter = !exclude_filters.Any() ? new NoneAttachmentFilter() : new AttachmentNamePatternFilter(exclude_filters),
            CountLimit = import_documents_settings[REDIRECT_COUNT_LIMIT].ValueAsInt32(defaultValue: 0)
        };
    }

    /// <summary>
    /// Runs one redirect pass, mapping each outcome onto an ImportedDocumentsResult. A cancellation
    /// surfacing as OperationCanceledException becomes Cancel, and any other exception, including
    /// those from LoadSettings, is logged and returned as an error carrying its message.
    /// </summary>
    public async Task<ImportedDocumentsResult> ImportDocumentsAsync(
        IContext context,
        ISettings connection_settings,
        ISettings import_documents_settings,
        IEnumerable<string> files_to_import,
        IEnumerable<string> files_to_delete,
        string target_folder,
        CancellationToken cancellation_token = default)
    {
        try
        {
            var redirect_options = LoadSettings(context, import_documents_settings);

            // Ordinal string comparison of the two ids, done before a client is created; moving
            // into the source folder would return the same messages on every re-query.
            if (redirect_options.SourceFolderId.Equals(redirect_options.MoveToFolderId))
            {
                return ImportedDocumentsResult.Error("Cannot redirect emails to same mailbox folder");
            }

            var (result, client, message) = _connector.CreateClient(context, connection_settings);
            if (result != ActionProviderResult.Success)
            {
                return new ImportedDocumentsResult
                {
                    Result = result,
                    ErrorMessage = message
                };
            }

            var mailbox_client = client.GetMailboxClient(redirect_options.Mailbox);

            // Only Success, Cancelled and Unauthorized have their own results; every other
            // ActionResult falls through to the generic error below.
            switch (await RedirectEmails(context.Logger, mailbox_client, redirect_options, cancellation_token).ConfigureAwait(false))
            {
                case ActionResult.Success:
                    return ImportedDocumentsResult.Accept();
                case ActionResult.Cancelled:
                    return ImportedDocumentsResult.Cancel();
                case ActionResult.Unauthorized:
                    return ImportedDocumentsResult.Unauthorised();
                default:
                    break;
            }

            return ImportedDocumentsResult.Error("Redirect emails failed");
        }
        catch (OperationCanceledException)
        {
            return ImportedDocumentsResult.Cancel();
        }
        catch (Exception ex)
        {
            context.Logger.LogWarning(ex, "{Exception}", ex.ToString());
            context.LogUserErrorMessage($"ImportDocumentsAsync Ex: {ex.Message}");

            return ImportedDocumentsResult.Error(ex.Message);
        }
    }

    /// <summary>
    /// Turns the redirect mode into a server-side search filter, so the first attachment check
    /// happens in the query, and CanRedirectEmail then checks each message again. A mode outside
    /// the enum's three values throws ArgumentException.
    /// </summary>
    private static MessageFilterOptions GetMessageFilterFromOptions(EmailRedirectorOptions options)
    {
        var message_search_filter = options.Mode switch
        {
            EmailRedirectModes.AllEmails => ApiLibrary.EmailSearchFilter.None,
            EmailRedirectModes.EmailsWithAttachments => ApiLibrary.EmailSearchFilter.WithAttachments,
            EmailRedirectModes.EmailsWithoutAttachments => ApiLibrary.EmailSearchFilter.WithoutAttachments,
            _ => throw new ArgumentException($"Redirect mode '{options.Mode}' is not supported"),
        };

        return new MessageFilterOptions
        {
            FilterExpression = options.FilterExpression,
            SearchResultFilter = message_search_filter
        };
    }

    /// <summary>
    /// Pages through the source folder and moves each message that CanRedirectEmail accepts. After
    /// each page the query is run again from the start with the skipped count as its offset. For
    /// example, a page of 10 with 3 skipped and 7 moved gives a new query that skips 3. The loop
    /// ends on an empty page, when the count limit is reached, or at the first failed move or
    /// query; messages already moved stay moved.
    /// </summary>
    private static async Task<ActionResult> RedirectEmails(
        ILogger logger,
        OutlookMailboxClient client,
        EmailRedirectorOptions options,
        CancellationToken cancellation_token)
    {
        var message_filter_options = GetMessageFilterFromOptions(options);

        var get_messages_result = client.GetMessagesAsync(options.SourceFolderId, message_filter_options, 0, cancellation_token);
        // Only a failure that is not a cancellation returns early.
        if (!get_messages_result.Success && !get_messages_result.Cancelled)
        {
            return get_messages_result.ToActionResult();
        }

        var page_collection = get_messages_result.Value!;
        var has_page_items = await page_collection.GetFirstPageAsync(cancellation_token).ConfigureAwait(false);
        if (has_page_items)
        {
            // TotalCount comes from the first query only, so it serves as the denominator in
            // progress logs even though later queries return fewer messages.
            var candidate_message_count = page_collection.TotalCount;

            int redirected_message_count = 0;
            int skipped_messages_count = 0;

            // Counts every message seen across all pages, including null and skipped ones, and is
            // used only for logging.
            int mailbox_message_number = 0;

            while (has_page_items)
            {
                var page_message_count = page_collection.Items.Count;

                logger.LogInformation("Current page message count = {MessageCount}", page_message_count);

                foreach (var message in page_collection.Items)
                {
                    // A null entry is logged and passed over, but it is not added to
                    // skipped_messages_count.
                    if (message is null)
                    {
                        logger.LogWarning("Retrieve email {MessageNumber} of {MessageCount} failed", ++mailbox_message_number, candidate_message_count);
                        continue;
                    }

                    if (!CanRedirectEmail(logger, message, options))
                    {
                        logger.LogInformation("Skipped email {MessageNumber} of {MessageCount} messages", ++mailbox_message_number, candidate_message_count);
                        // Skipped messages stay in the source folder, so this count becomes the
                        // offset of the next query.
                        skipped_messages_count++;

                        continue; // for
                    }

                    logger.LogInformation("Redirecting email {MessageNumber} of {MessageCount} messages", ++mailbox_message_number, candidate_message_count);

                    var move_result = await client.MoveMessageAsync(message.Id, options.MoveToFolderId, cancellation_token).ConfigureAwait(false);
                    if (!move_result.Success)
                    {
                        // fail fast
                        logger.LogWarning("Redirect email failed. MessageId={Id} Error={Error}", message.Id, move_result.ErrorMessage);
                        // The first failed move ends the whole run, with the move's failure
                        // converted to the action result.
                        return move_result.ToActionResult();
                    }

                    redirected_message_count++;

                    // is there an upper limit on how many emails to redirect?
                    if (options.CountLimit > 0 && redirected_message_count >= options.CountLimit)
                    {
                        logger.LogInformation("Reached redirect limit of {Limit} emails, exiting loop", options.CountLimit);
                        return ActionResult.Success;
                    }
                }

                // get the next page (no need to skip messages as we've moved them)
                get_messages_result = client.GetMessagesAsync(options.SourceFolderId, message_filter_options, skipped_messages_count, cancellation_token);
                if (!get_messages_result.Success && !get_messages_result.Cancelled)
                {
                    return get_messages_result.ToActionResult();
                }

                page_collection = get_messages_result.Value!;
                // The next query is opened with GetFirstPageAsync rather than by moving to a
                // further page of the old query, because the old result set no longer matches the
                // folder.
                has_page_items = await page_collection.GetFirstPageAsync(cancellation_token).ConfigureAwait(false);
            }
        }

        return ActionResult.Success;
    }

    /// <summary>
    /// Decides whether one message should be moved under the chosen mode and attachment filters.
    /// Any exception, including ArgumentNullException from Where when Attachments is null, is
    /// logged and the message is skipped, and a mode with no case also returns false.
    /// </summary>
    private static bool CanRedirectEmail(ILogger logger, Message email, EmailRedirectorOptions options)
    {
        try
        {
            switch (options.Mode)
            {
                case EmailRedirectModes.AllEmails:
                    // always redirect all emails
                    return true;

                case EmailRedirectModes.EmailsWithoutAttachments:
                    {
                        // HasAttachments is nullable, so a message with an unknown value is
                        // skipped, not redirected.
                        if (email.HasAttachments == false)
                        {
                            return true;
                        }

                        logger.LogDebug("Should skip email, it has one or more attachments");
                        return false;
                    }

                case EmailRedirectModes.EmailsWithAttachments:
                    {
                        // Inline attachments such as embedded images are ignored, so an email
                        // whose only attachments are inline is skipped in this mode.
                        var attachments = email.Attachments.Where(x => x.IsInline == false).ToArray();

                        var include_attachments = new List<string>();
                        var exclude_attachments = new List<string>();

                        foreach (var attachment in attachments)
                        {
                            if (string.IsNullOrEmpty(attachment.Name))
                            {
                                logger.LogWarning("Get attachment " + attachment.Id + " filename failed");
                                continue;
                            }

                            // Exclude is tested first, and its matches never reach the include
                            // list, so a name matching both filters counts as excluded.
                            if (options.ExcludeAttachmentFilter.IsMatch(attachment))
                            {
                                exclude_attachments.Add(attachment.Name);
                                continue; // for
                            }

                            if (options.IncludeAttachmentFilter.IsMatch(attachment))
                            {
                                include_attachments.Add(attachment.Name);
                            }
                        }

                        // One excluded attachment is enough to skip the message. For example, with
                        // include "*.pdf" and exclude "*.txt", an email with a.pdf and b.txt is
                        // skipped.
                        if (exclude_attachments.Any())
                        {
                            logger.LogDebug("Should skip email, one or more attachments matched exclude filter. Attachments=[{Names}]", string.Join("; ", exclude_attachments));
                            return false;
                        }

                        if (include_attachments.Any())
                        {
                            logger.LogDebug("Should redirect email, one or more attachments matched include filter. Attachments=[{Names}]", string.Join("; ", include_attachments));
                            return true;
                        }

                        // This also covers emails whose non-inline attachments all have empty
                        // names, because those were passed over above.
                        logger.LogDebug("Should skip email, no attachments matched the include/exclude filters");
                        return false;
                    }
            }
        }
        catch (Exception ex)
        {
            logger.LogWarning(ex, "{Exception}", ex.ToString());
        }

        return false;
    }
}

/// <summary>
/// Settings for one redirect run, resolved by LoadSettings. Folder ids are already deserialised,
/// filter strings are already turned into filter objects, and CountLimit is 0 when there is no
/// limit.
/// </summary>
internal class EmailRedirectorOptions
{
    public required string Mailbox { get; init; }

    public required string SourceFolderId { get; init; }

    public required string MoveToFolderId { get; init; }

    public required SearchExpression FilterExpression { get; init; }

    public required EmailRedirectModes Mode { get; init; }

    public required IAttachmentFilter IncludeAttachmentFilter { get; init; }

    public required IAttachmentFilter ExcludeAttachmentFilter { get; init; }

    public required int CountLimit { get; init; }
}

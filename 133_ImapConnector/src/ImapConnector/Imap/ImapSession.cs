/*
 * Wraps one Chilkat Imap object for the whole session. ConnectAsync runs first, and every later
 * call (listing, appending, downloading) works over that same connection until Dispose releases
 * it. Blocking Chilkat calls mostly run inside Task.Run. A failed call is turned into a
 * ClientResult error carrying _imap.LastErrorText, which is read right after the failing call.
 * Both download paths select the mailbox and gather UIDs, then hand them to DownloadAsync.
 * DownloadAsync fetches each message, lets ImapUtil filter and save it, and then deletes or moves
 * it on the server. The selected mailbox is state on _imap that every later fetch reads from.
 */
using Microsoft.Extensions.Logging;
using PriraTor.Connectors.Sdk.Client;
using ImapConnector.Types;

namespace ImapConnector.Imap;

/// <summary>
/// One IMAP session over a Chilkat Imap, as the connector's actions, its connection test and the select-emails form
/// use it: connect and sign in, list mailboxes, list and download the messages of the chosen mailbox (each through
/// ImapUtil, which decides what is saved), and append an .eml file to a mailbox. Every call answers a ClientResult
/// and does not throw. Written from its callers (no part holds it); it unlocks the component as the POP3 session does.
/// </summary>
internal sealed class ImapSession : IDisposable
{
    private const string UNLOCK_CODE = "YOUR_CHILKAT_UNLOCK_CODE";
    /// <summary>
    /// Passed to ConnectTimeout in ConnectAsync. It bounds only the connect, not later commands.
    /// </summary>
    private const int CONNECTION_TIMEOUT = 10;

    private readonly ILogger _logger;
    /// <summary>
    /// Carries the connection, the selected mailbox and the LastErrorText that each method reads
    /// after a failure.
    /// </summary>
    private readonly Chilkat.Imap _imap = new();

    public ImapSession(ILogger logger)
    {
        _logger = logger ?? throw new ArgumentNullException(nameof(logger));

        // A failed unlock is only logged; every later call then fails with the refusal.
        if (!_imap.UnlockComponent(UNLOCK_CODE))
        {
            _logger.LogWarning(_imap.LastErrorText);
        }
    }

    public async Task<ClientResult> ConnectAsync(EmailConnectionOptions connection_options, CancellationToken cancellation_token = default)
    {
        try
        {
            _imap.Port = connection_options.Port;
            // Implicit TLS sets Ssl and explicit TLS sets StartTls. Any other security type leaves
            // both false, which gives an unencrypted connection.
            _imap.Ssl = connection_options.SecurityType == SecurityTypes.ImplicitSSLTLS;
            _imap.StartTls = connection_options.SecurityType == SecurityTypes.ExplicitSSLTLS;
            _imap.ConnectTimeout = CONNECTION_TIMEOUT;

            _logger.LogInformation($"Connecting to IMAP Server = {connection_options.Server}, Port = {connection_options.Port}");
            // The token only stops the Task.Run from starting. Once Connect is running, it is
            // bounded by the timeout instead.
            if (!await Task.Run(() => _imap.Connect(connection_options.Server), cancellation_token).ConfigureAwait(false))
            {
                return ClientResult.Error(_imap.LastErrorText);
            }

            // The options' handler authenticates on the same _imap. A false result is reported as
            // Unauthorised, which is distinct from the Error of a failed connect.
            if (!await connection_options.AuthenticationHandler.AuthenticateAsync(_imap, cancellation_token).ConfigureAwait(false))
            {
                return ClientResult.Unauthorised(_imap.LastErrorText);
            }
            return ClientResult.Ok();
        }
        catch (Exception ex)
        {
            _logger.LogWarning(ex, ex.ToString());
            return ClientResult.Error(ex.Message);
        }
    }

    public async Task<ClientResult> DisconnectAsync()
    {
        _logger.LogInformation("Disconnecting IMAP session");
        return await Task.Run(() => _imap.Disconnect()).ConfigureAwait(false) ? ClientResult.Ok() : ClientResult.Error(_imap.LastErrorText);
    }

    /// <summary>Every mailbox of the account.</summary>
    public Task<ClientResult<List<string>>> GetMailboxesAsync() => GetMailboxesAndFoldersAsync("", "*");

    /// <summary>The mailboxes under 'reference' matching 'pattern': "%" lists one level, "*" every level.</summary>
    public async Task<ClientResult<List<string>>> GetMailboxesAndFoldersAsync(string reference, string pattern)
    {
        var mailboxes = await Task.Run(() => _imap.ListMailboxes(reference, pattern)).ConfigureAwait(false);
        return mailboxes == null ? ClientResult<List<string>>.Error(_imap.LastErrorText) : ClientResult.Ok(mailboxes);
    }

    public async Task<ClientResult> AppendEmlToMailboxAsync(string eml_path, string mailbox)
    {
        _logger.LogInformation($"Appending '{eml_path}' to mailbox '{mailbox}'");
        // AppendMimeFile takes the mailbox first and the file path second.
        return await Task.Run(() => _imap.AppendMimeFile(mailbox, eml_path)).ConfigureAwait(false)
            ? ClientResult.Ok()
            : ClientResult.Error($"Unable to append the email to mailbox '{mailbox}' - {_imap.LastErrorText}");
    }

    /// <summary>The messages of the options' mailbox that pass its search filter, up to the download limit, for the select-emails form.</summary>
    public async Task<ClientResult<List<EmailItem>>> GetAvailableEmailsAsync(IContext context, EmailDownloadOptions download_options, CancellationToken cancellation_token)
    {
        // This call selects the mailbox, so the FetchSingle calls below read from it.
        var uids = await SearchMailboxAsync(download_options).ConfigureAwait(false);
        if (uids == null)
        {
            return ClientResult<List<EmailItem>>.Error(_imap.LastErrorText);
        }

        var items = new List<EmailItem>();
        foreach (var uid in uids)
        {
            // The token is checked before each message, so cancelling stops between fetches and
            // throws OperationCanceledException to the caller.
            cancellation_token.ThrowIfCancellationRequested();
            // The limit counts listed items only. Messages that fail to fetch or are filtered out
            // do not count toward it. Example: with a limit of 5 and 8 UIDs, 2 of them filtered
            // out, the loop stops after the fifth listed item.
            if (LimitReached(download_options, items.Count))
            {
                break;
            }
            using var email = _imap.FetchSingle(uid);
            if (email == null)
            {
                _logger.LogWarning($"Fetch email {uid} failed - {_imap.LastErrorText}");
                continue;
            }
            if (!ImapUtil.CanProcessEmail(context, _imap, email, download_options))
            {
                continue;
            }
            // A message with no plain-text body falls back to its HTML body and is flagged, so the
            // form renders it as HTML.
            var plain_text = email.GetPlainTextBody();
            items.Add(new EmailItem
            {
                Uid = uid,
                Subject = email.Subject,
                From = email.From,
                Received = email.GetDt().AsLocalDateTime(),
                NumAttachments = email.NumAttachments,
                SizeInBytes = email.Size,
                BodyText = string.IsNullOrEmpty(plain_text) ? email.GetHtmlBody() : plain_text,
                UseHTMLFormat = string.IsNullOrEmpty(plain_text)
            });
        }
        return ClientResult.Ok(items);
    }

    /// <summary>Downloads every message of the options' mailbox that passes its filters, up to the download limit.</summary>
    public async Task<ClientResult<ImportItems>> DownloadAvailableEmailsAsync(EmailDownloadOptions download_options, string save_to_folder, IContext context,
        CancellationToken cancellation_token)
    {
        var uids = await SearchMailboxAsync(download_options).ConfigureAwait(false);
        if (uids == null)
        {
            return ClientResult<ImportItems>.Error(_imap.LastErrorText);
        }
        // check_filter is true here because the search result is the mailbox's UIDs, so the
        // options' filter is applied to each message in DownloadAsync.
        return await DownloadAsync(uids, download_options, save_to_folder, context, check_filter: true, cancellation_token).ConfigureAwait(false);
    }

    /// <summary>Downloads the messages the user chose in the select-emails form.</summary>
    public async Task<ClientResult<ImportItems>> DownloadEmailsAsync(EmailItem[] selected_emails, EmailDownloadOptions download_options, string save_to_folder,
        IContext context)
    {
        // IMAP UIDs are only meaningful within their mailbox, so the mailbox is selected again
        // before the chosen UIDs are fetched.
        if (!await Task.Run(() => _imap.SelectMailbox(download_options.Mailbox)).ConfigureAwait(false))
        {
            return ClientResult<ImportItems>.Error(_imap.LastErrorText);
        }
        // The user already picked these messages, so the filter is skipped. A null selection
        // downloads nothing, and this path cannot be cancelled.
        return await DownloadAsync((selected_emails ?? []).Select(item => item.Uid).ToArray(), download_options, save_to_folder, context,
            check_filter: false, CancellationToken.None).ConfigureAwait(false);
    }

    public void Dispose() => _imap.Dispose();

    private async Task<uint[]?> SearchMailboxAsync(EmailDownloadOptions download_options)
    {
        _logger.LogInformation($"Selecting mailbox '{download_options.Mailbox}'");
        if (!await Task.Run(() => _imap.SelectMailbox(download_options.Mailbox)).ConfigureAwait(false))
        {
            return null;
        }
        return await Task.Run(() => _imap.SearchAll()).ConfigureAwait(false);
    }

    /// <summary>
    /// A limit of zero or less means no limit. Example: with a limit of 3 this turns true once the
    /// count reaches 3; with a limit of 0 it never does.
    /// </summary>
    private static bool LimitReached(EmailDownloadOptions download_options, int count) =>
        download_options.DownloadCountLimit > 0 && count >= download_options.DownloadCountLimit;

    private async Task<ClientResult<ImportItems>> DownloadAsync(uint[] uids, EmailDownloadOptions download_options, string save_to_folder, IContext context,
        bool check_filter, CancellationToken cancellation_token)
    {
        // The paths of each message are merged before its result is checked, so a failing
        // message's partial output still lands in import_items.
        var import_items = new ImportItems { OutputFilePaths = [], IndexFilePaths = [] };
        var downloaded = 0;
        // The progress total is uids.Length. Filtered, failed or limit-cut messages keep the count
        // below that total, and Complete closes the item either way.
        using var progress_item = context.ProgressItems.CreateItem("Downloading Email(s) ... Please Wait", "", uids.Length);
        foreach (var uid in uids)
        {
            cancellation_token.ThrowIfCancellationRequested();
            if (LimitReached(download_options, downloaded))
            {
                break;
            }
            using var email = await Task.Run(() => _imap.FetchSingle(uid)).ConfigureAwait(false);
            if (email == null)
            {
                _logger.LogWarning($"Fetch email {uid} failed - {_imap.LastErrorText}");
                continue;
            }
            if (check_filter && !ImapUtil.CanProcessEmail(context, _imap, email, download_options))
            {
                continue;
            }

            var (result, items) = await ImapUtil.ProcessEmailAsync(context, email, uid.ToString(), save_to_folder, download_options).ConfigureAwait(false);
            if (items != null)
            {
                import_items.OutputFilePaths.AddRange(items.OutputFilePaths);
                import_items.IndexFilePaths.AddRange(items.IndexFilePaths);
            }
            // The first processing failure ends the whole download with its message. Messages
            // already processed have been moved or deleted, and the paths gathered so far are not
            // returned.
            if (!result.Success)
            {
                return ClientResult<ImportItems>.Error(result.ErrorMessage);
            }
            // Only processed messages count here, so fetch failures and filtered messages do not
            // use up the download limit.
            downloaded++;
            progress_item.Update($"Downloaded email {downloaded}", downloaded);

            // A processed message moves to the chosen mailbox, or is deleted when none is set, so the next import
            // does not fetch it again.
            if (string.IsNullOrEmpty(download_options.MoveToMailbox))
            {
                // A failed delete or move is only logged and does not stop the download.
                if (!await Task.Run(() => _imap.DeleteMessage(uid)).ConfigureAwait(false))
                {
                    _logger.LogWarning($"Delete email {uid} failed - {_imap.LastErrorText}");
                }
            }
            else if (!await Task.Run(() => _imap.MoveMessage(uid, download_options.MoveToMailbox)).ConfigureAwait(false))
            {
                _logger.LogWarning($"Move email {uid} to '{download_options.MoveToMailbox}' failed - {_imap.LastErrorText}");
            }
        }
        progress_item.Complete($"Downloaded {downloaded} email(s)");
        return ClientResult.Ok(import_items);
    }
}

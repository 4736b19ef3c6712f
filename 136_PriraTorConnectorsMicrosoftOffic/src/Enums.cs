namespace PriraTor.Connectors.Microsoft.Office365.Outlook.ApiLibrary;

/// <summary>
/// Application or delegated permissions for reaching the mailboxes.
/// </summary>
public enum PermissionTypes
{
    Application,
    Delegated,
}

/// <summary>
/// Folder names as the mail API spells them, all lower case with no spaces; a change in spelling
/// would no longer match the service's folder.
/// </summary>
public static class WellKnownFolderNames
{
    public const string ARCHIVE = "archive";
    public const string CLUTTER = "clutter";
    public const string CONFLICTS = "conflicts";
    public const string CONVERSATION_HISTORY = "conversationhistory";
    public const string DELETED_ITEMS = "deleteditems";
    public const string DRAFTS = "drafts";
    public const string INBOX = "inbox";
    public const string JUNK_EMAIL = "junkemail";
    public const string LOCAL_FAILURES = "localfailures";
    public const string MSG_FOLDER_ROOT = "msgfolderroot";
    public const string OUTBOX = "outbox";
    public const string RECOVERABLE_ITEMS_DELETIONS = "recoverableitemsdeletions";
    public const string SCHEDULED = "scheduled";
    public const string SEARCH_FOLDERS = "searchfolders";
    public const string SENT_ITEMS = "sentitems";
    public const string SERVER_FAILURES = "serverfailures";
    public const string SYNC_ISSUES = "syncissues";
}

/// <summary>
/// The order of members fixes their numeric values, so new members should go at the end if the
/// values are stored.
/// </summary>
public enum ResultStatus
{
    /// <summary>
    /// The end result was success
    /// </summary>
    Success,
    /// <summary>
    /// The users actions cancelled the workflow
    /// </summary>
    Cancelled,
    /// <summary>
    /// The workflow encountered an unexpected error
    /// </summary>
    Error,
    /// <summary>
    /// The user did not have sufficient permissions to complete the operation
    /// </summary>
    Unauthorised,
    // The names the connector (107) uses: a connection refused for its credentials is Unauthorised.
    Successful = Success,
    ConnectionError = Unauthorised,
}

/// <summary>
/// Contains the result status of an operation.
/// </summary>
public interface IClientResult
{
    /// <summary>
    /// The outcome of the executed operation.
    /// </summary>
    ResultStatus Status { get; init; }

    /// <summary>
    /// True if the operation succeeded and some or all documents were
    /// transferred and filed.
    /// False if the result was cancelled by a user or if errors were encountered.
    /// In the case of cancellation and/or errors some or all documents may not be filed.
    /// </summary>
    bool Success { get; }

    /// <summary>
    /// True if the result was cancelled by the user.
    /// This may occur at any time during the data retrieval or filing operations.
    /// </summary>
    bool Cancelled { get; }

    /// <summary>
    /// Contains a descriptive error message if the operation
    /// did not succeed. This is not intended for
    /// end users and is primarily for logging purposes.
    /// </summary>
    string? ErrorMessage { get; init; }
}

/// <summary>
/// Whether a mail search keeps only messages with attachments, only those without, or applies no
/// attachment condition at all.
/// </summary>
public enum EmailSearchFilter
{
    None,
    HasAttachments,
    NoAttachments,
    // The names the connector (107) uses.
    Any = None,
    WithAttachments = HasAttachments,
    WithoutAttachments = NoAttachments,
    WithFileAttachments = HasAttachments,
    AnyAttachments = HasAttachments,
}

namespace PriraTor.Connectors.Sdk.Client
{
    /// <summary>
    /// Error is -1 and UserCancelled is 0, so a default value means cancelled, not failed; these
    /// codes differ from ActionProviderResult.
    /// </summary>
    public enum ActionResult
    {
        Error = -1,
        UserCancelled = 0,
        UserAccepted = 1,
        Unauthorised = 2,
        // The names connectors and hosts return and test: the same codes as UserCancelled/UserAccepted.
        Cancelled = UserCancelled,
        Success = UserAccepted,
        // The name connectors return for a failed action: the Error code.
        Failed = Error,
        OK = UserAccepted,
        // Names Core (110) uses; new members (an alias where the name means a member above).
        Accept = Success,
        Normal = 4,
        SystemError = 5,
        // Names the connectors (135 185 192 193) return: aliases of the codes above, and one new code.
        True = UserAccepted,
        ActionSuccessful = UserAccepted,
        Connected = UserAccepted,
        Saved = UserAccepted,
        Cancel = UserCancelled,
        Fail = Error,
        ActionFailed = Error,
        NotSupported = 6,
        ActionNotSupported = NotSupported,
        // The name the document splitter (173) returns for a failed action.
        PriraTorError = Error,
        // Results the FTP connector (117) gives: try the action again later, or stop the whole job.
        Retry = 7,
        Halt = 8,
        // The WebDAV connector's (196) output result when it leaves the document to the next output.
        Fallthrough = 9,
        // Names the ZenviNix connector (161) returns.
        Ok = UserAccepted,
        NotOk = Error,
        Failure = Error,
        // The name the CyviRel connector (129) answers when a field has nothing to browse.
        None = UserCancelled,
        // Names the finance connectors (238) return: aliases of the codes above.
        Exception = Error,
        UnknownError = Error,
        NotImplemented = NotSupported,
        // The name the Melviria connector (228) returns for a missing or invalid setting value.
        InvalidSettingsValue = Error,
        // Names the DocuShare Flex connector (237) returns: a failure that stops the job, one worth retrying, a Yes answer.
        FatalFail = Halt,
        FailedRetry = Retry,
        Yes = UserAccepted,
        // The Australian Business Register connector (152): a failure worth retrying.
        TransientFailure = Retry,
        // The ZalsaRen Affinity connector (124) returns Updated once it has filled the field definitions.
        Updated = UserAccepted,
        // The US spelling (145).
        Unauthorized = Unauthorised,
        // Names the Box connector (091) uses: done, cancelled (or nothing chosen), failed.
        SUCCESS = UserAccepted,
        CANCEL = UserCancelled,
        NoAction = UserCancelled,
        ABORT = Error,
        // The Dropbox connector (211): an action that failed.
        ActionErrored = Error,
        // The DocuWare connector (148): the browse ended without a choice (cancelled).
        Abort = UserCancelled,
        // Names the Norvetra connector (140) returns: a field filled (UPDATED, Changed), nothing chosen (IGNORED), a document sent (UPLOADED).
        ERROR = Error,
        FAILED = Error,
        CANCELLED = UserCancelled,
        IGNORED = UserCancelled,
        UNAUTHORISED = Unauthorised,
        UPDATED = UserAccepted,
        UPLOADED = UserAccepted,
        Changed = UserAccepted,
        // The name the DocuShare connector (244) returns when nothing was done.
        NONE = UserCancelled,
        // The TalnoRel connector (142): a record was picked in the search window.
        DataFetched = UserAccepted,
        Continue = UserAccepted,
        // Names the Leap connector (146) returns: accepted (Okay), declined (Reject), not supported, a fault in the action.
        Okay = UserAccepted,
        Reject = UserCancelled,
        NOT_IMPLEMENTED = NotSupported,
        ProgramaticError = Error,
        // The Ixlevan Authority Purchases connector (247).
        ReturnOk = UserAccepted,
        Ignored = UserCancelled,
        // The Google Drive connector (109): a browse that filled the field, one that left it as it was, a failure.
        DATACHANGED = UserAccepted,
        NODATACHANGE = UserCancelled,
        ERRORWARN = Error,
        // The OneDrive connector (137).
        Canceled = UserCancelled,
        ConnectionFailed = Error,
        SelectedItems = UserAccepted,
        FailedRetryImmediately = Retry,
        Warning = 10,
        Successful = UserAccepted,
        // The MYOB AccountRight connector (115).
        Skipped = UserCancelled,
        Noop = UserCancelled,
        // The Office 365 Outlook connector (107).
        FATAL_ERROR = Error,
        SUCCEEDED = UserAccepted,
        Undefined = UserCancelled,
        IdentityNotValid = Error,
        ConnectionError = Unauthorised,
        // The Authority Altitude connector (202).
        CriticalError = Error,
        UnexpectedError = Error,
        // The Ixlevan Authority connector (131): a browse that failed.
        GeneralError = Error,
        // Names the Financial Edge NXT connector (174) returns: refused by the service, the user stopped, a failed
        // call, and a session to sign in again.
        AccessDenied = Unauthorised,
        AuthenticationFailed = Unauthorised,
        CredentialsFailed = Unauthorised,
        DoNotProceed = UserCancelled,
        CannotConnect = Error,
        TransactionFailed = Error,
        Reconnect = Retry,
        // The Xero connector (138).
        Completed = UserAccepted,
        Succeeded = UserAccepted,
        Terminate = Error,
        Unchanged = UserCancelled,
        // The SharePoint 2016 connector (101).
        InternalError = Error,
        // The eDocs REST connector (178).
        SERVER_ERR = Error,
        // The AlraVia Content Server connector (241): an upload step failed (the document is left as it was).
        NonFatalError = Error,


        // The TRIM .NET connector (209): a browse left without a choice; a failure.
        Escape = UserCancelled,
        ExceptionOccurred = Error,
        // The Therefore connector (141): a form the user cancelled or closed.
        NotExecuted = UserCancelled,
        // The VelviNix Financials connector (096): an upload that changed the system, one that changed nothing, and one
        // that stopped on an error.
        CHANGED = UserAccepted,
        NOT_CHANGED = UserCancelled,
        TERMINATOR = Error,
        // The NetDocuments connector (102): a timed-out call and bad settings are failures.
        ok = UserAccepted,
        TimedOut = Error,
        InvalidConfiguration = Error,
        // The VelviNix ECM connector (184): a value chosen (CONTINUE), an error (FAIL), nothing done (Ignore, NOTHING).
        CONTINUE = UserAccepted,
        FAIL = Error,
        Ignore = UserCancelled,
        NOTHING = UserCancelled,
        // The iManage Work desktop connector (224).
        Complete = UserAccepted,
        Incomplete = UserCancelled,
        Sucesss = UserAccepted,
        NotHandled = NotSupported,
        // The QuabeVex Content Manager connector (221): the action does not handle the call (the host does).
        Unhandled = NotSupported,
        // The Objective WebTalk Plus connector (156): a failed or refused sign-in (LoginFailed), settings that leave the connector unusable (Disabled), a failure
        // reported to the user (UserError), a completed import (Result); NotPerformed (new): a sign-in prompt the user dismissed,
        // which the connection test tells apart from a cancel.
        LoginFailed = Unauthorised,
        Disabled = Error,
        UserError = Error,
        Result = UserAccepted,
        NotPerformed = 11,
    }

    /// <summary>
    /// Same shape as ActionProviderResult&lt;T&gt; but keyed by the ActionResult codes.
    /// </summary>
    public class ActionResult<T>
    {
        public ActionResult(ActionResult result, T value, string? error_message = null)
        {
            Result = result;
            Value = value;
            ErrorMessage = error_message;
        }

        public ActionResult Result { get; }
        public T Value { get; }
        public string? ErrorMessage { get; }
    }
}

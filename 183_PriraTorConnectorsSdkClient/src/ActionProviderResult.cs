namespace PriraTor.Connectors.Sdk.Client
{
    /// <summary>
    /// Error is zero, so a default or unset value reads as an error. The values are distinct but
    /// not combined as flags.
    /// </summary>
    public enum ActionProviderResult
    {
        Error = 0,
        Cancelled = 1,
        Accepted = 2,
        Unauthorised = 4,
        Forbidden = 8,
        // Names Core (110) uses; new members (an alias where the name means a member above).
        Abort = Cancelled,
        Cancel = Cancelled,
        ConnectorIsNotAuthorised = Unauthorised,
        Fail = Error,
        Failed = Error,
        NotSupported = 14,
        Ok = Accepted,
        Success = Accepted,
        Successful = Accepted,
        Unsuccessful = Error,
        UserCancel = Cancelled,
        UserOk = Accepted,
        // Names the SFTP connector's import (175) reports: Imported is Accepted; NoDocuments a new result.
        Imported = Accepted,
        NoDocuments = 16,
        // Names the FTP connector (117) reports: UserCancelled is Cancelled; Retry and Halt as its ActionResult.
        UserCancelled = Cancelled,
        Retry = 32,
        Halt = 64,
        // The US spelling (145).
        Unauthorized = Unauthorised,
        // The Dropbox connector (211).
        AuthenticationFailed = Unauthorised,
        // Names the Norvetra connector (140) maps its client results onto.
        SUCCESS = Accepted,
        ERROR = Error,
        CANCELLED = Cancelled,
        UNAUTHORISED = Unauthorised,
        // The Leap connector (146): a call that failed with an exception.
        Exception = Error,
        // The Office 365 Outlook connector (107).
        OK = Accepted,
        CONFIGURED = Accepted,
        INVALID_SETTING = Error,
        FAILED = Error,
        NOT_CONFIGURED = Error,
        ConnectionError = Unauthorised,
        // The NetDocuments connector (102): a timed-out call and bad settings are failures.
        TimedOut = Error,
        InvalidConfiguration = Error,
    }

    /// <summary>
    /// A value and error message travel together; nothing here ties ErrorMessage to any particular
    /// Result.
    /// </summary>
    public class ActionProviderResult<T>
    {
        public ActionProviderResult(ActionProviderResult result, T value, string? error_message = null)
        {
            Result = result;
            Value = value;
            ErrorMessage = error_message;
        }

        public ActionProviderResult Result { get; }
        public T Value { get; }
        public string? ErrorMessage { get; }
    }
}

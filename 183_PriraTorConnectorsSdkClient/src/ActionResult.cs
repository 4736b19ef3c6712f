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
        // Names Core (110) uses; new members (an alias where the name means a member above).
        Accept = Success,
        Normal = 4,
        SystemError = 5,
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

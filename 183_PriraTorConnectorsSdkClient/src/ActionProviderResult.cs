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

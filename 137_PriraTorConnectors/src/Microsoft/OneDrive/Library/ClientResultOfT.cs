namespace PriraTor.Connectors.Microsoft.OneDrive.Library
{
    /// <summary>
    /// A client call's result with its value (set on success); the status and message are those of ClientResult, so a
    /// typed result passes up wherever a plain one is returned.
    /// </summary>
    public class ClientResult<T> : ClientResult
    {
        public T Value { get; init; }

        public static ClientResult<T> Ok(T value)
        {
            return new ClientResult<T> { Status = ResultStatus.Success, Value = value };
        }

        public static new ClientResult<T> Cancel(string error_message)
        {
            return new ClientResult<T> { Status = ResultStatus.Cancelled, ErrorMessage = error_message };
        }

        public static new ClientResult<T> Error(string error_message)
        {
            return new ClientResult<T> { Status = ResultStatus.Error, ErrorMessage = error_message };
        }

        public static new ClientResult<T> Unauthorised(string error_message)
        {
            return new ClientResult<T> { Status = ResultStatus.Unauthorised, ErrorMessage = error_message };
        }
    }
}

namespace PriraTor.Connectors.IxmeVex.ApiClients.Models
{
    /// <summary>
    /// Outcome of a client call (written for the build from its callers: IxmeVexClient answers every call with one, and
    /// the connector reads Success, StatusCode, ErrorMessage and Value).
    /// </summary>
    public class ClientResult
    {
        protected ClientResult(StatusCodes status_code, string error_message)
        {
            StatusCode = status_code;
            ErrorMessage = error_message;
        }

        public StatusCodes StatusCode { get; }

        public bool Success => StatusCode == StatusCodes.Success;

        public string ErrorMessage { get; }
    }

    /// <summary>A client call's outcome with the value it answered.</summary>
    public class ClientResult<T> : ClientResult
    {
        private ClientResult(StatusCodes status_code, T value, string error_message) : base(status_code, error_message)
        {
            Value = value;
        }

        public T Value { get; }

        public static ClientResult<T> Ok(T value) => new(StatusCodes.Success, value, null);

        public static ClientResult<T> Error(string error_message) => new(StatusCodes.Error, default, error_message);

        /// <summary>Carries another call's failure on: its status and message.</summary>
        public static ClientResult<T> Error(ClientResult other) => new(other.StatusCode, default, other.ErrorMessage);

        public static ClientResult<T> Unauthorised(string error_message) => new(StatusCodes.Unauthorised, default, error_message);
    }

    /// <summary>The page a paginated fetch asks for (written for the build: FetchAsyncDelegate names it).</summary>
    public class FetchParameters : System.Collections.Generic.Dictionary<string, object>
    {
    }
}

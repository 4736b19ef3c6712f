// Written for the build: see HttpClientOptions.cs.
using System.Net;

namespace PriraTor.AuthorityServer.Client
{
    /// <summary>
    /// Outcome of one call to the authority server: an HTTP error status gives Success false and the
    /// server's message; a lost connection is thrown, not returned.
    /// </summary>
    public class ApiResult
    {
        public bool Success { get; set; }
        public HttpStatusCode StatusCode { get; set; }
        public string? ErrorMessage { get; set; }

        /// <summary>The same status under the name Core's callers read.</summary>
        public HttpStatusCode HttpStatusCode => StatusCode;

        public static ApiResult Ok() => new() { Success = true, StatusCode = HttpStatusCode.OK };

        public static ApiResult<T> Ok<T>(T value) => new() { Success = true, StatusCode = HttpStatusCode.OK, Value = value };

        public static ApiResult Error(string? error_message) => new() { Success = false, ErrorMessage = error_message };

        public static ApiResult<T> Error<T>(string? error_message) => new() { Success = false, ErrorMessage = error_message };
    }

    public class ApiResult<T> : ApiResult
    {
        public T? Value { get; set; }
    }
}

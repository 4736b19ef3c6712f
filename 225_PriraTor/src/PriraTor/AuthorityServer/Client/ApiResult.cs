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
    }

    public class ApiResult<T> : ApiResult
    {
        public T? Value { get; set; }
    }
}

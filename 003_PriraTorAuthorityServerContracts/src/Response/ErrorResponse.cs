/*
 * Pairs an error code with a human-readable error message.
 */
namespace PriraTor.AuthorityServer.Contracts.Response
{
    public class ErrorResponse
    {
        public string ErrorCode { get; set; }
        public string ErrorMessage { get; set; }
    }
}

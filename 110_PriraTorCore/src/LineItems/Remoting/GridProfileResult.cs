/*
 * Immutable outcome of a grid profile operation: a success flag, an optional profile and an
 * optional error message, each set once by the constructor.
 */
using PriraTor.AuthorityServer.Contracts.LineItems;

namespace PriraTor.Core.LineItems.Remoting
{
    public class GridProfileResult
    {
        public bool Success { get; }

        public GridProfile? Result { get; }
        public string? ErrorMessage { get; }

        public GridProfileResult(bool success, GridProfile? result, string? error_message)
        {
            Success = success;
            Result = result;
            ErrorMessage = error_message;
        }
    }
}

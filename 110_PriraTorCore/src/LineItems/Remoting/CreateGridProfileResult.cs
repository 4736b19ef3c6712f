/*
 * Immutable outcome of creating a grid profile: a success flag, the resulting GridProfile and an
 * error message, all fixed at construction.
 */
using PriraTor.AuthorityServer.Contracts.LineItems;

namespace PriraTor.Core.LineItems.Remoting
{
    public class CreateGridProfileResult
    {
        public bool Success { get; }
        public GridProfile Result { get; }
        public string ErrorMessage { get; }

        public CreateGridProfileResult(bool success, GridProfile result, string error_message)
        {
            Success = success;
            Result = result;
            ErrorMessage = error_message;
        }
    }
}

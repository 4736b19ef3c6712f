/*
 * Immutable outcome of fetching grid profiles: a success flag, the profile sequence and an error
 * message. The constructor stores the sequence reference as given, without copying it.
 */
using System.Collections.Generic;
using PriraTor.AuthorityServer.Contracts.LineItems;

namespace PriraTor.Core.LineItems.Remoting
{
    public class GetGridProfilesListResult
    {
        public bool Success { get; }
        public IEnumerable<GridProfile> Result { get; }
        public string ErrorMessage { get; }

        public GetGridProfilesListResult(bool success, IEnumerable<GridProfile> result, string error_message)
        {
            Success = success;
            Result = result;
            ErrorMessage = error_message;
        }
    }
}

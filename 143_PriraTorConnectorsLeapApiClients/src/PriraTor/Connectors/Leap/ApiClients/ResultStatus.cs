using Newtonsoft.Json;
using PriraTor.Connectors.Leap.ApiClients.Models;
using System.Net.Http;

namespace PriraTor.Connectors.Leap.ApiClients
{
    /// <summary>
    /// Outcome of a client call.
    /// </summary>
    public enum ResultStatus
    {
        Success, // Operation success
        Cancelled, // User cancelled action
        Error, // An error occurred (check the Error for details)
        /// <summary>
        /// Kept separate from Error so callers can handle authorization on its own.
        /// </summary>
        Unauthorised,

        // The names the connector (146) matches on: its service side (OK, UnhandledError, AuthenticationException)
        // and its client side (Authenticated, Failed, NoRegisterObject) each cover the four outcomes above.
        OK = Success,
        Authenticated = Success,
        UnhandledError = Error,
        Failed = Error,
        AuthenticationException = Unauthorised,
        NoRegisterObject = Unauthorised,
    }
}

/*
 * Outcome codes for client calls and for connecting; connecting also distinguishes Forbidden and
 * NotFound.
 */
namespace PriraTor.Connectors.VelviNix.Ecm.Library;

public enum ClientStatus
{
    Success,
    Unauthorised,
    Error
}

public enum ConnectStatus
{
    Success,
    Unauthorised,
    Forbidden,
    NotFound,
    Error
}

/*
 * Outcome categories for results. Success is value zero, the enum's default.
 */
namespace PriraTor.Connectors.Bellerio.ApiClients;

public enum StatusCodes
{
    Success,
    Error,
    Unauthorised
}

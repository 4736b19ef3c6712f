/*
 * Reuses LicensingRequestModel unchanged as the payload of a licensing heartbeat.
 */
using PriraTor.AuthorityServer.Contracts.Models;

namespace PriraTor.AuthorityServer.Contracts.Request
{
    public class LicensingHeartbeatRequest : LicensingRequestModel
    {
    }
}

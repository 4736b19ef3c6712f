/*
 * Reuses LicensingRequestModel unchanged as the request for releasing a license.
 */
using PriraTor.AuthorityServer.Contracts.Models;

namespace PriraTor.AuthorityServer.Contracts.Request
{
    public class LicensingReleaseRequest : LicensingRequestModel
    {
    }
}

/*
 * Reuses LicensingRequestModel unchanged as the request for fetching a license file.
 */
using PriraTor.AuthorityServer.Contracts.Models;

namespace PriraTor.AuthorityServer.Contracts.Request
{
    public class LicensingGetFileRequest : LicensingRequestModel
    {
    }
}

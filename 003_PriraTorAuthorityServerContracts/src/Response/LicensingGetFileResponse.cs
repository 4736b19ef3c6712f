/*
 * Wraps a LicenseKey in the WebApiResult envelope of ok flag, timestamp and error fields.
 */
using PriraTor.AuthorityServer.Contracts.Models;

namespace PriraTor.AuthorityServer.Contracts.Response
{
    public class LicensingGetFileResponse : WebApiResult<LicenseKey> {}
}

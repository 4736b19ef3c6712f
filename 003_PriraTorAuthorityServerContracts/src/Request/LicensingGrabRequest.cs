/*
 * Adds a NetworkKey string to LicensingRequestModel for license grab requests.
 */
using PriraTor.AuthorityServer.Contracts.Models;

namespace PriraTor.AuthorityServer.Contracts.Request
{
    public class LicensingGrabRequest : LicensingRequestModel
    {
        public string NetworkKey { get; set; }
    }
}

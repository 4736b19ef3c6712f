/*
 * Adds a client index and a lowercased key to the licensing request, for example "corp\ann@pc1".
 */
namespace PriraTor.AuthorityServer.Contracts.Models
{
    public class ClientDetails : LicensingRequestModel
    {
        public int ClientIndex { get; set; }
        public string ID => (DomainName + "\\" + UserName + "@" + ComputerName).ToLower();
    }
}

/*
 * Server authentication variant that carries an API key.
 */
namespace PriraTor.WebApps.Administration.Infrastructure.Models.Integrations.PriraTor
{
    public class ApiKeyPriraTorServerAuthentication : PriraTorServerAuthentication
    {
        public string ApiKey { get; set; }
    }
}

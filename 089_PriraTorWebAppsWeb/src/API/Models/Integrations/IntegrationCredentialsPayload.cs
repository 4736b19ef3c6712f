/*
 * Request body carrying a username and password for one integration.
 */
namespace PriraTor.WebApps.Web.API.Models.Integrations;

public class IntegrationCredentialsPayload
{
    public string Username { get; set; } = null!;

    public string Password { get; set; } = null!;
}

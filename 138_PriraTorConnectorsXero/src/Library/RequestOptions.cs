/*
 * Holds an access token and a tenant id for a request.
 */
namespace PriraTor.Connectors.Xero.Library;

public class RequestOptions {
    public string AccessToken { get; set; }
    public string TenantId { get; set; }
}

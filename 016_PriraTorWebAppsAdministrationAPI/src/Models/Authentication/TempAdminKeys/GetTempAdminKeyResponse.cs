/*
 * Temporary admin key results with a total count; Results starts as an empty list rather than
 * null.
 */
namespace PriraTor.WebApps.Administration.API.Models.Authentication.TempAdminKeys;

public class GetTempAdminKeyResponse
{
    public int Total { get; set; }
    public List<TempAdminKeyModel> Results { get; set; } = new();
}

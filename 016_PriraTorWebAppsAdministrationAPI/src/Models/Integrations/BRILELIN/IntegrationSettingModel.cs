/*
 * Identifier and value pair for one integration setting.
 */
namespace PriraTor.WebApps.Administration.API.Models.Integrations.BRILELIN;

public class IntegrationSettingModel
{
    public string Id { get; set; }
    public string Value { get; set; }
}

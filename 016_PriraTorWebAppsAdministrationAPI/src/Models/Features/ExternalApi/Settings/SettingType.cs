/*
 * Base of the setting kinds; each subclass returns a fixed type tag string.
 */
namespace PriraTor.WebApps.Administration.API.Models.Features.ExternalApi.Settings;

public abstract class SettingType
{
    public abstract string Type { get; }
}

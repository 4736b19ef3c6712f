/*
 * Returns the render profile for a type; if the list has none, it logs, appends and returns a new
 * profile with only that type set.
 */
namespace PriraTor.Desktop.Settings.Models.Extensions;

internal static class RenderProfileExtensions
{
    public static RenderProfileConfiguration ItemByTypeOrNew(this List<RenderProfileConfiguration> profiles, RenderTypes item_type, ILogger logger)
    {
        var item = profiles.FirstOrDefault(profile => profile.RenderType == item_type);
        if (item is null)
        {
            logger.LogInformation($"Adding missing render type: {item_type}");

            item = new RenderProfileConfiguration { RenderType = item_type };
            profiles.Add(item);
        }

        return item;
    }
}

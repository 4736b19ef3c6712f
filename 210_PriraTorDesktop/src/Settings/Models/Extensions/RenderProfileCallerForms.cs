namespace PriraTor.Desktop.Settings.Models.Extensions;

/// <summary>The lookup the render profile form uses: the profile of a render type, added when missing if asked.</summary>
internal static class RenderProfileCallerForms
{
    public static RenderProfileConfiguration? ItemByType(this List<RenderProfileConfiguration> profiles, RenderTypes item_type, bool add_if_missing, ILogger logger)
        => add_if_missing ? profiles.ItemByTypeOrNew(item_type, logger) : profiles.FirstOrDefault(profile => profile.RenderType == item_type);
}

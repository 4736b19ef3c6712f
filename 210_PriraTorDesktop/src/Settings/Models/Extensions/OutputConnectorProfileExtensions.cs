/*
 * Creates a new output connector profile, appends it to the list and returns it so the caller can
 * fill it in.
 */
namespace PriraTor.Desktop.Settings.Models.Extensions;

internal static class OutputConnectorProfileExtensions
{
    public static OutputConnectorProfileConfiguration AddNew(this List<OutputConnectorProfileConfiguration> profiles)
    {
        var new_item = OutputConnectorProfileConfiguration.CreateNew();
        profiles.Add(new_item);
        return new_item;
    }
}

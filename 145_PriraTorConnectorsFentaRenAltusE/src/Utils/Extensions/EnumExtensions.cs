using System.ComponentModel.DataAnnotations;
using System.Reflection;

namespace PriraTor.Connectors.FentaRen.AltusEcm.Utils.Extensions;

/// <summary>
/// An enum member's [Display] name and description (UploadMode); a member without one gives its own name.
/// </summary>
internal static class EnumExtensions
{
    public static string GetDisplayName(this Enum value) => GetDisplay(value)?.GetName() ?? value.ToString();

    public static string GetDisplayDescription(this Enum value) => GetDisplay(value)?.GetDescription() ?? value.ToString();

    private static DisplayAttribute? GetDisplay(Enum value) =>
        value.GetType().GetField(value.ToString())?.GetCustomAttribute<DisplayAttribute>();
}

/*
 * Reads the DisplayAttribute on an enum value's field by reflection and returns its name or its
 * description.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Reflection;

namespace PriraTor.Connectors.Microsoft.OneDrive.Utils.Extensions
{
    public static class EnumExtensions
    {
        public static string GetDisplayName(this System.Enum enumValue)
        {

            // An undefined number or a combined flags value has no member of that name, so the
            // chain yields null, as it does for a member without DisplayAttribute.
            return enumValue.GetType()
                          .GetMember(enumValue.ToString())
                          .FirstOrDefault()
                          ?.GetCustomAttribute<DisplayAttribute>()
                          ?.GetName();
        }

        public static string GetDisplayDescription(this System.Enum enumValue)
        {
            return enumValue.GetType()
                          .GetMember(enumValue.ToString())
                          .FirstOrDefault()
                          ?.GetCustomAttribute<DisplayAttribute>()
                          ?.GetDescription();
        }
    }
}

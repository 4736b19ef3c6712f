using System.Collections.Generic;
using PriraTor.Connectors.Sdk.Service;

namespace PriraTor.Connectors.Laserfiche
{
    /// <summary>The forms in which the Laserfiche connector calls the SDK's settings, handed on to the members those hold.</summary>
    internal static class SdkCallForms
    {
        /// <summary>The search action's list setting: its default and the values offered.</summary>
        public static bool AddListSetting(this ISettings settings, string id, string display_name, string tooltip, string defaultValue, IEnumerable<string> options)
            => settings.AddListSetting(id, display_name, tooltip, defaultValue, options);
    }
}

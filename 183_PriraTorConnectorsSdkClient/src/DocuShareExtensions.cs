using System.Collections.Generic;

namespace PriraTor.Connectors.Sdk.Client
{
    /// <summary>
    /// The setting calls in the forms the DocuShare connector (244) uses: a list setting with named default_value
    /// and options (guided entry: one of the options), and the id-only check box / text settings it keeps hidden
    /// to store its output form's values (the id serves as display name).
    /// </summary>
    public static class DocuShareSettingsExtensions
    {
        public static bool AddListSetting(this ISettings settings, string id, string display_name, string tooltip,
                                          string default_value, IEnumerable<string> options)
            => settings.AddListSetting(id, display_name, tooltip, ConnectorEditModes.GuidedEntry, default_value, options);

        public static bool AddCheckBoxSetting(this ISettings settings, string id)
            => settings.AddCheckBoxSetting(id, id, "");

        public static bool AddTextSetting(this ISettings settings, string id)
            => settings.AddTextSetting(id, id);
    }
}

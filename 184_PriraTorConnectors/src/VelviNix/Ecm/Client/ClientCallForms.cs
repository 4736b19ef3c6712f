// Written for the build: SDK calls in the named-argument forms the client actions make them (this connector's own forms).
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.UI;

namespace PriraTor.Connectors.VelviNix.Ecm.Client;

internal static class ClientCallForms
{
    /// <summary>A list setting whose value is chosen from options.</summary>
    public static bool AddListSetting(this ISettings settings, string id, string display_name, string tooltip,
        string defaultValue, IEnumerable<string> options)
        => settings.AddListSetting(id, display_name, tooltip, ConnectorEditModes.GuidedEntry, defaultValue, options);

    public static bool AddListSetting(this ISettings settings, string id, string display_name, string tooltip,
        ConnectorEditModes editMode, string defaultValue, IEnumerable<string> values)
        => settings.AddListSetting(id, display_name, tooltip, editMode, defaultValue, values);

    public static ActionResult ShowChooseFromListForm(this IFormTools form_tools, string form_caption, string frame_caption,
        IEnumerable<string> available_items, string preselected_item, out string selected_item, IntPtr ownerHandle)
        => form_tools.ShowChooseFromListForm(form_caption, frame_caption, available_items, preselected_item, out selected_item, null, ownerHandle);
}

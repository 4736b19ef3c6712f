using System.Collections.Generic;
using System.Threading.Tasks;
using PriraTor.Connectors.AlraVia.ContentServer.Library;
using PriraTor.Connectors.AlraVia.ContentServer.Library.Models;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions.Upload;

namespace PriraTor.Connectors.AlraVia.ContentServer.Client;

/// <summary>
/// The forms in which this connector's desktop actions call the client SDK (183) and its own Connector, where those
/// hold the member under other parameter or element names: each hands on to the member written.
/// </summary>
internal static class ClientCallForms
{
    /// <summary>The client result as the actions read it: the result code and the authenticated client.</summary>
    extension((ActionResult result, IContentServerClient content_server_client) client_result)
    {
        public ActionResult Result => client_result.result;

        public IContentServerClient Content => client_result.content_server_client;
    }

    public static Task<ClientResult<CategoryInfo>> GetCategoryAsync(this IContentServerClient client, long category_volume_id, long category_id, long version)
        => client.GetCategoryAsync(category_volume_id, category_id, version);

    public static bool AddCheckBoxSetting(this ISettings settings, string id, string display_name, string tooltip, bool defaultChecked)
        => settings.AddCheckBoxSetting(id, display_name, tooltip, "true", "false", defaultChecked);

    /// <summary>
    /// AddField in the names the upload fields are given: 'required' makes the field start on its static default (the
    /// new document's title, the Enterprise workspace), size and length are the system and user maximum lengths,
    /// allowBrowse the field's lookup.
    /// </summary>
    public static ITargetFieldDefinition AddField(this IFieldSetDefinition field_set, string name, string value, bool required = false,
        IEnumerable<string> types = null, string defaultType = "", int size = 0, int length = 0,
        ValueRequiredTypes requiredType = ValueRequiredTypes.Optional, bool allowBrowse = false)
        => field_set.AddField(name, value, required, types, defaultType, size, length, requiredType, allowBrowse);

    /// <summary>AddFieldSet in the names the attribute set templates are given: validateTemplateName lets row fields take the attribute names typed.</summary>
    public static IFieldSetDefinition AddFieldSet(this IFieldTemplates templates, string name, IEnumerable<string> types, bool validateTemplateName,
        ValueRequiredTypes requiredType)
        => templates.AddFieldSet(name, types, validateTemplateName, requiredType);
}

/*
 * Translates integration identifiers between display names and short ids. The Job methods handle
 * the built-in output kinds: null or empty input maps to the none value, and any unrecognised
 * string passes through unchanged. NameToId and IdToName ask the plugin manager first and the
 * connector manager second, and that second manager may be null. They also return the input
 * unchanged when neither manager knows it.
 */
using PriraTor.Connectors.Sdk;
using PriraTor.Integrations;
using PriraTor.Integrations.Plugins;
using PriraTor.Integrations.Connectors.Client;
using PriraTor.Core.Integrations.Plugins;
using PriraTor.Core.Integrations.Connectors;

namespace PriraTor.Core.Integrations;

public static class IntegrationType
{
    public const string OUTPUT_NONE_SHORT          = "NONE";
    public const string OUTPUT_APPEND_SHORT         = "APPEND";
    public const string OUTPUT_PREPEND_SHORT        = "PREPEND";
    public const string OUTPUT_EMAIL_SHORT          = "EMAIL";


    public const string OUTPUT_NONE                 = "None";
    public const string OUTPUT_APPEND               = "Append To Files/Create New Files";
    public const string OUTPUT_PREPEND              = "Prepend To Files/Create New Files";
    public const string OUTPUT_EMAIL                = "Email";
    public const string OUTPUT_KFI                  = "KFI";

    /// <summary>
    /// Matching is exact and case-sensitive: "Email" gives "EMAIL", while "email" or a plugin name
    /// comes back as given.
    /// </summary>
    internal static string JobIntegrationNameToId(string integration_name)
    {
        if (string.IsNullOrEmpty(integration_name))
            return OUTPUT_NONE_SHORT;

        switch (integration_name)
        {
            case OUTPUT_NONE:
                return OUTPUT_NONE_SHORT;

            case OUTPUT_APPEND:
                return OUTPUT_APPEND_SHORT;

            case OUTPUT_PREPEND:
                return OUTPUT_PREPEND_SHORT;

            case OUTPUT_EMAIL:
                return OUTPUT_EMAIL_SHORT;
        }
        return integration_name;
    }

    /// <summary>
    /// The inverse of JobIntegrationNameToId: "APPEND" gives "Append To Files/Create New Files",
    /// and an empty id gives "None".
    /// </summary>
    internal static string JobIntegrationIdToName(string integration_id)
    {
        if (string.IsNullOrEmpty(integration_id))
            return OUTPUT_NONE;

        switch (integration_id)
        {
            case OUTPUT_NONE_SHORT:
                return OUTPUT_NONE;

            case OUTPUT_APPEND_SHORT:
                return OUTPUT_APPEND;

            case OUTPUT_PREPEND_SHORT:
                return OUTPUT_PREPEND;

            case OUTPUT_EMAIL_SHORT:
                return OUTPUT_EMAIL;
        }
        return integration_id;
    }

    /// <summary>
    /// When both managers know a name, the plugin's id wins because plugins are checked first.
    /// </summary>
    internal static string NameToId(string integration_name, IPluginsManager plugin_manager, IConnectorsManager? connector_manager)
    {
        if (plugin_manager.ContainsName(integration_name))
            return plugin_manager.IdFromName(integration_name);

        if (connector_manager != null && connector_manager.ContainsName(integration_name))
            return connector_manager.IdFromName(integration_name);

        return integration_name;
    }

    internal static string IdToName(string integration_id, IPluginsManager plugins_manager, IConnectorsManager? connector_manager)
    {
        if (plugins_manager.ContainsId(integration_id))
            return plugins_manager.NameFromId(integration_id);

        if (connector_manager != null && connector_manager.ContainsId(integration_id))
            return connector_manager.NameFromId(integration_id);

        return integration_id;
    }

    /// <summary>
    /// Holds five entries, including OUTPUT_KFI, which the Job mapping methods leave untranslated.
    /// </summary>
    public static readonly string[] RESERVED_DESTINATION_NAMES =
    [
        OUTPUT_NONE,
        OUTPUT_APPEND,
        OUTPUT_PREPEND_SHORT,
        OUTPUT_EMAIL,
        OUTPUT_KFI
    ];

}

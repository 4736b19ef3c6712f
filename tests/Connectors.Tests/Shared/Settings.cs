/*
 * Fills a ConnectorSettings through the connector's definitions delegate and ignores its bool
 * result. It then writes each (id, value) pair in the given order, so a later pair for the same id
 * wins.
 */
using Microsoft.Extensions.Logging.Abstractions;
using PriraTor.ConnectorHost.Client;
using PriraTor.Connectors.Sdk.Client;

namespace Connectors.Tests.Shared;

/// <summary>Settings as the application fills them: the connector's definitions, then stored values.</summary>
internal static class Settings
{
    public static ISettings Of(Func<IContext, ISettings, bool> definitions, IContext context, params (string Id, string Value)[] values)
    {
        var settings = new ConnectorSettings(NullLogger.Instance);
        definitions(context, settings);
        foreach (var (id, value) in values)
        {
            settings[id].Value = value;
        }
        return settings;
    }
}

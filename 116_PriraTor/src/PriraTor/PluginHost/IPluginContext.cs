/*
 * Bundles the system settings and logging access into one context object.
 */
using PriraTor.Interfaces;
using Microsoft.Extensions.Logging;

namespace PriraTor.PluginHost;

public interface IPluginContext
{
    ISystemSettings SystemSettings { get; }

    ILogging Logging { get; }
}

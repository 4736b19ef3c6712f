// Interface the code implements and calls; written from its implementors (IntegrationUtils.cs).
using PriraTor.Core.Abstractions.Progress;
using PriraTor.Core.Common;
using PriraTor.Core.Common.Identity;
using PriraTor.Core.Common.Notifications;
using PriraTor.Core.IntegrationServices.Commands;
using PriraTor.Core.IntegrationServices.Mapping;
using PriraTor.Core.Integrations;
using PriraTor.Core.Integrations.Connectors;
using PriraTor.Core.Integrations.Plugins;
using PriraTor.Core.Integrations.Wrappers;
using PriraTor.Core.Placeholders;
using PriraTor.Core.Tools;
using PriraTor.Documents.Abstractions;
using PriraTor.IO;
using PriraTor.IntegrationServices.Plugins;
using PriraTor.IntegrationServices.Services;
using PriraTor.Server;
using PriraTor.Uploads;

namespace PriraTor.IntegrationServices.Services;

/// <summary>
/// Implements both factory interfaces and also exposes each one as a property, so an implementation
/// can be passed wherever either factory is expected.
/// </summary>
public interface IIntegrationUtils : PriraTor.Integrations.IDocumentCombinerFactory, IUploadCommandProcessFactory
{
    /// <summary>
    /// The document combiner factory as a separate object.
    /// </summary>
    PriraTor.Integrations.IDocumentCombinerFactory DocumentCombinerFactory { get; }
    /// <summary>
    /// The upload command process factory as a separate object.
    /// </summary>
    IUploadCommandProcessFactory UploadCommandProcessFactory { get; }
    /// <summary>
    /// Returns the upload plugin details for the given plugin.
    /// </summary>
    IUploadPluginDetails GetPluginDetails(PriraTor.Integrations.Plugins.Plugin plugin);
}

// Interface the code implements and calls; written from its implementors (PluginWrapper.cs, ConnectorWrapper.cs).
using Microsoft.Extensions.Logging;
using PriraTor.Configuration.Models;
using PriraTor.Connectors.Manifest.Client;
using PriraTor.Core.Abstractions.Integrations;
using PriraTor.Core.Abstractions.Progress;
using PriraTor.Core.Common;
using PriraTor.Core.Integrations.Connectors;
using PriraTor.Core.Integrations.Connectors.Commands;
using PriraTor.Core.Integrations.Plugins;
using PriraTor.Integrations;
using PriraTor.Integrations.Authentication.OAuth2;
using PriraTor.Integrations.Connectors.Client;
using PriraTor.Integrations.Kfi.Contracts;
using PriraTor.Integrations.Plugins;
using PriraTor.Placeholders;
using PriraTor.Uploads;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.Core.Integrations.Wrappers;

/// <summary>
/// Declares no members beyond IIntegrationActionProvider&lt;object&gt;; the separate type lets
/// IIntegrationWrapper return job output providers through JobOutputProviders without mixing them
/// with routing output providers, which share the same base.
/// </summary>
public interface IIntegrationJobOutputProvider : IIntegrationActionProvider<object>
{
}

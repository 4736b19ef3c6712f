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

using PriraTor.Core.Integrations.Wrappers;

namespace PriraTor.Core.Integrations;

/// <summary>
/// One integration seen through a single surface: its identity, the actions it supports as one
/// provider set per kind, and its connection settings life cycle.
/// </summary>
public interface IIntegrationWrapper
{
    string Id { get; }
    string Name { get; }
    /// <summary>
    /// Tells which action kinds are available. The provider sets below hold the actual
    /// implementations, one enumerable per kind, and a set may be empty.
    /// </summary>
    IntegrationFilters SupportedInterfaces { get; }
    IEnumerable<IIntegrationJobImportProvider> JobImportProviders { get; }
    IEnumerable<IIntegrationJobBulkImportProvider> JobBulkImportProviders { get; }
    IEnumerable<IIntegrationJobOutputProvider> JobOutputProviders { get; }
    IEnumerable<IIntegrationKfiBrowseProvider> KfiBrowseProviders { get; }
    IEnumerable<IIntegrationValidationProvider> ValidationProviders { get; }
    IEnumerable<IIntegrationUploadProvider> UploadProviders { get; }
    IEnumerable<IIntegrationRoutingBulkImportProvider> RoutingImportProviders { get; }
    IEnumerable<IIntegrationRoutingOutputProvider> RoutingOutputProviders { get; }
    IEnumerable<IIntegrationDataSourceLookupProvider> DataSourceLookupProviders { get; }
    /// <summary>
    /// The bool raise_initialised_event defaults to true in both factories, so callers must pass
    /// false explicitly to create or load settings without that event.
    /// </summary>
    IIntegrationSettings DefaultConnectionSettings(IntegrationContext context, bool raise_initialised_event = true);
    IIntegrationSettings LoadConnectionSettings(IntegrationContext context, IConnectionSettingsContainer settings_store, bool raise_initialised_event = true);
    void SaveConnectionSettings(IntegrationContext context, IConnectionSettingsContainer settings_store, IIntegrationSettings connection_settings);
    /// <summary>
    /// Both current_value and cancel_change are ref parameters, so the implementation can replace
    /// the value chosen while browsing or veto the change in place.
    /// </summary>
    void ConnectionSettingBrowsing(IntegrationContext context, IIntegrationSettings connection_settings, string setting_id, ref string current_value, ref bool cancel_change);
    /// <summary>
    /// The implementation may rewrite new_value or set cancel_change. The caller has to read both
    /// back after the call.
    /// </summary>
    void ConnectionSettingChanging(IntegrationContext context, IIntegrationSettings connection_settings, string setting_id, string previous_value, ref string new_value, ref bool cancel_change);
    /// <summary>
    /// Lets a caller check whether testing is possible before it calls TestConnection.
    /// </summary>
    bool ConnectionTestable(IntegrationContext context);
    /// <summary>
    /// Success and the error message come back as a tuple rather than through an exception.
    /// </summary>
    Task<(bool success, string error_message)> TestConnection(IntegrationContext context, IIntegrationSettings connection_settings, CancellationToken cancellation_token);
    OAuth2AuthenticationOptions GetAuthenticationOptions(IntegrationContext context, IIntegrationSettings connection_settings);
}

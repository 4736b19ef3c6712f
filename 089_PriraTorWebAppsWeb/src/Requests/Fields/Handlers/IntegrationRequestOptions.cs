namespace PriraTor.WebApps.Web.Requests.Fields.Handlers;

using System.Collections.Generic;
using Integrations.Abstractions;
using Metadata;
using Session;

/// <summary>
/// Contains the options resolved from integrationRequestOptionsFactory, used to drive an integration request
/// </summary>
public class IntegrationRequestOptions
{
    /// <summary>
    /// Bundles the resolved filter helper, the settings after placeholder substitution, and the
    /// options passed to the integration action provider.
    /// </summary>
    public IntegrationRequestOptions(FilterHelper filter, IDictionary<string, string> settings, IntegrationOptions options)
    {
        this.Filter = filter;
        this.Settings = settings;
        this.Options = options;
    }

    public FilterHelper Filter { get; }
    public IDictionary<string, string> Settings { get; }
    public IntegrationOptions Options { get; }
}

/// <summary>
/// Options that are required to build IntegrationSetting lists
/// </summary>
public class IntegrationFilterOptions
{
    /// <summary>
    /// Both metadata collections and the field id are optional; null ones are skipped when the
    /// filter contexts are built.
    /// </summary>
    public IMetadataCollection? FieldsMetadata { get; init; }
    public IMetadataCollection? FileMetadata { get; init; }
    public string? FieldId { get; init; }
}

// Written for the build: the integration-services calls that 065's IntegrationsRepository makes for the
// administration API (016): the integration types the service offers with their connection settings, the
// configured integration instances (list, one, create, update) and the service's own information. They follow
// the other calls of IntegrationServicesClient (JSON under BaseUrl, X-Api-Key when given).
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.IntegrationServices.Client
{
    public partial interface IIntegrationServicesClient
    {
        Task<List<IntegrationTypeDescription>> GetIntegrationTypesAsync(string x_Api_Key = null, CancellationToken cancellationToken = default);
        Task<List<Setting>> GetIntegrationTypeSettingsAsync(string typeId, string x_Api_Key = null, CancellationToken cancellationToken = default);
        Task<List<IntegrationDescription>> GetIntegrationsAsync(string x_Api_Key = null, CancellationToken cancellationToken = default);
        Task<IntegrationDescription> GetIntegrationAsync(Guid id, string x_Api_Key = null, CancellationToken cancellationToken = default);
        Task<IntegrationDescription> CreateIntegrationAsync(IntegrationDescription integration, string x_Api_Key = null, CancellationToken cancellationToken = default);
        Task<IntegrationDescription> UpdateIntegrationAsync(Guid id, IntegrationDescription integration, string x_Api_Key = null, CancellationToken cancellationToken = default);
        Task<ServiceInformation> GetServiceInformationAsync(string x_Api_Key = null, CancellationToken cancellationToken = default);
    }

    public partial class IntegrationServicesClient
    {
        public Task<List<IntegrationTypeDescription>> GetIntegrationTypesAsync(string x_Api_Key = null, CancellationToken cancellationToken = default)
            => SendAsync<List<IntegrationTypeDescription>>(System.Net.Http.HttpMethod.Get, "types", x_Api_Key, null, cancellationToken);

        public Task<List<Setting>> GetIntegrationTypeSettingsAsync(string typeId, string x_Api_Key = null, CancellationToken cancellationToken = default)
            => SendAsync<List<Setting>>(System.Net.Http.HttpMethod.Get, $"types/{Segment(typeId)}/settings", x_Api_Key, null, cancellationToken);

        public Task<List<IntegrationDescription>> GetIntegrationsAsync(string x_Api_Key = null, CancellationToken cancellationToken = default)
            => SendAsync<List<IntegrationDescription>>(System.Net.Http.HttpMethod.Get, "integrations", x_Api_Key, null, cancellationToken);

        public Task<IntegrationDescription> GetIntegrationAsync(Guid id, string x_Api_Key = null, CancellationToken cancellationToken = default)
            => SendAsync<IntegrationDescription>(System.Net.Http.HttpMethod.Get, $"integrations/{id}", x_Api_Key, null, cancellationToken);

        public Task<IntegrationDescription> CreateIntegrationAsync(IntegrationDescription integration, string x_Api_Key = null, CancellationToken cancellationToken = default)
            => SendAsync<IntegrationDescription>(System.Net.Http.HttpMethod.Post, "integrations", x_Api_Key, integration ?? throw new ArgumentNullException(nameof(integration)), cancellationToken);

        public Task<IntegrationDescription> UpdateIntegrationAsync(Guid id, IntegrationDescription integration, string x_Api_Key = null, CancellationToken cancellationToken = default)
            => SendAsync<IntegrationDescription>(System.Net.Http.HttpMethod.Put, $"integrations/{id}", x_Api_Key, integration ?? throw new ArgumentNullException(nameof(integration)), cancellationToken);

        public Task<ServiceInformation> GetServiceInformationAsync(string x_Api_Key = null, CancellationToken cancellationToken = default)
            => SendAsync<ServiceInformation>(System.Net.Http.HttpMethod.Get, "info", x_Api_Key, null, cancellationToken);
    }

    /// <summary>
    /// An integration type the service offers and the kinds of action it supports.
    /// </summary>
    public class IntegrationTypeDescription
    {
        public string Id { get; set; }
        public string DisplayName { get; set; }
        public bool Browsable { get; set; }
        public bool Lookupable { get; set; }
        public bool Searchable { get; set; }
        public bool Uploadable { get; set; }
        public bool SupportsTableQuery { get; set; }
        public bool SupportsValidation { get; set; }
    }

    /// <summary>
    /// A configured integration instance: its type, name and the values of its connection settings. The
    /// service sets ErrorMessage when the instance can't be used.
    /// </summary>
    public class IntegrationDescription
    {
        public Guid Id { get; set; }
        public string TypeId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public List<SettingValue> Settings { get; set; } = new List<SettingValue>();
        public string ErrorMessage { get; set; }
    }

    /// <summary>
    /// The service's version, the API versions it accepts, when it started and how many requests it has
    /// answered since.
    /// </summary>
    public class ServiceInformation
    {
        public string ServerVersion { get; set; }
        public string MinimumApiVersion { get; set; }
        public string LatestApiVersion { get; set; }
        public DateTime? StartedAt { get; set; }
        public long TotalRequests { get; set; }
    }
}

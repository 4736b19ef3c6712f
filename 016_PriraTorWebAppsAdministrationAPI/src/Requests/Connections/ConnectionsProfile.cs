/*
 * Declares AutoMapper maps between the infrastructure connection models and the API request and
 * model types for data sources, data queries, password stores and external connections. Every map
 * is registered in both directions through ReverseMap, so the same profile converts stored records
 * into API shapes and incoming API payloads back again. External connection subtypes are kept in a
 * separate method, where each subtype map is also linked to the shared ExternalConnection base
 * map.
 */
using AutoMapper;
using PriraTor.WebApps.Administration.Infrastructure.Models.Connections;

using PriraTor.WebApps.Administration.API.Requests.Connections.DataSources;
using PriraTor.WebApps.Administration.API.Requests.Connections.DataQueries;
using ApiExternal = PriraTor.WebApps.Administration.API.Models.Connections.ExternalConnections;
using InfraExternal = PriraTor.WebApps.Administration.Infrastructure.Models.Connections.ExternalConnections;

namespace PriraTor.WebApps.Administration.API.Requests.Connections
{
    class ConnectionsProfile : Profile
    {
        public ConnectionsProfile()
        {
            CreateMap<DataSource, ConnectionDataSource>().ReverseMap();
            CreateMap<DataQuery, ConnectionDataQuery>().ReverseMap();
            // PasswordStore.PasswordStore names the class inside the PasswordStore namespace; the
            // qualifier is needed because, from this namespace, a bare PasswordStore resolves to
            // the namespace rather than the class.
            CreateMap<PasswordStore.PasswordStore, ConnectionPasswordStore>().ReverseMap();

            MapExternalConnections();
        }

        private void MapExternalConnections()
        {
            // Base map for ExternalConnection; the subtype maps below point at it with
            // IncludeBase, so member configuration declared for the base is written once.
            CreateMap<ApiExternal.ExternalConnection, InfraExternal.ExternalConnection>().ReverseMap();
            // Each chain creates the API-to-infrastructure map, calls ReverseMap to get the
            // infrastructure-to-API map, attaches IncludeBase to that direction so it inherits the
            // base map's configuration, then calls ReverseMap again to get back to the
            // API-to-infrastructure direction. A new subtype needs its own line pair here and
            // matching classes in both namespaces.
            CreateMap<ApiExternal.AzureStorageExternalConnection, InfraExternal.AzureStorageExternalConnection>().ReverseMap()
                .IncludeBase<InfraExternal.ExternalConnection, ApiExternal.ExternalConnection>().ReverseMap();
            CreateMap<ApiExternal.AzureFormRecognizerExternalConnection, InfraExternal.AzureFormRecognizerExternalConnection>().ReverseMap()
                .IncludeBase<InfraExternal.ExternalConnection, ApiExternal.ExternalConnection>().ReverseMap();
            CreateMap<ApiExternal.AzureStorageBuiltInExternalConnection, InfraExternal.AzureStorageBuiltInExternalConnection>().ReverseMap()
                    .IncludeBase<InfraExternal.ExternalConnection, ApiExternal.ExternalConnection>().ReverseMap();
            CreateMap<ApiExternal.AzureFormRecognizerBuiltInExternalConnection, InfraExternal.AzureFormRecognizerBuiltInExternalConnection>().ReverseMap()
                    .IncludeBase<InfraExternal.ExternalConnection, ApiExternal.ExternalConnection>().ReverseMap();
            CreateMap<ApiExternal.MicrosoftGraphExternalConnection, InfraExternal.MicrosoftGraphExternalConnection>().ReverseMap()
                .IncludeBase<InfraExternal.ExternalConnection, ApiExternal.ExternalConnection>().ReverseMap();
            CreateMap<ApiExternal.AzureOpenAIExternalConnection, InfraExternal.AzureOpenAIExternalConnection>().ReverseMap()
                .IncludeBase<InfraExternal.ExternalConnection, ApiExternal.ExternalConnection>().ReverseMap();
            CreateMap<ApiExternal.AzureOpenAIBuiltInExternalConnection, InfraExternal.AzureOpenAIBuiltInExternalConnection>().ReverseMap()
                .IncludeBase<InfraExternal.ExternalConnection, ApiExternal.ExternalConnection>().ReverseMap();
            CreateMap<ApiExternal.AzureAiLanguageExternalConnection, InfraExternal.AzureAiLanguageExternalConnection>().ReverseMap()
                .IncludeBase<InfraExternal.ExternalConnection, ApiExternal.ExternalConnection>().ReverseMap();
            CreateMap<ApiExternal.AzureAiLanguageBuiltInExternalConnection, InfraExternal.AzureAiLanguageBuiltInExternalConnection>().ReverseMap()
                .IncludeBase<InfraExternal.ExternalConnection, ApiExternal.ExternalConnection>().ReverseMap();
            CreateMap<ApiExternal.PresidioExternalConnection, InfraExternal.PresidioExternalConnection>().ReverseMap()
                .IncludeBase<InfraExternal.ExternalConnection, ApiExternal.ExternalConnection>().ReverseMap();
            CreateMap<ApiExternal.PresidioBuiltInExternalConnection, InfraExternal.PresidioBuiltInExternalConnection>().ReverseMap()
                .IncludeBase<InfraExternal.ExternalConnection, ApiExternal.ExternalConnection>().ReverseMap();
        }
    }
}

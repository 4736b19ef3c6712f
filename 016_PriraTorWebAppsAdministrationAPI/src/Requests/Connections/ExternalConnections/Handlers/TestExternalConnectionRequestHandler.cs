/*
 * Checks whether an external connection works by sending a MediatR request to a handler that picks
 * a test from the connection model's runtime type. Connections typed into the API as Azure storage
 * are mapped to the infrastructure model and have their secrets encrypted before they reach the
 * storage factory. Built-in storage and Microsoft Graph connections are instead looked up by Id
 * among the saved, cached settings. Each test turns any exception into a failed response that
 * carries the exception message, and never rethrows it.
 */
using Azure.Storage.Blobs.Specialized;
using AutoMapper;
using PriraTor.WebApps.Administration.API.Models.Connections.ExternalConnections;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models.Connections.ExternalConnections;
using PriraTor.WebApps.Encryption;
using PriraTor.WebApps.Integrations.Microsoft;
using MediatR;
using Serilog;
using System;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using AzureStorageExternalConnection = PriraTor.WebApps.Administration.API.Models.Connections.ExternalConnections.AzureStorageExternalConnection;
using AzureStorageBuiltInExternalConnection = PriraTor.WebApps.Administration.API.Models.Connections.ExternalConnections.AzureStorageBuiltInExternalConnection;
using MicrosoftGraphExternalConnection = PriraTor.WebApps.Administration.API.Models.Connections.ExternalConnections.MicrosoftGraphExternalConnection;
using PresidioExternalConnection = PriraTor.WebApps.Administration.API.Models.Connections.ExternalConnections.PresidioExternalConnection;
using TestExternalConnectionResponse = PriraTor.WebApps.Administration.API.Models.Connections.ExternalConnections.TestExternalConnectionResponse;

namespace PriraTor.WebApps.Administration.API.Requests.Connections.ExternalConnections.Handlers
{
    public class TestExternalConnectionRequestHandler : IRequestHandler<TestExternalConnectionRequest, TestExternalConnectionResponse>
    {
        /// <summary>
        /// The cached settings give the saved connections, which the Graph and built-in storage
        /// tests look up by Id.
        /// </summary>
        private readonly SettingsManager _settingsManager;
        private readonly IEncryptionHelper _encryptionHelper;
        private readonly AzureStorageConnectionFactory _azureStorageConnectionFactory;
        private readonly MicrosoftQueryService _graphService;

        /// <summary>
        /// Built once for the type from ConnectionsProfile and shared by all instances; only
        /// testAzureStorage uses it.
        /// </summary>
        private static readonly IMapper Mapper = createMapper();

        private static IMapper createMapper()
        {
            var mapperConfiguration = new MapperConfiguration(cfg => { cfg.AddProfile<ConnectionsProfile>(); });
            return mapperConfiguration.CreateMapper();
        }

        /// <summary>
        /// Serilog logger whose source context is this handler type.
        /// </summary>
        private readonly ILogger _logger = Log.ForContext<TestExternalConnectionRequestHandler>();

        public TestExternalConnectionRequestHandler(SettingsManager settingsManager, IEncryptionHelper encryptionHelper, AzureStorageConnectionFactory azureStorageConnectionFactory, MicrosoftQueryService graphService)
        {
            _settingsManager = settingsManager;
            _encryptionHelper = encryptionHelper;
            _azureStorageConnectionFactory = azureStorageConnectionFactory;
            _graphService = graphService;
        }

        /// <summary>
        /// Type patterns never match null, so a null Connection skips every case below and reaches
        /// the unsupported-type response, as does any type without a case.
        /// </summary>
        public async Task<TestExternalConnectionResponse> Handle(TestExternalConnectionRequest request, CancellationToken cancellationToken)
        {
            switch (request.Connection)
            {

                case AzureStorageExternalConnection connection:
                    return await testAzureStorage(connection);
                case AzureStorageBuiltInExternalConnection builtInConnection:
                    return await testAzureBuiltInStorage(builtInConnection);
                case MicrosoftGraphExternalConnection graphConnection:
                    return await testMicrosoftGraph(graphConnection);
                case PresidioExternalConnection presidioConnection:
                    return await testPresidio(presidioConnection);

            }

            // Reached only when no case above matched.
            return new TestExternalConnectionResponse() { Response = "This connection type does not support testing.", Success = false };
        }

        /// <summary>
        /// Probes the endpoint with one GET to its recognizers path; only a 2xx status sets
        /// Success.
        /// </summary>
        private async Task<TestExternalConnectionResponse> testPresidio(PresidioExternalConnection presidio)
        {
            var response = new TestExternalConnectionResponse();
            try
            {
                if (presidio != null)
                {

                    var endpoint = presidio.Endpoint;
                    if (!endpoint.EndsWith("/"))
                        endpoint += "/";

                    endpoint += "recognizers";

                    // A new client is created for each test and disposed when the block ends.
                    using (var httpClient = new HttpClient())
                    {
                        var getResponse = await httpClient.GetAsync(endpoint);
                        // A non-2xx status, or a null connection, leaves the response as
                        // constructed.
                        if (getResponse.IsSuccessStatusCode)
                        {
                            response.Success = true;
                            return response;
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                response.Success = false;
                response.Response = ex.Message;
            }

            return response;
        }

        private async Task<TestExternalConnectionResponse> testMicrosoftGraph(MicrosoftGraphExternalConnection graph)
        {
            // Only the Id of the submitted model is used; authentication is tested against the
            // saved entry with that Id, so unsaved edits to the request have no effect here.
            var microsoftGraphExternalConnection = _settingsManager.Cached.ExternalConnections.Where(y => y.Id == graph.Id).Cast<PriraTor.WebApps.Administration.Infrastructure.Models.Connections.ExternalConnections.MicrosoftGraphExternalConnection>().FirstOrDefault();
            var response = new TestExternalConnectionResponse();
            try
            {
                if (microsoftGraphExternalConnection != null)
                {

                    // The Graph service is handed only the Id, so it works from its own stored
                    // settings for that connection.
                    var isAuthenticated = await _graphService.TestAuthentication(microsoftGraphExternalConnection.Id);
                    if (isAuthenticated)
                    {
                        response.Success = true;
                        return response;
                    }

                    // Authentication that returns false, rather than throwing, gets this fixed
                    // message instead of an exception message.
                    response.Success = false;
                    response.Response = "Connection failed, please check settings.";

                }
            }
            catch (Exception ex)
            {
                response.Success = false;
                response.Response = ex.Message;
            }

            return response;
        }

        private async Task<TestExternalConnectionResponse> testAzureBuiltInStorage(AzureStorageBuiltInExternalConnection azureStorage)
        {
            // As with Graph, the saved entry is found by Id, and that stored entry, not the
            // request's model, is given to the storage factory.
            var azureBuiltInStorageExternalConnection = _settingsManager.Cached.ExternalConnections.Where(y => y.Id == azureStorage.Id).Cast<PriraTor.WebApps.Administration.Infrastructure.Models.Connections.ExternalConnections.AzureStorageBuiltInExternalConnection>().FirstOrDefault();
            var response = new  TestExternalConnectionResponse();
            try
            {
                // Any failure while building the client, such as bad credentials or a malformed
                // value, is caught below and reported with its message.
                var cloudBlobContainer = await _azureStorageConnectionFactory.GetBlobContainerClient(azureBuiltInStorageExternalConnection);

                // An empty container name means the client points at the whole account, so the
                // probe lists containers through the parent service client instead of listing
                // blobs.
                if (!string.IsNullOrEmpty(cloudBlobContainer.Name))
                {
                    _logger.Information("Testing connection by enumerating blobs. Uri={uri}", cloudBlobContainer.Uri);
                    // Enumerating forces a real call to storage; the break stops after the first
                    // item, so at most the first page is fetched. An empty container yields no
                    // items and still counts as success.
                    await foreach (var blobPage in cloudBlobContainer.GetBlobsAsync())
                    {
                        _logger.Information("First blob item {name}", blobPage.Name);
                        break;
                    }
                }
                else
                {
                    _logger.Information("Testing connection by enumerating containers. Uri={uri}", cloudBlobContainer.Uri);
                    // Same single-item probe at account level; it needs permission to list
                    // containers.
                    await foreach (var containerPage in cloudBlobContainer.GetParentBlobServiceClient().GetBlobContainersAsync())
                    {
                        _logger.Information("First container item {name}", containerPage.Name);
                        break;
                    }
                }

                // Success means only that the probe request completed without throwing.
                response.Success = true;
            }
            catch (Exception ex)
            {
                response.Success = false;
                response.Response = ex.Message;
            }

            return response;
        }

        /// <summary>
        /// Tests the unsaved values from the request by turning them into the infrastructure model
        /// the factory accepts.
        /// </summary>
        private async Task<TestExternalConnectionResponse> testAzureStorage(AzureStorageExternalConnection azureStorage)
        {
            var response = new TestExternalConnectionResponse();
            var mapped = Mapper.Map<AzureStorageExternalConnection, PriraTor.WebApps.Administration.Infrastructure.Models.Connections.ExternalConnections.AzureStorageExternalConnection>(azureStorage);
            // Each secret that has a value is encrypted before the mapped model reaches the
            // factory; an empty string becomes null rather than being encrypted, so an empty
            // SasUrl is passed as null.
            mapped.ConnectionString = !string.IsNullOrEmpty(mapped.ConnectionString) ? _encryptionHelper.Encrypt(mapped.ConnectionString) : null;
            mapped.StorageAccessKey = !string.IsNullOrEmpty(mapped.StorageAccessKey) ? _encryptionHelper.Encrypt(mapped.StorageAccessKey) : null;
            mapped.SasUrl = !string.IsNullOrEmpty(mapped.SasUrl) ? _encryptionHelper.Encrypt(mapped.SasUrl) : null;
            try
            {
                // From here the probe matches the built-in test: list one blob, or one container
                // when no container name is set.
                var cloudBlobContainer = await _azureStorageConnectionFactory.GetBlobContainerClient(mapped);
              
                if (!string.IsNullOrEmpty(cloudBlobContainer.Name))
                {
                    _logger.Information("Testing connection by enumerating blobs. Uri={uri}", cloudBlobContainer.Uri);
                    await foreach (var blobPage in cloudBlobContainer.GetBlobsAsync())
                    {
                        _logger.Information("First blob item {name}", blobPage.Name);
                        break;
                    }
                }
                else
                {
                    _logger.Information("Testing connection by enumerating containers. Uri={uri}", cloudBlobContainer.Uri);
                    await foreach (var containerPage in cloudBlobContainer.GetParentBlobServiceClient().GetBlobContainersAsync())
                    {
                        _logger.Information("First container item {name}", containerPage.Name);
                        break;
                    }
                }
              
                // Reached only if creating the client and the one-item enumeration both completed
                // without an exception.
                response.Success = true;
            }
            catch (Exception ex)
            {
                // The exception message is returned to the caller as the failure reason.
                response.Success = false;
                response.Response = ex.Message;
            }

            return response;
        }
    }
}

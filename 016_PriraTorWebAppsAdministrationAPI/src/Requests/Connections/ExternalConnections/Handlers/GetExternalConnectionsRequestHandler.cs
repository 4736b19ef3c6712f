/*
 * Returns every cached external connection in a form ready for editing. The cached settings are
 * mapped to ExternalConnection objects, and the stored secret fields on those mapped objects are
 * decrypted in place through IEncryptionHelper. Each connection's Uses count is then filled in by
 * sending a GetExternalConnectionUsageRequest through the mediator. Connections are handled one at
 * a time, so each usage request is awaited before the next connection is processed. The mapper is
 * static and shared, while the settings manager, encryption helper and mediator come in through
 * the constructor.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using AutoMapper;
using PriraTor.WebApps.Administration.API.Models.Connections.ExternalConnections;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Encryption;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Connections.ExternalConnections.Handlers
{
    internal class GetExternalConnectionsRequestHandler: IRequestHandler<GetExternalConnectionsRequest, ExternalConnection[]>
    {
        private readonly SettingsManager _settingsManager;
        private readonly IEncryptionHelper _encryptionHelper;
        private readonly IMediator _mediator;
        /// <summary>
        /// Built once and reused by all instances, with the same ConnectionsProfile setup as the
        /// dropdown handler, so both handlers map the cache the same way.
        /// </summary>
        private static readonly IMapper Mapper = createMapper();

        private static IMapper createMapper()
        {
            var config = new MapperConfiguration(
                cfg =>
                {
                    cfg.AddProfile<ConnectionsProfile>();
                });
            
            return config.CreateMapper();
        }
        
        public GetExternalConnectionsRequestHandler(SettingsManager settingsManager, IEncryptionHelper encryptionHelper, IMediator mediator)
        {
            _settingsManager = settingsManager;
            _encryptionHelper = encryptionHelper;
            _mediator = mediator;
        }

        public async Task<ExternalConnection[]> Handle(GetExternalConnectionsRequest request, CancellationToken cancellationToken)
        {
            // The decryption and the usage counts below are written onto the objects returned by
            // this mapping, so the caller receives plaintext secret values in the result.
            var mappedConnections  = Mapper.Map<ExternalConnection[]>(_settingsManager.Cached.ExternalConnections);
            
            foreach (var connection in mappedConnections)
            {
                // Only the listed types have fields decrypted, and a connection whose type matches
                // no case keeps its fields exactly as mapped. Within each case, a null or empty
                // value is skipped, so Decrypt is only called when there is text to decrypt.
                switch (connection)
                  {
                      // Azure Storage can carry three secrets, and each is checked and decrypted
                      // on its own. For example, a connection with only SasUrl set gets just that
                      // field decrypted, while ConnectionString and StorageAccessKey stay null or
                      // empty.
                      case AzureStorageExternalConnection azureStorageExternalConnection:
                      {
                          if (!string.IsNullOrEmpty(azureStorageExternalConnection.ConnectionString))
                          {
                              azureStorageExternalConnection.ConnectionString =
                                  _encryptionHelper.Decrypt(azureStorageExternalConnection.ConnectionString);
                          }
                          if (!string.IsNullOrEmpty(azureStorageExternalConnection.StorageAccessKey))
                          {
                              azureStorageExternalConnection.StorageAccessKey =
                                  _encryptionHelper.Decrypt(azureStorageExternalConnection.StorageAccessKey);
                          }
                          if (!string.IsNullOrEmpty(azureStorageExternalConnection.SasUrl))
                          {
                              azureStorageExternalConnection.SasUrl = _encryptionHelper.Decrypt(azureStorageExternalConnection.SasUrl);
                          }
                          break;
                      }

                      case AzureFormRecognizerExternalConnection azureFormRecognizerExternalConnection:
                      {
                          if (!string.IsNullOrEmpty(azureFormRecognizerExternalConnection.ApiKey))
                          {
                              azureFormRecognizerExternalConnection.ApiKey =
                                  _encryptionHelper.Decrypt(azureFormRecognizerExternalConnection.ApiKey);
                          }
                          
                          break;
                      }
                      
                      case AzureOpenAIExternalConnection azureOpenAIExternalConnection:
                      {
                          if (!string.IsNullOrEmpty(azureOpenAIExternalConnection.ApiKey))
                          {
                              azureOpenAIExternalConnection.ApiKey =
                                  _encryptionHelper.Decrypt(azureOpenAIExternalConnection.ApiKey);
                          }
                          break;
                      }
                      
                      case MicrosoftGraphExternalConnection microsoftGraphExternalConnection:
                      {
                          if (!string.IsNullOrEmpty(microsoftGraphExternalConnection.Secret))
                          {
                              microsoftGraphExternalConnection.Secret =
                                  _encryptionHelper.Decrypt(microsoftGraphExternalConnection.Secret);
                          }
                          break;
                      }
                      
                      case AzureAiLanguageExternalConnection azureAiLanguageExternalConnection:
                      {
                          if (!string.IsNullOrEmpty(azureAiLanguageExternalConnection.ApiKey))
                          {
                              azureAiLanguageExternalConnection.ApiKey =
                                  _encryptionHelper.Decrypt(azureAiLanguageExternalConnection.ApiKey);
                          }
                          break;
                      }
                  }

                // CancellationToken.None is passed instead of the handler's token, so cancelling
                // the outer request does not stop the usage lookup for the connection in progress.
                var response =
                      await _mediator.Send(new GetExternalConnectionUsageRequest(connection.Id),
                          CancellationToken.None);
                // Uses becomes the number of usage entries returned for this connection's Id,
                // found by enumerating the sequence with Count(); three returned entries, for
                // example, give Uses = 3.
                connection.Uses = response.ExternalConnectionUses.Count();
            }

            // ToArray copies the references into a new array, so the returned array holds the same
            // connection objects that were decrypted and counted above.
            return mappedConnections.ToArray();
        }
    }
}

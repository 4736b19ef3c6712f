/*
 * Builds the items for an external-connection dropdown from cached settings. The cached external
 * connections are mapped to ExternalConnection objects through the ConnectionsProfile
 * configuration. Each is then reduced to its Id, Name and Description, plus a Type key picked from
 * its runtime class. No secret fields are read or decrypted here, and no usage counts are fetched,
 * unlike the full listing handler.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using AutoMapper;
using PriraTor.WebApps.Administration.API.Models.Connections.ExternalConnections;
using PriraTor.WebApps.Administration.Infrastructure;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Connections.ExternalConnections.Handlers
{
    public class GetExternalConnectionsDropdownRequestHandler: IRequestHandler<GetExternalConnectionsDropdownRequest, ExternalConnectionDropdownModel[]>
    {
        private readonly SettingsManager _settingsManager;
        /// <summary>
        /// Built once, when the class is first used, and shared by every handler instance, so each
        /// request reuses the same mapper configuration instead of rebuilding the
        /// ConnectionsProfile setup.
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

        public GetExternalConnectionsDropdownRequestHandler(SettingsManager settingsManager)
        {
            _settingsManager = settingsManager;
        }

        public async Task<ExternalConnectionDropdownModel[]> Handle(GetExternalConnectionsDropdownRequest request, CancellationToken cancellationToken)
        {
            // Reads _settingsManager.Cached rather than loading settings, so the result reflects
            // whatever the cache holds at call time, and output order follows the cached
            // collection. The method is declared async but awaits nothing, so it completes
            // synchronously.
            return Mapper.Map<ExternalConnection[]>(_settingsManager.Cached.ExternalConnections).Select(y =>
            {
                var model = new ExternalConnectionDropdownModel
                {
                    Id = y.Id,
                    Description = y.Description,
                    Name = y.Name,
                };
                
                // The Type key is chosen by pattern matching on the mapped object's runtime type,
                // and the first matching case wins. A connection whose class appears in no case
                // keeps Type unset, but it still gets its Id, Name and Description in the result.
                switch (y)
                {
                    case AzureStorageExternalConnection:
                        model.Type = "ExternalConnection.AzureStorage";
                        break;
                    case AzureStorageBuiltInExternalConnection:
                        model.Type = "ExternalConnection.AzureStorageBuiltIn";
                        break;
                    case AzureFormRecognizerExternalConnection:
                        model.Type = "ExternalConnection.AzureFormRecognizer";
                        break;
                    case AzureFormRecognizerBuiltInExternalConnection:
                        model.Type = "ExternalConnection.AzureFormRecognizerBuiltIn";
                        break;
                    case AzureOpenAIExternalConnection:
                        model.Type = "ExternalConnection.AzureOpenAI";
                        break;
                    case AzureOpenAIBuiltInExternalConnection:
                        model.Type = "ExternalConnection.AzureOpenAIBuiltIn";
                        break;
                    case MicrosoftGraphExternalConnection:
                        model.Type = "ExternalConnection.MicrosoftGraph";
                        break;
                    case AzureAiLanguageExternalConnection:
                        model.Type = "ExternalConnection.AzureAiLanguage";
                        break;
                    case AzureAiLanguageBuiltInExternalConnection:
                        model.Type = "ExternalConnection.AzureAiLanguageBuiltIn";
                        break;
                    case PresidioExternalConnection:
                        model.Type = "ExternalConnection.Presidio";
                        break;
                    case PresidioBuiltInExternalConnection:
                        model.Type = "ExternalConnection.PresidioBuiltIn";
                        break;
                }

                // One model is produced per mapped connection, so the dropdown array has the same
                // length as the mapped array, including entries with no Type.
                return model;
            }).ToArray();
        }
    }
}

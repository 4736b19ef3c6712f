/*
 * Saves an external connection model into the cached settings, either adding it or overwriting the
 * stored one with the same Id. Secret fields on the incoming model are encrypted in place first,
 * so both the update mapping and the new-entry mapping copy ciphertext. Built-in connections are
 * rejected with 405. The mapper built from ConnectionsProfile converts API models to
 * infrastructure models, and Save(true) persists the cache at the end.
 */
using System.Net;
using AutoMapper;
using PriraTor.WebApps.Administration.API.Requests.Connections;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models.Connections.ExternalConnections;
using PriraTor.WebApps.Encryption;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using MediatR;
using ExternalConnection = PriraTor.WebApps.Administration.Infrastructure.Models.Connections.ExternalConnections.ExternalConnection;

namespace PriraTor.WebApps.Administration.API.Requests.Connections.ExternalConnections.Handlers;

public class AddUpdateExternalConnectionRequestHandler : IRequestHandler<AddUpdateExternalConnectionRequest>
{
	private readonly SettingsManager _settingsManager;
	private readonly IEncryptionHelper _encryptionHelper;
	/// <summary>
	/// Built once, when the type is first used, and shared by every handler instance;
	/// ConnectionsProfile supplies the maps from API models to infrastructure models.
	/// </summary>
	private static readonly IMapper Mapper = createMapper();

	private static IMapper createMapper()
	{
		var config = new MapperConfiguration(cfg =>
		{
			cfg.AddProfile<ConnectionsProfile>();
		});
		
		return config.CreateMapper();
	}
	
	
	public AddUpdateExternalConnectionRequestHandler(SettingsManager settingsManager, IEncryptionHelper encryptionHelper)
	{
		_settingsManager = settingsManager;
		_encryptionHelper = encryptionHelper;
	}

	public async Task Handle(AddUpdateExternalConnectionRequest request, CancellationToken cancellationToken)
	{
		// Each branch encrypts only the non-empty secret fields of its connection type, so a null
		// or empty secret stays as it is; a Presidio model, or any type not listed, passes through
		// with nothing encrypted.
		if (request.ExternalConnection is Models.Connections.ExternalConnections.AzureStorageExternalConnection apiModel )
		{
			// Encrypt sensitive data
			if (!string.IsNullOrEmpty(apiModel.ConnectionString))
			{
				apiModel.ConnectionString = _encryptionHelper.Encrypt(apiModel.ConnectionString);
			}

			if (!string.IsNullOrEmpty(apiModel.StorageAccessKey))
			{
				apiModel.StorageAccessKey = _encryptionHelper.Encrypt(apiModel.StorageAccessKey);
			}
			
			if (!string.IsNullOrEmpty(apiModel.SasUrl))
			{
				apiModel.SasUrl = _encryptionHelper.Encrypt(apiModel.SasUrl);
			}
		}
		else if (request.ExternalConnection is Models.Connections.ExternalConnections.AzureFormRecognizerExternalConnection formRecognizerModel)
		{
			// Encrypt sensitive data
			if (!string.IsNullOrEmpty(formRecognizerModel.ApiKey))
			{
				formRecognizerModel.ApiKey = _encryptionHelper.Encrypt(formRecognizerModel.ApiKey);
			}
		}
		else if (request.ExternalConnection is Models.Connections.ExternalConnections.AzureOpenAIExternalConnection openAIModel)
		{
			// Encrypt sensitive data
			if (!string.IsNullOrEmpty(openAIModel.ApiKey))
			{
				openAIModel.ApiKey = _encryptionHelper.Encrypt(openAIModel.ApiKey);
			}
		}
		else if (request.ExternalConnection is Models.Connections.ExternalConnections.MicrosoftGraphExternalConnection graphModel)
		{
			// Encrypt sensitive data
			if (!string.IsNullOrEmpty(graphModel.Secret))
			{
				graphModel.Secret = _encryptionHelper.Encrypt(graphModel.Secret);
			}
		}
		else if (request.ExternalConnection is Models.Connections.ExternalConnections.AzureAiLanguageExternalConnection aiLanguageModel)
		{
			// Encrypt sensitive data
			if (!string.IsNullOrEmpty(aiLanguageModel.ApiKey))
			{
				aiLanguageModel.ApiKey = _encryptionHelper.Encrypt(aiLanguageModel.ApiKey);
			}
		}

		// Matches on Id against the cached list; an Id not present, such as a new Guid, leaves
		// existing null and takes the add path.
		var existing = _settingsManager.Cached.ExternalConnections
			.Where(y => y.Id == request.ExternalConnection.Id).FirstOrDefault();

		// Checked before any change to the cache, so a built-in connection is neither overwritten
		// nor saved.
		if (existing is IBuiltInSetting)
			throw new HttpResponseException(HttpStatusCode.MethodNotAllowed, "Unable to modify built in connection");
		
		if (existing != null)
		{
			// Copies the incoming values onto the stored object in place, so its reference and its
			// position in the list are kept.
			Mapper.Map(request.ExternalConnection, existing);
		}
		else
		{
			// The runtime type of the incoming model picks the infrastructure subtype to map to,
			// so the stored entry keeps its concrete connection kind; a type matching no case adds
			// nothing, yet Save below still runs.
			switch (request.ExternalConnection)
			{
				case Models.Connections.ExternalConnections.AzureStorageExternalConnection azureStorageExternalConnection:
					_settingsManager.Cached.ExternalConnections.Add(Mapper.Map<AzureStorageExternalConnection>(request.ExternalConnection));
					break;
				case Models.Connections.ExternalConnections.AzureFormRecognizerExternalConnection formRecognizerExternalConnection:
					_settingsManager.Cached.ExternalConnections.Add(Mapper.Map<AzureFormRecognizerExternalConnection>(request.ExternalConnection));
					break;
				case Models.Connections.ExternalConnections.AzureOpenAIExternalConnection openAIExternalConnection:
					_settingsManager.Cached.ExternalConnections.Add(Mapper.Map<AzureOpenAIExternalConnection>(request.ExternalConnection));
					break;
				case Models.Connections.ExternalConnections.MicrosoftGraphExternalConnection microsoftGraphExternalConnection:
					_settingsManager.Cached.ExternalConnections.Add(Mapper.Map<MicrosoftGraphExternalConnection>(request.ExternalConnection));
					break;
				case Models.Connections.ExternalConnections.PresidioExternalConnection presidioExternalConnection:
					_settingsManager.Cached.ExternalConnections.Add(Mapper.Map<PresidioExternalConnection>(request.ExternalConnection));
					break;
				case Models.Connections.ExternalConnections.AzureAiLanguageExternalConnection azureAiLanguageExternalConnection:
					_settingsManager.Cached.ExternalConnections.Add(Mapper.Map<AzureAiLanguageExternalConnection>(request.ExternalConnection));
					break;
			}
		}

		// Persists the cached settings after either the in-place update or the add.
		await _settingsManager.Save(true);
	}
}

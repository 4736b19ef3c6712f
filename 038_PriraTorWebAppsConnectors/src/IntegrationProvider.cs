/*
 * Exposes one stored connector instance as an integration provider. It reports the instance's id,
 * name and connector type, and gives six action collections the same instance, executor and
 * password decryptor. Both authorisation methods run the same steps inside the executor callback:
 * the connector declares its connection settings into a fresh ConnectorSettings,
 * SettingValueMapper then fills them from the instance's stored settings with the caller's options
 * applied, and only then is the connector asked to act. SDK results are turned into integration
 * types by ClientAuthorisationMapper, StatusCodeMapper and InteractiveAuthenticationOptionsMapper.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Connectors.Actions;
using PriraTor.WebApps.Connectors.Sdk.Authorisation;
using PriraTor.WebApps.Integrations.Abstractions;
using PriraTor.WebApps.Integrations.Authentication;

namespace PriraTor.WebApps.Connectors
{
    internal class IntegrationProvider : IIntegrationProvider
    {
        private readonly ConnectorInstance _instance;
        private readonly ConnectorExecutor _executor;
        private readonly ConnectorPasswordSettingDecryptor _passwordDecryptor;

        public IntegrationProvider(ConnectorInstance instance, ConnectorExecutor executor, ConnectorPasswordSettingDecryptor passwordDecryptor)
        {
            _instance = instance;
            _executor = executor;
            _passwordDecryptor = passwordDecryptor;

            // Every collection receives the same three dependencies, so each action kind resolves
            // settings and passwords from the same instance data as the authorisation methods
            // below.
            BrowseActions = new BrowseActionProviderCollection(instance, executor, passwordDecryptor);
            LookupActions = new LookupActionProviderCollection(instance, executor, passwordDecryptor);
            SearchActions = new SearchActionProviderCollection(instance, executor, passwordDecryptor);
            TableQueryActions = new TableQueryActionProviderCollection(instance, executor, passwordDecryptor);
            UploadActions = new UploadActionProviderCollection(instance, executor, passwordDecryptor);
            ValidationActions = new ValidationActionProviderCollection(instance, executor, passwordDecryptor);
        }

        public Guid InstanceId => _instance.Id;
        public string Name => _instance.Name;
        public string TypeId => _instance.ConnectorId;

        public IIntegrationBrowseActionProviderCollection BrowseActions { get; }
        public IIntegrationLookupActionProviderCollection LookupActions { get; }
        public IIntegrationSearchActionProviderCollection SearchActions { get; }
        public IIntegrationTableQueryActionProviderCollection TableQueryActions { get; }
        public IIntegrationUploadActionProviderCollection UploadActions { get; }
        public IIntegrationValidationActionProviderCollection ValidationActions { get; }

        public async Task<CheckUserAuthResult> CheckUserAuth(IntegrationOptions options, CancellationToken cancellationToken)
        {
            return await _executor.ExecuteAsync(async (connector, context) =>
            {
                var connectionSettings = new ConnectorSettings(context.Logger);

                // Settings must be declared before values are applied, because Apply walks the
                // settings held in connectionSettings; if the connector declares none, nothing is
                // filled.
                connector.ConnectionSettings(context, connectionSettings);

                var valueMapper = SettingValueMapper.FromOptions(options, _passwordDecryptor);
                valueMapper.Apply(connectionSettings, _instance.ConnectionSettings);

                // A null options object or a null ClientAuthorisation falls back to a new default
                // ClientAuthorisation, so the mapper always receives an object.
                var clientAuthorisation = ClientAuthorisationMapper.Map(options?.ClientAuthorisation ?? new Integrations.Authentication.ClientAuthorisation());
                var result = await connector.CheckUserAuthAsync(context, connectionSettings, clientAuthorisation, cancellationToken);
                
                // Ok returns a bare status. Error also carries the errors, and it flags
                // interactive authorisation when the connector asks for it or the client used Form
                // authorisation. Every other status is mapped by StatusCodeMapper and keeps the
                // errors.
                switch (result.Status)
                {
                    case Sdk.StatusCodes.Ok:
                        return new CheckUserAuthResult
                        {
                            StatusCode = IntegrationServices.Client.StatusCode.Ok
                        };
                    case Sdk.StatusCodes.Error:
                        return new CheckUserAuthResult
                        {
                            StatusCode = IntegrationServices.Client.StatusCode.Error,
                            Errors = result.Errors,
                            InteractiveAuthorisationRequired = result.InteractiveAuthorisationRequired || clientAuthorisation.Type == InteractiveAuthorisationTypes.Form
                        };
                    case Sdk.StatusCodes.Unsupported:
                    case Sdk.StatusCodes.NotFound:
                    case Sdk.StatusCodes.Unexpected:
                    default:
                        return new CheckUserAuthResult
                        {
                            StatusCode = StatusCodeMapper.Map(result.Status),
                            Errors = result.Errors
                        };
                }
            });
        }

        public Task<InteractiveAuthenticationOptions> GetInteractiveAuthorisationParameters(IntegrationOptions options, CancellationToken cancellationToken)
        {
            // The work runs synchronously through Execute, and its result is wrapped in an already
            // completed task.
            return Task.FromResult(_executor.Execute((connector, context) =>
            {
                var connectionSettings = new ConnectorSettings(context.Logger);

                connector.ConnectionSettings(context, connectionSettings);

                var valueMapper = SettingValueMapper.FromOptions(options, _passwordDecryptor);
                valueMapper.Apply(connectionSettings, _instance.ConnectionSettings);

                // The parameters start as OAuth2 with an empty OAuth2 block. The connector call
                // below receives this object and may set its fields, and whatever it holds
                // afterwards is what gets mapped.
                var authorisationParameters = new InteractiveAuthorisationParameters
                {
                    Type = InteractiveAuthorisationTypes.OAuth2,
                    OAuth2 = new Sdk.Authorisation.OAuth2.OAuth2AuthorisationParameters()
                };

                connector.InteractiveAuthorisationParameters(context, connectionSettings, authorisationParameters);

                var odata = InteractiveAuthenticationOptionsMapper.Map(authorisationParameters);

                return odata;
            }));
        }
    }
}

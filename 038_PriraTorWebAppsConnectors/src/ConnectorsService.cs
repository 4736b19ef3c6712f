/*
 * Runs connector operations for callers, each through a fresh ConnectorExecutor for the given
 * connector. Operations needing connection settings first rebuild the connector's declared
 * settings, then overwrite their values from the caller's dictionary through ApplySettingsValues.
 * They then ask the connector for its interactive authorisation parameters.
 * TestAuthenticationAsync goes further: it builds a client authorisation from those parameters and
 * the session's OAuth token, then maps the connector's auth check to a TestAuthenticationResult.
 */
using PriraTor.WebApps.Connectors.Sdk;
using PriraTor.WebApps.Connectors.Sdk.Authorisation;
using PriraTor.WebApps.Connectors.Sdk.Authorisation.OAuth2;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.WebApps.Connectors
{
    public class ConnectorsService
    {
        private readonly ILoggerFactory _loggerFactory;
        private readonly IConnectorsManager _connectorsManager;

        public ConnectorsService(ILoggerFactory loggerFactory, IConnectorsManager connectorsManager)
        {
            _loggerFactory = loggerFactory;
            _connectorsManager = connectorsManager;
        }

        public Connector FindConnector(string connectorId)
        {
            // An unknown id returns null instead of letting the manager's indexer throw.
            if(!_connectorsManager.ContainsId(connectorId))
            {
                return null;
            }

            return _connectorsManager[connectorId];
        }

        public ISettings GetConnectionSettingsTemplate(Connector connector)
        {
            var exec = new ConnectorExecutor(connector, _loggerFactory);
            return exec.Execute<ConnectorSettings>((i, context) =>
            {
                var settings = new ConnectorSettings(context.Logger);
                // Only the connector's declared settings are collected; no caller values are
                // applied, so values stay as the connector set them.
                i.ConnectionSettings(context, settings);
                return settings;
            });
        }

        public async Task<TestAuthenticationResult> TestAuthenticationAsync(Connector connector, IDictionary<string, string> settingsValues, ClientAuthorisation sessionAuthorisation, CancellationToken cancellationToken)
        {
            var exec = new ConnectorExecutor(connector, _loggerFactory);
            var result = await exec.ExecuteAsync(async (i, context) =>
            {
                return await TestAuthenticationCore(i, context, settingsValues, sessionAuthorisation, cancellationToken);
            });
            return result;
        }

        private async Task<TestAuthenticationResult> TestAuthenticationCore(IOperationContext operationContext, IContext context, IDictionary<string, string> settingsValues, ClientAuthorisation sessionAuthorisation, CancellationToken cancellationToken)
        {
            var settings = new ConnectorSettings(context.Logger);
            operationContext.ConnectionSettings(context, settings);
            // Settings must be declared before values are applied, since ApplySettingsValues only
            // updates ids the connector has declared. The connector then receives these filled
            // settings when reporting its authorisation parameters.
            ApplySettingsValues(settings, settingsValues);

            var authorisationParameters = new InteractiveAuthorisationParameters();
            operationContext.InteractiveAuthorisationParameters(context, settings, authorisationParameters);

            // Create client authorisation using current oauth session
            var connectorAuthorisation = BuildClientAuthorisation(authorisationParameters, sessionAuthorisation?.OAuth);

            // Allow the connector to perform a basic connection check without any interaction
            var actionResult = await operationContext.CheckUserAuthAsync(context, settings, connectorAuthorisation, cancellationToken);
            // OK yields success with no interaction and no error. Other statuses report the first
            // error, or null when Errors is null or empty.
            switch (actionResult.Status)
            {
                case StatusCodes.OK:
                    // Authentication is ok
                    return new TestAuthenticationResult(true, false, null);
                case StatusCodes.Fail:
                    // A failed check asks for interactive authorisation whenever the authorisation
                    // type is OAuth2, even if the connector did not flag it. For the None type,
                    // only the connector's own flag counts.
                    var requiresInteractiveAuthorisation = actionResult.InteractiveAuthorisationRequired || connectorAuthorisation.Type == InteractiveAuthorisationTypes.OAuth2;
                    return new TestAuthenticationResult(false, requiresInteractiveAuthorisation, actionResult.Errors?.FirstOrDefault());
                default:
                    return new TestAuthenticationResult(false, false, actionResult.Errors?.FirstOrDefault());
            }
        }

        public Task<InteractiveAuthorisationParameters> GetInteractiveAuthorisationParameters(Connector connector, IDictionary<string, string> settingsValues)
        {
            var exec = new ConnectorExecutor(connector, _loggerFactory);
            return exec.Execute((i, context) =>
            {
                return GetInteractiveAuthorisationParametersCore(i, context, settingsValues);
            });
        }

        private Task<InteractiveAuthorisationParameters> GetInteractiveAuthorisationParametersCore(IOperationContext operationContext, IContext context, IDictionary<string, string> settingsValues)
        {
            var settings = new ConnectorSettings(context.Logger);
            operationContext.ConnectionSettings(context, settings);
            ApplySettingsValues(settings, settingsValues);

            var authorisationParameters = new InteractiveAuthorisationParameters();
            operationContext.InteractiveAuthorisationParameters(context, settings, authorisationParameters);

            // Nothing here is asynchronous; the result is wrapped with Task.FromResult to fit the
            // Task-returning signature.
            return Task.FromResult(authorisationParameters);
        }

        private void ApplySettingsValues(ConnectorSettings connectorSettings, IDictionary<string, string> settingsValues)
        {
            foreach (var setting in connectorSettings)
            {
                // Ids missing from settingsValues keep their declared Value, which is null for
                // settings from the typed helpers; DefaultValue is not copied in. Id lookup uses
                // the caller dictionary's comparer.
                if(settingsValues.TryGetValue(setting.Id, out var value))
                {
                    if (setting.SettingEditor == SettingEditors.CheckBox)
                    {
                        setting.Value = value;
                        // Setting Checked overwrites the Value just assigned. With 'Yes'/'No',
                        // input 'yes' is stored as 'Yes' and input 'maybe' as 'No'.
                        setting.Checked = string.Equals(value, setting.CheckedValue, StringComparison.CurrentCultureIgnoreCase);
                    }
                    else
                    {
                        setting.Value = value;
                    }
                }
            }
        }

        private ClientAuthorisation BuildClientAuthorisation(InteractiveAuthorisationParameters authorisationParameters, OAuth2ClientAuthorisation currentOAuthToken)
        {
            switch(authorisationParameters.Type)
            {
                case InteractiveAuthorisationTypes.None:
                    return new ClientAuthorisation()
                    {
                        Type = InteractiveAuthorisationTypes.None
                    };
                // OAuth2 reuses the session's token when present and otherwise starts with an
                // empty OAuth2ClientAuthorisation, so OAuth is never null for this type.
                case InteractiveAuthorisationTypes.OAuth2:
                    return new ClientAuthorisation()
                    {
                        Type = InteractiveAuthorisationTypes.OAuth2,
                        OAuth = currentOAuthToken ?? new OAuth2ClientAuthorisation()
                    };
                default:
                    // Any other type throws, ending TestAuthenticationCore before the connector's
                    // auth check runs.
                    throw new NotSupportedException($"Authorisation type '{authorisationParameters.Type}' is not supported");
            }
        }
    }
}

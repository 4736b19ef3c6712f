/*
 * Plugs Azure Blob Storage into the connector host: it registers the import, output and upload
 * actions, declares the connection settings, and shows only the settings the chosen authentication
 * method uses. GetConnectOptions copies the settings into a ConnectionOptions, which both the
 * container-client factory method and TestConnection use to build clients. Each action object
 * receives this connector, which also implements IBlobContainerClientFactory. SettingDefinitions
 * must run before the visibility handlers fire, because they look up settings by the ids it adds.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Azure.Core;
using Azure.Identity;
using Azure.Storage;
using Azure.Storage.Blobs;
using Azure.Storage.Blobs.Specialized;
using Azure.Storage.Sas;
using PriraTor.Connectors.AzureBlobStorage.Actions;
using PriraTor.Connectors.AzureBlobStorage.Client.Actions;
using PriraTor.Connectors.Sdk;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.AzureBlobStorage
{
    class Connector : IConnector, IBlobContainerClientFactory, IConnectionTestFeature
    {
        /// <summary>
        /// Setting ids used both when defining settings and when reading them back, so each must
        /// stay identical in both places.
        /// </summary>
        const string AUTHENTICATION_METHOD = "AuthenticationMethod";
        const string CONNECTION_STRING = "ConnectionString";
        const string STORAGE_ACCOUNT_NAME = "StorageAccountName";
        const string ACCESS_KEY = "AccessKey";
        const string CLIENT_ID = "ClientId";
        const string SAS_URL = "SasUrl";
        
        public string Id => "AzureBlobStorage";

        public string DisplayName => "Azure Blob Storage";

        public string Description => "AzureBlobStorage";

        public string DocumentationPath => "https://docs.connector-vendor.example/desktop-server/5.0/azure-blob-storage";

        /// <summary>
        /// Always reports success without contacting storage.
        /// </summary>
        public ActionResult Heartbeat(IBasicContext context)
        {
            return ActionResult.Success;
        }

        public ActionResult Load(IBasicContext context, IServiceCollection service_collection)
        {
            // AddSharedUI is the only service registration this connector makes at load.
            service_collection.AddSharedUI();
            return ActionResult.Success;
        }

        /// <summary>
        /// Each factory lambda creates a fresh action object every time it is called and passes it
        /// this connector. BulkImportDocuments and OutputDocument are each registered twice, once
        /// for a job interface and once for a routing interface, under the same action id.
        /// </summary>
        public void RegisterActions(IBasicContext context, IConnectorActions actions)
        {
            actions.RegisterType<IJobImportDocuments, BulkImportDocuments>(() =>
            {
                return new BulkImportDocuments(this);
            }, new ActionDescription("ImportDocuments", "Import Documents", "Import documents from blob storage container"));

            actions.RegisterType<IRoutingImportDocuments, BulkImportDocuments>(() =>
            {
                return new BulkImportDocuments(this);
            }, new ActionDescription("ImportDocuments", "Import Documents", "Import documents from blob storage container"));

            actions.RegisterType<IJobImportDocument, JobImportDocument>(() =>
            {
                return new JobImportDocument(this);
            }, new ActionDescription("ImportDocument", "Import Document", "Import document from blob storage container"));

            actions.RegisterType<IJobOutputDocument, OutputDocument>(() =>
            {
                return new OutputDocument(this);
            }, new ActionDescription("OutputDocument", "Output Document", "Output document to blob storage container"));

            actions.RegisterType<IRoutingOutputDocument, OutputDocument>(() =>
            {
                return new OutputDocument(this);
            }, new ActionDescription("OutputDocument", "Output Document", "Output document to blob storage container"));

            actions.RegisterType<IAsyncUploadDocument, DocumentUpload>(() =>
            {
                return new DocumentUpload(this);
            }, new ActionDescription("UploadDocument", "Upload Document", "Upload document to blob storage container"));
        }

        public bool SettingDefinitions(IContext context, ISettings setting_definitions)
        {
            // Defaults to "Access Key". The choices come from AuthenticationMethods.ALL and must
            // be among the strings that the visibility switch and BlobServiceClientFactory accept,
            // or those throw NotSupportedException.
            setting_definitions.AddListSetting(AUTHENTICATION_METHOD, "Authentication Method",
                "Select method for authenticating with Azure storage",
                ConnectorEditModes.System,
                "Access Key",
                AuthenticationMethods.ALL);

            setting_definitions.AddTextSetting(STORAGE_ACCOUNT_NAME, "Storage Account Name",
                "The storage account name",
                ConnectorTextBoxValidations.Any,
                string.Empty);

            setting_definitions.AddPasswordSetting(ACCESS_KEY, "Access Key",
                "The account access key",
                string.Empty);

            setting_definitions.AddTextSetting(CLIENT_ID, "Client ID",
                "The user or service managed client id",
                ConnectorTextBoxValidations.Any,
                string.Empty);

            setting_definitions.AddTextSetting(CONNECTION_STRING, "Connection String",
                "The account connection string",
                ConnectorTextBoxValidations.Any,
                string.Empty);

            setting_definitions.AddTextSetting(SAS_URL, "SAS URL",
                "The blob service SAS URL",
                ConnectorTextBoxValidations.Any,
                string.Empty);

            // Handlers are attached with +=, so calling this method twice on the same settings
            // object runs each handler twice per event.
            setting_definitions.InitialisedForEdit += OnConnectionSettingsInitialised;
            setting_definitions.SettingChanging += OnConnectionSettingsChanging;

            return true;
        }

        public ActionResult Unload(IBasicContext context)
        {
            return ActionResult.Success;
        }
       
        /// <summary>
        /// Applies the stored method as soon as editing starts, so the form opens showing only the
        /// relevant fields.
        /// </summary>
        void OnConnectionSettingsInitialised(object sender, SettingsInitialisedEventArgs e)
        {
            var authentication_method = e.ActionSettings[AUTHENTICATION_METHOD].Value;
            UpdateConnectionSettingVisibility(authentication_method, e.ActionSettings);
        }

        /// <summary>
        /// Only a change to the authentication method matters here. The proposed value from the
        /// event args is used, not the stored setting value.
        /// </summary>
        void OnConnectionSettingsChanging(object sender, SettingChangingEventArgs e)
        {
            if (e.CurrentSetting.Id == AUTHENTICATION_METHOD)
            {
                var authentication_method = e.NewValue;
                UpdateConnectionSettingVisibility(authentication_method, e.ActionSettings);
            }
        }

        /// <summary>
        /// Hides all five credential settings first, so switching method, for example from Access
        /// Key to Shared Access Signature, leaves only SAS URL shown instead of adding to the
        /// fields already visible. Any other value, including null, throws NotSupportedException
        /// out of the event handler that called it.
        /// </summary>
        void UpdateConnectionSettingVisibility(string authentication_method, ISettings connection_settings)
        {
            connection_settings[ACCESS_KEY].Visible = false;
            connection_settings[CLIENT_ID].Visible = false;
            connection_settings[CONNECTION_STRING].Visible = false;
            connection_settings[SAS_URL].Visible = false;
            connection_settings[STORAGE_ACCOUNT_NAME].Visible = false;

            switch (authentication_method)
            {
                case "Access Key":
                    connection_settings[STORAGE_ACCOUNT_NAME].Visible = true;
                    connection_settings[ACCESS_KEY].Visible = true;
                    break;

                case "Shared Access Signature":
                    connection_settings[SAS_URL].Visible = true;
                    break;

                case "Account Connection String":
                    connection_settings[CONNECTION_STRING].Visible = true;
                    break;

                case "Managed Identity":
                    connection_settings[STORAGE_ACCOUNT_NAME].Visible = true;
                    connection_settings[CLIENT_ID].Visible = true;
                    break;

                default:
                    throw new NotSupportedException($"Authentication method '{authentication_method}' is not supported");
            }
        }

        /// <summary>
        /// Copies all six values whatever the method, so hidden settings still carry whatever they
        /// hold; the factories decide which ones to use.
        /// </summary>
        static ConnectionOptions GetConnectOptions(ISettings connection_settings)
        {
            return new ConnectionOptions()
            {
                AccessKey = connection_settings[ACCESS_KEY].Value,
                AuthenticationMethod = connection_settings[AUTHENTICATION_METHOD].Value,
                ClientId = connection_settings[CLIENT_ID].Value,
                ConnectionString = connection_settings[CONNECTION_STRING].Value,
                SasUrl = connection_settings[SAS_URL].Value,
                StorageAccountName = connection_settings[STORAGE_ACCOUNT_NAME].Value
            };
        }

        /// <summary>
        /// Explicit interface implementation, so it is reachable only through
        /// IBlobContainerClientFactory; each call builds a new BlobContainerClientFactory with the
        /// caller's logger.
        /// </summary>
        BlobContainerClient IBlobContainerClientFactory.Create(ILogger logger, ISettings connection_settings, string blob_container_name)
        {
            var options = GetConnectOptions(connection_settings);

            var factory = new BlobContainerClientFactory(logger);
            return factory.Create(options, blob_container_name);
        }

        /// <summary>
        /// Reports failures as (false, message) instead of throwing. Any exception from building
        /// options or clients or from listing, cancellation included, is logged and its message
        /// returned; success returns (true, empty string).
        /// </summary>
        public async Task<(bool, string)> TestConnection(IContext context, ISettings connection_settings,
            CancellationToken cancellation_token)
        {
            try
            {
                var options = GetConnectOptions(connection_settings);

                if (BlobContainerClientFactory.IsBlobContainerKnown(options))
                {
                    // A known blob container gives us a client that has permission
                    // to list blobs within the container.
                    // A Shared Access Signature client (SasUrl auth method) may not always know the blob container name.

                    var container_factory = new BlobContainerClientFactory(context.Logger);
                    // A null container name is passed. When the resulting client has no name, no
                    // request is made and the test still reports success.
                    var client = container_factory.Create(options, null);

                    if (string.IsNullOrEmpty(client.Name)==false)
                    {
                        context.Logger.LogInformation("Testing connection by enumerating blobs. Uri={uri}", client.Uri);

                        // Enumerate blobs (just top page of top level)

                        var page = client.GetBlobsAsync(cancellationToken: cancellation_token).ConfigureAwait(false);
                        // Breaking after the first item fetches only the first page. An empty
                        // container still passes, because the listing request itself is what
                        // proves access.
                        await foreach (var blob_item in page)
                        {
                            context.Logger.LogInformation("First blob item {name}", blob_item.Name);
                            break;
                        }
                    }
                }
                else
                {
                    // Without a known container, the check runs at account level, which needs
                    // permission to list containers.
                    var service_factory = new BlobServiceClientFactory(context.Logger);
                    var client = service_factory.Create(options);

                    context.Logger.LogInformation("Testing connection by enumerating containers. Uri={uri}", client.Uri);

                    // Enumerate blob containers (just top page of top level)

                    var page = client.GetBlobContainersAsync(cancellationToken: cancellation_token)
                        .ConfigureAwait(false);
                    
                    // Same first-page check as above; an account with no containers still passes.
                    await foreach (var container_item in page)
                    {
                        context.Logger.LogInformation("First container item {name}", container_item.Name);
                        break;
                    }
                }

                // Reached by both branches, including the one where no request was made.
                context.Logger.LogInformation("Connection test was successful");
                return (true, string.Empty);
            }
            catch (Exception ex)
            {
                context.Logger.LogError("Test connection failed. Ex={ex}", ex);
                return (false, ex.Message);
            }
        }
    }
}

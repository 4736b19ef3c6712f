/*
 * Registers the connector's download, lookup, search and upload actions, defines the username and
 * password connection settings, and hands out logged-on clients. CreateClient checks that the
 * client library is installed, creates a single pool of up to 50 connections on first use, and
 * acquires a client from it. CheckUserAuth reuses CreateClient to test a logon. Unload disposes
 * the pool and sets the disposed flag, so no new pool is created afterwards.
 */
using PriraTor.Connectors.Sdk.Core;

using PriraTor.Connectors.Sdk.Service;

using PriraTor.Connectors.Sdk.Service.Actions;

using PriraTor.Connectors.Sdk.Service.Authorisation;

using PriraTor.Connectors.Shared.Core.IO;

using PriraTor.Connectors.Therefore.Common;

using PriraTor.Connectors.Therefore.Library;

using PriraTor.Connectors.Therefore.Library.COM;

using PriraTor.Connectors.Therefore.Service.Actions;

using Microsoft.Extensions.DependencyInjection;

using Microsoft.Extensions.Logging;



using System;







namespace PriraTor.Connectors.Therefore.Service
{
    class Connector : IConnector

    {

        /// <summary>
        /// Serves both as the settings key read in LoadConnectionParams and as the label shown for
        /// the setting.
        /// </summary>
        const string USER_NAME = "Username";



        const string PASSWORD = "Password";



        /// <summary>
        /// Created lazily by CreateClient and shared by every action instance, because each factory
        /// in RegisterActions passes this connector.
        /// </summary>
        ConnectionPool _connectionPool;

        bool _isDisposed = false;



        public string Id { get; } = "Therefore";

        public string DisplayName { get; } = "Therefore";

        public string Description { get; } = "Therefore Connector";





        /// <summary>
        /// Each factory closes over this connector, so every download, lookup, search and upload
        /// instance reaches the back end through CreateClient and the same pool.
        /// </summary>
        public void RegisterActions(IBasicContext context, IConnectorActions actions)

        {

            actions.RegisterType<IDownload, DocumentDownload>(

                () => new DocumentDownload(this),

                new ActionDescription("Document", "Download a Document", "Download a document."));



            actions.RegisterType<ILookup, LookupCaseDefinitions>(

                () => new LookupCaseDefinitions(this),

                new ActionDescription("Case Definition", "Lookup Case Definitions", "Lookup Case Definitions."));



            actions.RegisterType<ILookup, LookupCategories>(

                () => new LookupCategories(this),

                new ActionDescription("Categories", "Lookup Categories", "Lookup Categories."));



            actions.RegisterType<ILookup, LookupCategoryFields>(

                () => new LookupCategoryFields(this),

                new ActionDescription("Category Fields", "Lookup Category Fields", "Lookup Category Fields."));



            actions.RegisterType<ILookup, LookupKeywords>(

                () => new LookupKeywords(this),

                new ActionDescription("Lookup Keywords", "Lookup Keywords", "Lookup Keywords."));



            actions.RegisterType<ISearch, SearchDocuments>(

                () => new SearchDocuments(this),

                new ActionDescription("SearchDocuments", "Search Documents", "Search for documents."));



            actions.RegisterType<IUpload, DocumentUpload>(

                () => new DocumentUpload(this),

                new ActionDescription("UploadDocument", "Upload Document", "Upload a New Document or Revised Document."));

        }



        public bool SettingDefinitions(IContext context, ISettings setting_definitions)

        {

            // Both settings default to empty strings.
            setting_definitions.AddTextSetting(USER_NAME, USER_NAME, "Enter the name of the user to connect, or leave blank to use the current login", TextBoxValidations.None, "");

            setting_definitions.AddPasswordSetting(PASSWORD, PASSWORD, "Enter the user password, or leave username and password blank to use the current login", "");

            return true;

        }



        /// <summary>
        /// On success the client comes from the pool. On any failure the client is left null and a
        /// SystemError result is returned, because every exception is caught and logged.
        /// </summary>
        internal ActionResult CreateClient(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, out IThereforeClient client)

        {

            // Assigned first so the out parameter is defined on every return path, including the
            // early return for a missing client library.
            client = null;



            try

            {

                var reader = LoadConnectionParams(connection_settings);



                if (!ThereforeClient.IsClientInstalled())

                {

                    context.Logger.LogWarning(@"Unable to connect. Please ensure Therefore client is installed and API (TheAPI.dll) is registered");



                    return new ActionResult(StatusCodes.SystemError, "Unable to connect. Please ensure Therefore client is installed and API (TheAPI.dll) is registered on BRILELIN");

                }



                // The pool is built only once, and not at all after Dispose has run. If the pool
                // is still null here, the Acquire call below throws, and that ends in the catch
                // block's SystemError result.
                if (_connectionPool is null && !_isDisposed)

                {

                    context.Logger.LogInformation("Creating connection pool: MaxSize=50");

                    _connectionPool = new ConnectionPool(maxSize: 50);

                }





                // Acquire a pooled connection or create a new one if no available connections in the pool

                var pooledConnection = _connectionPool.Acquire(context.Logger, reader);



                // The caller receives the client wrapped by the pooled connection, not the pool
                // entry itself.
                client = pooledConnection.Instance;



                context.Logger.LogInformation("Connection successful");

                return new ActionResult(StatusCodes.Success, (string)null);



            }

            catch (Exception ex)

            {

                context.Logger.LogWarning(ex, ex.ToString());

                context.Logger.LogWarning($"{nameof(CreateClient)} Ex: {ex.Message}");



                return new ActionResult(StatusCodes.SystemError, ex.Message);

            }

        }



        /// <summary>
        /// Copies the two connection settings into the parameters the pool uses when it acquires or
        /// creates a connection.
        /// </summary>
        private static ConnectionParams LoadConnectionParams(ISettings action_settings)

        {

            var reader = new ConnectionParams

            {

                Username = action_settings[USER_NAME].Value,

                Password = action_settings[PASSWORD].Value,

            };

            return reader;

        }



        public ActionResult CheckUserAuth(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation)

        {

            try

            {



                // Only non-interactive authorisation is handled, which matches
                // InteractiveAuthorisationParameters below, since it always reports None.
                if (client_authorisation.Type == InteractiveAuthorisationTypes.None)

                {

                    var result = CreateClient(context, connection_settings, client_authorisation, out IThereforeClient client);

                    // A logon counts as successful only if a client was returned and it reports
                    // IsConnected; otherwise CreateClient's errors are passed on.
                    if (client != null && client.IsConnected)

                    {

                        return new ActionResult(StatusCodes.Success, (string)null);

                    }

                    else

                    {

                        return new ActionResult(StatusCodes.SystemError, result.Errors);

                    }

                }

                context.Logger.LogWarning($"Interactive authorisation is not supported");

                return new ActionResult(StatusCodes.SystemError, "Not supported");



            }

            catch (Exception ex)

            {

                return new ActionResult(StatusCodes.SystemError, ex.Message);

            }



        }



        public bool InteractiveAuthorisationParameters(IContext context, ISettings connection_settings, InteractiveAuthorisationParameters authorisation_parameters)

        {

            authorisation_parameters.Type = InteractiveAuthorisationTypes.None;

            return true;

        }



        /// <summary>
        /// Reports healthy without contacting the back end.
        /// </summary>
        public bool Heartbeat(IBasicContext context)

        {

            return true;

        }



        public bool Load(IBasicContext context, IServiceCollection service_collection)

        {

            return true;

        }



        public bool Unload(IBasicContext context)

        {

            Dispose();

            return true;

        }



        /// <summary>
        /// The _isDisposed flag makes repeated calls no-ops. The pool reference is cleared so that
        /// CreateClient cannot hand out connections from a disposed pool.
        /// </summary>
        protected virtual void Dispose(bool disposing)

        {

            if (!_isDisposed)

            {

                if (disposing)

                {

                    _connectionPool?.Dispose();

                    _connectionPool = null;

                }

                _isDisposed = true;

            }

        }



        /// <summary>
        /// There is no finalizer, so this is the only entry into the dispose logic. Unload reaches
        /// it by calling this method.
        /// </summary>
        public void Dispose()

        {

            Dispose(disposing: true);

        }

    }

}

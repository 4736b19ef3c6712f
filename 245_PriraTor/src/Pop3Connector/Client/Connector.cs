/*
 * Describes the POP3 connector to the host: its identity, the import actions it offers, and the
 * connection settings it asks for. RegisterActions maps each import interface to a factory that
 * builds a new provider on every call. SettingDefinitions registers the connection fields under
 * key constants. ParseConnectionSettings reads those same keys back into EmailConnectionOptions
 * and is internal static so the routing import provider can call it. Load adds shared UI services,
 * and Heartbeat and Unload simply report success.
 */
using Microsoft.Extensions.DependencyInjection;
using Pop3Connector.Pop3;
using Pop3Connector.Types;
using PriraTor.Connectors.Sdk;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using System.Windows.Controls;

namespace Pop3Connector.Client
{
    internal class Connector : IConnector
    {
        public string Id { get; } = "POP3";
        public string DisplayName { get; } = "POP3";
        public string Description { get; } = "POP3 Connector";
        
        /// <summary>
        /// Keys for the connection settings. The server, port, username and password keys double as
        /// the label shown to the user.
        /// </summary>
        private const string SERVER_PROPERTY_ID = "Server";
        private const string PORT_PROPERTY_ID = "Port";
        private const string USERNAME_PROPERTY_ID = "Username";
        private const string PASSWORD_PROPERTY_ID = "Password";
        private const string SECURITY_PROPERTY_ID = "SecurityType";

        public string DocumentationPath { get; } = null;

        public void RegisterActions(IBasicContext context, IConnectorActions actions)
        {
            // Each lambda constructs a new provider whenever the host invokes it. Both
            // registrations use an ActionDescription with empty strings.
            actions.RegisterType<IJobImportDocuments, Pop3Connector.Actions.JobImportDocumentsProvider>(() => new Pop3Connector.Actions.JobImportDocumentsProvider(), new ActionDescription("", "", null));
            actions.RegisterType<IRoutingImportDocuments, Client.Actions.RoutingImportDocumentsProvider>(() => new Client.Actions.RoutingImportDocumentsProvider(), new ActionDescription("", "", null));
        }

        public bool SettingDefinitions(IContext context, ISettings connection_settings)
        {
            connection_settings.AddTextSetting(
                SERVER_PROPERTY_ID, SERVER_PROPERTY_ID, "Enter the POP3 server hostname or IP address" );

            // Defaults to 110, and NumberOnly validation keeps the text digits-only before
            // ParseConnectionSettings calls int.Parse on it.
            connection_settings.AddTextSetting(
                PORT_PROPERTY_ID, PORT_PROPERTY_ID, "Enter the POP3 server's port (usually 110)", ConnectorTextBoxValidations.NumberOnly, "110" );

            connection_settings.AddTextSetting(
                USERNAME_PROPERTY_ID, USERNAME_PROPERTY_ID, "Enter the POP3 username", ConnectorTextBoxValidations.None );

            connection_settings.AddPasswordSetting(
                PASSWORD_PROPERTY_ID, PASSWORD_PROPERTY_ID, "Enter the POP3 user password" );

            // A read-only list of the converter's security type names, defaulting to no security.
            connection_settings.AddListSetting(
                SECURITY_PROPERTY_ID, "Security Type",
                "Select the security type to use when connecting to the POP3 Server, default is None",
                ConnectorEditModes.ReadOnly, 
                SecurityTypesConverter.ToName(SecurityTypes.NoSecurity),
                SecurityTypesConverter.GetNames() );

            return true;
        }

        /// <summary>
        /// Server and security type are used exactly as stored. Username and password go through
        /// placeholder replacement, and only the password asks for secure placeholders to be
        /// included. int.Parse throws on an empty, non-numeric or out-of-range port.
        /// </summary>
        internal static EmailConnectionOptions ParseConnectionSettings(IContext context, ISettings connection_settings)
        {
            return new Pop3.EmailConnectionOptions()
            {
                Server = connection_settings[SERVER_PROPERTY_ID].Value,
                Port = int.Parse(connection_settings[PORT_PROPERTY_ID].Value),
                Username = context.ReplacePlaceholders(connection_settings[USERNAME_PROPERTY_ID].Value),
                Password = context.ReplacePlaceholders(connection_settings[PASSWORD_PROPERTY_ID].Value, new ReplacePlaceholderOptions()
                { IncludeSecurePlaceholders = true }),
                SecurityType = SecurityTypesConverter.FromName(connection_settings[SECURITY_PROPERTY_ID].Value)
            };

        }

        /// <summary>
        /// Reports success without contacting the POP3 server.
        /// </summary>
        public ActionResult Heartbeat(IBasicContext context) => ActionResult.Success;

        public ActionResult Load(IBasicContext context, IServiceCollection service_collection)
        {
            service_collection.AddSharedUI();
            return ActionResult.Success;
        }

        public ActionResult Unload(IBasicContext context) => ActionResult.Success;
    }
}

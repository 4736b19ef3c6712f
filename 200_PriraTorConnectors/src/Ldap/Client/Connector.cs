/*
 * Defines the LDAP connector. It declares the connection settings (host, base DN, authentication
 * type, username, password) and registers KfiBrowseProvider as the IKfiBrowse action.
 * ParseConnectionSettings turns the saved connection settings into a ConnectionSettings object,
 * and KfiBrowseProvider calls it on every browse. Load adds the shared UI services; the remaining
 * actions return Success without doing anything.
 */
using PriraTor.Connectors.Ldap.Client.Actions;
using PriraTor.Connectors.Ldap.Library;
using PriraTor.Connectors.Sdk;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Core;
using System;
using System.Windows;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.Ldap.Client
{
    internal class Connector : IConnector
    {
        public string Id { get; } = "LDAP";
        public string DisplayName { get; } = "LDAP";
        public string Description { get; } = "LDAP";
        /// <summary>
        /// Never assigned, so it stays null.
        /// </summary>
        public string DocumentationPath { get; }

        private const string HOST = "Host";
        private const string BASE_DN = "BaseDN";
        private const string AUTHENTICATION_TYPE = "AuthenticationType";
        private const string USERNAME = "Username";
        private const string PASSWORD = "Password";

        public void RegisterActions(IBasicContext context, IConnectorActions actions)
        {
            // Registers a factory that builds a new KfiBrowseProvider.
            actions.RegisterType<IKfiBrowse, KfiBrowseProvider>(() => new KfiBrowseProvider(), new("", "", null));
        }

        public bool SettingDefinitions(IContext context, ISettings connection_settings)
        {

            // Host carries both host name and port; BuildLdapPath later combines it with the base
            // DN.
            connection_settings.AddTextSetting(HOST, HOST, "LDAP Host and Port Number (e.g.www.openldap.org:389)", ConnectorTextBoxValidations.None, "www.openldap.org:389");
            connection_settings.AddTextSetting(BASE_DN,  "Base DN", "LDAP Base DN (e,g ou=People,dc=OPENLDAP,dc=org)", ConnectorTextBoxValidations.None, "ou=People,dc=OPENLDAP,dc=org");

            //Client authentication
            connection_settings.AddListSetting(AUTHENTICATION_TYPE, "Authentication Type", "", ConnectorEditModes.NonEditable, "Secure", AuthenticationTypeNames.GetNames());
            // A blank username makes ParseConnectionSettings fall back to the current Windows
            // logon.
            connection_settings.AddTextSetting(USERNAME, USERNAME, "Enter the username used to log on to the LDAP server. Leave this field blank to login using the current windows domain logon", ConnectorTextBoxValidations.None);
            connection_settings.AddPasswordSetting(PASSWORD, PASSWORD, "Enter the password used to log on to the LDAP server. Leave this field blank to login using the current windows domain logon");

            return true;
        }

        /// <summary>
        /// Builds the LDAP path and authentication type, then resolves placeholders in the
        /// credentials; only the password lookup includes secure placeholders.
        /// </summary>
        internal static ConnectionSettings ParseConnectionSettings(IContext context, ISettings settings)
        {
            var connection_settings = new ConnectionSettings();
            
#pragma warning disable CA1416 // This call site is reachable on all platforms
            connection_settings.LdapPath = LdapFunctions.BuildLdapPath(settings[HOST].Value, settings[BASE_DN].Value);
            connection_settings.AuthenticationType = AuthenticationTypeNames.ToAuthenticationType(settings[AUTHENTICATION_TYPE].Value);
#pragma warning restore CA1416
            connection_settings.Username = context.ReplacePlaceholders(settings[USERNAME].Value);
            connection_settings.Password = context.ReplacePlaceholders(settings[PASSWORD].Value, new() { IncludeSecurePlaceholders = true });

            //if username is not specified and we're not authenticating securely, use the current logged on user
#pragma warning disable CA1416 // This call site is reachable on all platforms
            if (string.IsNullOrEmpty(connection_settings.Username))
            {
                // With no username, basic (None) authentication is switched to Secure so that the
                // Windows identity can be used.
                if (connection_settings.AuthenticationType == System.DirectoryServices.AuthenticationTypes.None)
                {
                    context.Logger.LogInformation("Username is required for basic authentication, forcing secure authentication to impersonate the current Windows user");
                    connection_settings.AuthenticationType = System.DirectoryServices.AuthenticationTypes.Secure;
                }
                
                // Both credentials are nulled rather than left empty, and any password entered
                // without a username is discarded.
                connection_settings.Username = null;
                connection_settings.Password = null;
            }
#pragma warning restore CA1416 // This call site is reachable on all platforms

            return connection_settings;
        }

        public ActionResult ConnectorValue(IContext context, string value_name, string system_value)
        {
            return ActionResult.Success;
        }

        public ActionResult ConnectorValueEx(IContext context, IExtendedParameters parameters_in, IExtendedParameters values_out)
        {
            return ActionResult.Success;
        }

        public ActionResult Heartbeat(IBasicContext context)
        {
            // No action needed for the heartbeat.
            return ActionResult.Success;
        }

        public ActionResult RecentDocumentProperties(IContext context, IDocumentReferenceCollection document_references)
        {
            return ActionResult.Success;
        }


        public ActionResult Load(IBasicContext context, IServiceCollection service_collection)
        {
            // Adds the shared UI services to the service collection when the connector loads.
            service_collection.AddSharedUI();
            return ActionResult.Success;
        }

        public ActionResult Unload(IBasicContext context)
        {
            return ActionResult.Success;
        }
    }
}

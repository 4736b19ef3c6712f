// Missing from the shipped part: the LDAP connector's service side, written for the build from its callers (the
// search and lookup actions read the connection through Connector.ParseConnectionSettings) and from the client
// Connector beside it, whose settings it shares.
using PriraTor.Connectors.Ldap.Library;
using PriraTor.Connectors.Ldap.Service.Actions;
using PriraTor.Connectors.Sdk;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using Microsoft.Extensions.DependencyInjection;

namespace PriraTor.Connectors.Ldap.Service
{
    /// <summary>
    /// Service-side LDAP connector. It registers the search and lookup actions and defines the
    /// host, base DN, authentication type and credential settings that ParseConnectionSettings
    /// turns into a ConnectionSettings.
    /// </summary>
    public class Connector : IConnector
    {
        public string Id { get; } = "LDAP";
        public string DisplayName { get; } = "LDAP";
        public string Description { get; } = "LDAP";

        /// <summary>
        /// Setting keys shared by SettingDefinitions and ParseConnectionSettings, so a renamed key
        /// must change in both.
        /// </summary>
        private const string HOST = "Host";
        private const string BASE_DN = "BaseDN";
        private const string AUTHENTICATION_TYPE = "AuthenticationType";
        private const string USERNAME = "Username";
        private const string PASSWORD = "Password";

        public void RegisterActions(IBasicContext context, IConnectorActions actions)
        {
            // Both actions are built with no arguments, so nothing from this instance reaches
            // them.
            actions.RegisterType<ISearch, EntrySearchProvider>(() => new EntrySearchProvider(), new("EntrySearch", "LDAP Search", "Search the directory entries."));
            actions.RegisterType<ILookup, EntryLookupProvider>(() => new EntryLookupProvider(), new("EntryLookup", "LDAP Lookup", "Look up the directory entries."));
        }

        public bool SettingDefinitions(IContext context, ISettings connection_settings)
        {
            // Host and base DN are not validated when entered.
            connection_settings.AddTextSetting(HOST, HOST, "LDAP Host and Port Number (e.g.www.openldap.org:389)", TextBoxValidations.NoValidation, "www.openldap.org:389");
            connection_settings.AddTextSetting(BASE_DN, "Base DN", "LDAP Base DN (e,g ou=People,dc=OPENLDAP,dc=org)", TextBoxValidations.NoValidation, "ou=People,dc=OPENLDAP,dc=org");
            // The choices are the names AuthenticationTypeNames gives, and "Secure" is passed as
            // well. ParseConnectionSettings maps the chosen name back through the same class.
            connection_settings.AddListSetting(AUTHENTICATION_TYPE, "Authentication Type", "", "Secure", AuthenticationTypeNames.GetNames());
            connection_settings.AddTextSetting(USERNAME, USERNAME, "Enter the username used to log on to the LDAP server");
            connection_settings.AddPasswordSetting(PASSWORD, PASSWORD, "Enter the password used to log on to the LDAP server");
            return true;
        }

        /// <summary>
        /// The connection from the saved settings, as the client side reads it (no placeholders here).
        /// </summary>
        internal static ConnectionSettings ParseConnectionSettings(ISettings settings)
        {
            // Host and base DN are combined into one LDAP path, using the stored values as they
            // are with no placeholder replacement.
            var connection_settings = new ConnectionSettings();
#pragma warning disable CA1416
            // The suppression silences the platform-compatibility warning that these two helper
            // calls raise.
            connection_settings.LdapPath = LdapFunctions.BuildLdapPath(settings[HOST].Value, settings[BASE_DN].Value);
            connection_settings.AuthenticationType = AuthenticationTypeNames.ToAuthenticationType(settings[AUTHENTICATION_TYPE].Value);
#pragma warning restore CA1416
            // Username and password are copied as stored.
            connection_settings.Username = settings[USERNAME].Value;
            connection_settings.Password = settings[PASSWORD].Value;
            return connection_settings;
        }

        /// <summary>
        /// No interactive sign-in. Every user check reports success, and Heartbeat, Load and Unload
        /// only return true.
        /// </summary>
        public bool InteractiveAuthorisationParameters(IContext context, ISettings connection_settings, InteractiveAuthorisationParameters authorisation_parameters) => false;

        public ActionResult CheckUserAuth(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation) => new ActionResult(StatusCodes.Success);

        public bool Heartbeat(IBasicContext context) => true;

        public bool Load(IBasicContext context, IServiceCollection service_collection) => true;

        public bool Unload(IBasicContext context) => true;
    }
}

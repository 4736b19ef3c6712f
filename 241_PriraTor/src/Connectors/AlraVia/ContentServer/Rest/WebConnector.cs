/*
 * Exposes the Content Server connector to the web app. Its identity comes from one Connector
 * instance, and SettingDefinitions declares the settings form. RegisterActions gives the framework
 * factories that build each browse, lookup and search action around that same instance. No
 * interactive sign-in is offered, so CheckUserAuthAsync tests the stored settings: it builds a
 * client through the Connector, reads the current user and then disposes the client. Heartbeat and
 * Unload keep no state of their own and always report success.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using PriraTor.Connectors.AlraVia.ContentServer.Rest.Actions;
using PriraTor.Connectors.AlraVia.ContentServer.Rest.Extensions;
using Web = PriraTor.WebApps.Connectors.Sdk;

namespace PriraTor.Connectors.AlraVia.ContentServer.Rest
{
    /// <summary>
    /// The web app's side of the Content Server connector: registers the web actions of this part (browse documents and
    /// folders or classifications, look up category attribute values, security levels and supplemental markings, search
    /// users and groups), which nothing else registers. They read the same connection settings as the desktop connector
    /// (Connector), whose client creation they call (ConnectorCallForms.CreateContentServerClient).
    /// </summary>
    public class WebConnector : Web.IConnector
    {
        /// <summary>
        /// The list setting uses these two strings both as its options and, for the first one, as
        /// its default, so changing one of them changes the stored value that existing settings are
        /// compared against.
        /// </summary>
        private const string CREDENTIALS_AUTHENTICATION = "Credentials";
        private const string ALRAVIA_DIRECTORY_SERVICES_AUTHENTICATION = "AlraVia Directory Services";

        /// <summary>
        /// A single Connector is created per WebConnector and captured by every action factory in
        /// RegisterActions and by CheckUserAuthAsync, so all of them share its client-creation
        /// logic.
        /// </summary>
        private readonly Connector _connector = new();

        /// <summary>
        /// Id, DisplayName and Description are forwarded from the Connector, so the web and desktop
        /// sides always report the same identity.
        /// </summary>
        public string Id => _connector.Id;

        public string DisplayName => _connector.DisplayName;

        public string Description => _connector.Description;

        /// <summary>
        /// Each registration pairs an action interface with a lambda that builds a new action
        /// around the shared Connector whenever the framework invokes it. The first
        /// ActionDescription argument is the action's name and matches the class name.
        /// </summary>
        public void RegisterActions(Web.IContext context, Web.IConnectorActions actions)
        {
            // Two actions are registered under IBrowse and three under ILookup, and the
            // ActionDescription name is what tells them apart.
            actions.RegisterType<Web.Actions.IBrowse, BrowseDocumentsAndFolders>(() => new BrowseDocumentsAndFolders(_connector),
                new Web.ActionDescription("BrowseDocumentsAndFolders", "Browse for a Document or Folder", "Browse for a Document or Folder."));
            actions.RegisterType<Web.Actions.IBrowse, BrowseClassifications>(() => new BrowseClassifications(_connector),
                new Web.ActionDescription("BrowseClassifications", "Browse for Classification", "Browse for a Classification (requires Records Management module)."));
            actions.RegisterType<Web.Actions.ILookup, LookupCategoryAttributeValues>(() => new LookupCategoryAttributeValues(_connector),
                new Web.ActionDescription("LookupCategoryAttributeValues", "Category Attribute Values", "Look up a Category Attribute's values."));
            actions.RegisterType<Web.Actions.ILookup, LookupSecurityLevels>(() => new LookupSecurityLevels(_connector),
                new Web.ActionDescription("LookupSecurityLevels", "Security Levels", "Look up the Security Levels (requires Security Clearance module)."));
            actions.RegisterType<Web.Actions.ILookup, LookupSupplementalMarkings>(() => new LookupSupplementalMarkings(_connector),
                new Web.ActionDescription("LookupSupplementalMarkings", "Supplemental Markings", "Look up the Supplemental Markings (requires Security Clearance module)."));
            actions.RegisterType<Web.Actions.ISearch, SearchUsersAndGroups>(() => new SearchUsersAndGroups(_connector),
                new Web.ActionDescription("SearchUsersAndGroups", "Search for Users and Groups", "Search for a User or Group."));
        }

        /// <summary>
        /// Declares six settings, keyed by the first argument, which is the name each value is
        /// stored and read back under. It always returns true.
        /// </summary>
        public bool SettingDefinitions(Web.IContext context, Web.ISettings settingDefinitions)
        {
            settingDefinitions.AddTextSetting("ServerAddress", "Server Address",
                "The base address of the AlraVia Content Server's REST API (e.g. \"http://otcs.local/OTCS/cs.exe\").");
            // The list is restricted to the two authentication constants, and Credentials is the
            // default.
            settingDefinitions.AddListSetting("AuthenticationMethod", "Authentication Method", "Authenticate requests using this method.",
                CREDENTIALS_AUTHENTICATION, [CREDENTIALS_AUTHENTICATION, ALRAVIA_DIRECTORY_SERVICES_AUTHENTICATION]);
            settingDefinitions.AddTextSetting("OtdsServerAddress", "OTDS URL",
                "The base address of the AlraVia Directory Services server (e.g. \"http://otds.local:8080/\").");
            settingDefinitions.AddTextSetting("Username", "User Name", "Specify the logon name to be used for connecting to the server.");
            // Only the password setting is given an explicit default value; the text settings are
            // declared without one.
            settingDefinitions.AddPasswordSetting("Password", "Password", "Specify the logon password to be used for connecting to the server.", string.Empty);
            settingDefinitions.AddTextSetting("Domain", "Domain", "Specify the domain to be used for connecting to the server.");
            return true;
        }

        /// <summary>
        /// Interactive authorisation is switched off, so sign-in relies solely on the stored
        /// connection settings, and the call always reports success.
        /// </summary>
        public bool InteractiveAuthorisationParameters(Web.IContext context, Web.ISettings connectionSettings, Web.Authorisation.InteractiveAuthorisationParameters authorisationParameters)
        {
            authorisationParameters.Type = Web.Authorisation.InteractiveAuthorisationTypes.None;
            return true;
        }

        /// <summary>Signs in with the connection settings and reads the signed-in user.</summary>
        public async Task<Web.ActionResult> CheckUserAuthAsync(Web.IContext context, Web.ISettings connectionSettings,
            Web.Authorisation.ClientAuthorisation clientAuthorisation, CancellationToken cancellationToken)
        {
            // The result and the client come back as a pair. The result's status decides whether
            // the client may be used at all.
            var (result, client) = _connector.CreateContentServerClient(context.Logger, connectionSettings);
            // Any status other than Success is passed straight back to the caller, so a settings
            // problem is reported as it is and the user lookup never runs.
            if (result.Status != Web.StatusCodes.Success)
            {
                return result;
            }
            // The client lives only for this one check and is disposed even if the user lookup
            // throws.
            using (client)
            {
                // ConfigureAwait(false) keeps the continuation off the caller's synchronisation
                // context.
                var user = await client.GetCurrentUserInfoAsync(cancellationToken: cancellationToken).ConfigureAwait(false);
                // ToActionResult, from the Extensions namespace, turns the user info into the
                // action result the framework expects.
                return user.ToActionResult();
            }
        }

        /// <summary>
        /// Nothing is held between calls, since clients are created and disposed per request, so
        /// the heartbeat and unload have nothing to check or release.
        /// </summary>
        public bool Heartbeat(Web.IContext context) => true;

        public bool Unload(Web.IContext context) => true;
    }
}

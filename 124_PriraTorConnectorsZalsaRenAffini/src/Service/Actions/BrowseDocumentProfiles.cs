/*
 * Exposes document profiles as a two-level browse tree. GetNodeAsync returns a fixed root
 * container that cannot be selected. GetChildrenAsync fills that root: it builds a client through
 * the shared Connector, lists document profiles and turns each one into a selectable leaf. The
 * column definitions and each leaf's property keys use the same five names, so their values line
 * up.
 */
using PriraTor.Connectors.ZalsaRen.Affinity.Models;
using PriraTor.Connectors.ZalsaRen.Affinity.Models.Requests;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Browse;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using PriraTor.Connectors.Sdk.Service.Extentions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.Connectors.ZalsaRen.Affinity.Service.Actions
{
    // Browse Document Profiles Action
    class BrowseDocumentProfiles : IBrowse
    {
        /// <summary>
        /// Connector that registered this action; it is used only to build the API client from the
        /// connection settings.
        /// </summary>
        Connector _connector;
        public BrowseDocumentProfiles(Connector connector)
        {
            _connector = connector;
        }

        public bool SettingDefinitions(IContext context, ISettings search_settings)
        {
            return BrowseSettingsManager.SettingDefinitions(context, search_settings);
        }

        /// <summary>
        /// Ignores node_id and all settings: the root is built from constants, so every call
        /// returns the same node without contacting the server.
        /// </summary>
        public Task<GetNodeResult> GetNodeAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings browse_settings, String node_id, CancellationToken cancellation_token)
        {
            // The root carries no columns; column definitions come back with the children instead.
            List<NodeProperty> column_properties = new List<NodeProperty>();

            BrowseNode node = new BrowseNode()
            {
                Id = "doc_profiles",
                Name = "Document Profiles",
                CanSelect = false,
                IsContainer = true,
                HasChildren = true,
            };

            // Task.FromResult is enough because no asynchronous work is done.
            return Task.FromResult(new GetNodeResult(StatusCodes.SUCCESS, column_properties, node));
        }

        public async Task<GetChildrenResult> GetChildrenAsync(
            IContext context,
            ISettings connection_settings,
            ClientAuthorisation client_authorisation,
            ISettings browse_settings,
            string node_id,
            CancellationToken cancellation_token)
        {
            // MaxResults from the browse settings is handed to the client in place of
            // CreateClient's default of 200.
            var settings = BrowseSettingsManager.LoadSettings(browse_settings);
            // A failure while building the client, such as a malformed service URL, comes back as
            // a status plus message and is returned unchanged before any request is sent.
            var status = _connector.CreateClient(context, connection_settings, out var client, out var error_message, settings.MaxResults);
            if (status != StatusCodes.SUCCESS)
            {
                return new GetChildrenResult(status, error_message);
            }

            // Call API: List Document Profiles
            var response = await client.ListDocumentProfilesAsync<BasePaginatedRequest>(null).ConfigureAwait(false);
            // Any unsuccessful response is reported as ERROR_CANT_CONNECT whatever its cause,
            // carrying the API's message.
            if (!response.Success)
            {
                return new GetChildrenResult(StatusCodes.ERROR_CANT_CONNECT, response.ErrorMessage);
            }

            // Map Document Profiles to Browse Nodes and column properties
            var children = response.Value?.Items.Select(MakeBrowseNode).ToList();
            // These ids are the same strings MakeBrowseNode uses as property keys, so a change
            // here needs the same change there.
            var column_properties = new List<NodeProperty>()
            {
                new NodeProperty("Nprofile", "Nprofile", NodePropertyTypes.String),
                new NodeProperty("Name", "Name", NodePropertyTypes.String),
                new NodeProperty("Description", "Description", NodePropertyTypes.String),
                new NodeProperty("Active", "Active", NodePropertyTypes.String),
                new NodeProperty("Caption", "Caption", NodePropertyTypes.String),
            };

            // When the response has no Value, children is null and is passed on as null rather
            // than as an empty list.
            return new GetChildrenResult(StatusCodes.SUCCESS, column_properties, children);
        }

        /// <summary>
        /// NPROFILE becomes both the node Id and the Nprofile property, so selecting a leaf yields
        /// the profile's NPROFILE while Name is the shown text. Every property, Active included, is
        /// stored as a string.
        /// </summary>
        private BrowseNode MakeBrowseNode(DocumentProfile doc_profile)
        {
            return new BrowseNode()
            {
                Id = doc_profile.NPROFILE,
                Name = doc_profile.Name,
                CanSelect = true,
                IsContainer = false,
                HasChildren = false,
                Properties = new Dictionary<string, string>() {
                    { "Nprofile", doc_profile.NPROFILE },
                    { "Name", doc_profile.Name },
                    { "Description", doc_profile.Description },
                    { "Active", doc_profile.Active },
                    { "Caption", doc_profile.Caption }
                }
            };
        }
    }
}

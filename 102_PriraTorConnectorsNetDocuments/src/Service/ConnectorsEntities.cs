/*
 * Converts between connector data and strings or service codes. ItemMoniker turns a node type and
 * optional id into a "type=...&id=..." string and parses it back, using one shared name table for
 * both directions. The extension methods turn API exceptions and client results into the SDK's
 * StatusCodes and ActionResult. ConnectionSettings only carries the values used to reach the
 * service.
 */
using PriraTor.Connectors.NetDocuments.ApiClients;
using PriraTor.Connectors.Sdk.Service;

using System;
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.Connectors.NetDocuments.Service
{
    /// <summary>
    /// A class for internal use, encapsulating object IDs.
    /// </summary>
    internal class ItemMoniker
    {
        /// <summary>
        /// Shared by Serialise and NodeTypeFromName. Every ItemTypes value that gets serialised
        /// needs an entry here, or Serialise throws KeyNotFoundException.
        /// </summary>
        private static readonly Dictionary<ItemTypes, string> _typeMap =
            new Dictionary<ItemTypes, string>
            {
                { ItemTypes.Root, "Root" },
                { ItemTypes.Repositories, "Repositories" },
                { ItemTypes.Repository, "Repository" },
                { ItemTypes.Cabinets, "Cabinets" },
                { ItemTypes.Cabinet, "Cabinet" },
                { ItemTypes.RecentWorkspaces, "Recent Workspaces" },
                { ItemTypes.Workspace, "Workspace" },
                { ItemTypes.Folder, "Folder" },
                { ItemTypes.Document, "Document" }
            };

        public ItemTypes Type { get; set; }

        public string Id { get; set; }

        public ItemMoniker()
        {
        }

        /// <summary>A moniker of a node that has no id of its own (the root and the lists under it).</summary>
        public ItemMoniker(ItemTypes type) : this(type, null)
        {
        }

        public ItemMoniker(ItemTypes type, string id)
        {
            Type = type;
            Id = id;
        }

        /// <summary>
        /// Example: Folder with id "a&amp;b" gives "type=Folder&amp;id=a%26b", and RecentWorkspaces
        /// with no id gives "type=Recent%20Workspaces". Escaping keeps '&amp;' and '=' inside
        /// values from breaking the split in Deserialise.
        /// </summary>
        public string Serialise()
        {
            // Make sure we don't have a 'type' containing these reserved chars.
            var typestr = Uri.EscapeDataString(_typeMap[Type]);
            // A null or empty id adds no id part, so a round trip gives back a null Id.
            var idstr = Uri.EscapeDataString(Id ?? "");

            var parts = new[] { "type=" + typestr };
            if (!string.IsNullOrEmpty(idstr))
                parts = parts.Append("id=" + idstr).ToArray();

            return string.Join("&", parts);
        }

        public static ItemMoniker DeserialiseOrNull(string moniker_string)
        {
            return string.IsNullOrEmpty(moniker_string) ? null : Deserialise(moniker_string);
        }

        /// <summary>
        /// A null string throws here, which is why DeserialiseOrNull checks first. Unknown keys are
        /// skipped. If no type part is found, Type keeps its default ItemTypes value.
        /// </summary>
        public static ItemMoniker Deserialise(string moniker_string)
        {
            var moniker = new ItemMoniker();
            var parts = moniker_string.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries);

            foreach (var part in parts)
            {
                var kvp = part.Split('=');
                // This break leaves the foreach, not a switch, so every part after the first one
                // without '=' is ignored.
                if (kvp.Count() < 2)
                {
                    // Need at least two elements in the resultant array.
                    break;
                }

                var key = kvp[0];
                var value = Uri.UnescapeDataString(kvp[1]);

                switch (key)
                {
                    case "type":
                        moniker.Type = NodeTypeFromName(value);
                        break;

                    case "id":
                        moniker.Id = value;
                        break;

                    default:
                        break;
                }
            }

            return moniker;
        }

        /// <summary>
        /// The Contains check uses exact, case-sensitive matching. "Recent Workspaces" maps to
        /// RecentWorkspaces, but "folder" throws.
        /// </summary>
        private static ItemTypes NodeTypeFromName(string name)
        {
            if (_typeMap.Values.Contains(name))
            {
                return _typeMap.First(i => string.Equals(i.Value, name,
                                                         StringComparison.OrdinalIgnoreCase)).Key;
            }
            throw new Exception("Invalid item type: " + name);
        }
    }

    internal static class ApiExceptionExtensions
    {
        /// <summary>
        /// Maps 403 to AuthorizationError and 401 to AuthenticationError. Any status not listed
        /// becomes OtherError.
        /// </summary>
        public static StatusCodes GetServiceStatusCode(this ApiException ex)
        {
            switch (ex.StatusCode)
            {
                case System.Net.HttpStatusCode.Forbidden: return StatusCodes.AuthorizationError;
                case System.Net.HttpStatusCode.Unauthorized: return StatusCodes.AuthenticationError;
                case System.Net.HttpStatusCode.ServiceUnavailable: return StatusCodes.ServiceUnavailable;
                case System.Net.HttpStatusCode.NotFound: return StatusCodes.ContentNotFoundError;
                default: return StatusCodes.OtherError;
            }
        }
    }

    internal static class ClientResultExtensions
    {
        /// <summary>
        /// The code comes from ToStatusCode so the two methods cannot disagree. Success never
        /// carries a message, and Error and Fail pass on ErrorMessage.
        /// </summary>
        public static ActionResult ToActionResult(this ClientResult client_result)
        {
            switch (client_result.Status)
            {
                case ResultStatus.Error: return new ActionResult(client_result.ToStatusCode(), client_result.ErrorMessage);
                case ResultStatus.Success: return new ActionResult(client_result.ToStatusCode(), null);
                case ResultStatus.Fail: return new ActionResult(client_result.ToStatusCode(), client_result.ErrorMessage);
                default: throw new ArgumentException("Invalid Result Status");
            }
        }

        public static StatusCodes ToStatusCode(this ClientResult client_result)
        {
            switch (client_result.Status)
            {
                case ResultStatus.Error: return StatusCodes.OtherError;
                case ResultStatus.Success: return StatusCodes.Success;
                // A Fail result is reported as an authentication problem, not a general error.
                case ResultStatus.Fail: return StatusCodes.AuthenticationError;
                default: throw new ArgumentException("Invalid Result Status");
            }
        }
    }

    internal class ConnectionSettings
    {
        public Uri ServiceUrl { get; set; }

        public Integrations.Authentication.OAuth2.OAuth2GrantTypes GrantType { get; set; }

        public string ClientId { get; set; }

        public string ClientSecret { get; set; }

        public string RedirectUri { get; set; }

        public string RepositoryId { get; set; }
    }
}

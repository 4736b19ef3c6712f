/*
 * Converts a node reference (type, object id and optional client id) to query-string-like text and
 * back. Serialise writes each field as a percent-escaped name=value pair joined by '&'.
 * Deserialise splits that text, unescapes each value and fills the matching property. Both
 * directions go through one type-name map, so only types listed there can round-trip.
 */
namespace PriraTor.Connectors.iManageWork.Service
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// A representation of the node identifier string used by the RestApi and Infocenter to identify which node we're operating on.
    /// </summary>
    internal class FolderItemMoniker
    {
        public FolderItemTypes Type { get; set; }

        public string ObjectId { get; set; }

        public string ClientId { get; set; }

        public FolderItemMoniker()
        {
        }

        public FolderItemMoniker(FolderItemTypes type, string object_id)
        {
            Type = type;
            ObjectId = object_id;
        }

        /// <summary>
        /// Example: Type Folder with ObjectId "a b" and no ClientId gives
        /// "type=Folder&amp;objectid=a%20b"; a Type without a map entry, such as Search or Unknown,
        /// makes the lookup throw.
        /// </summary>
        public string Serialise()
        {
            // Not using FormUrlEncoded Content here as we don't want the implicit `UnescapeDataString` applied to the string under the hood, so we'd need to encode again anyway.
            var encoded_type = System.Uri.EscapeDataString(_typeMap[Type]);
            // A null ObjectId is written as an empty value, so the objectid pair is always
            // present.
            var encoded_id = System.Uri.EscapeDataString(ObjectId ?? "");
            var serialised = $"type={encoded_type}&objectid={encoded_id}";
            // Null and empty ClientId both leave out the pair, and both read back as null.
            if(!string.IsNullOrEmpty(ClientId))
                serialised += $"&clientid={System.Uri.EscapeDataString(ClientId)}";
            return serialised;
        }

        public static FolderItemMoniker? DeserialiseOrNull(string? moniker_string)
        {
            return string.IsNullOrEmpty(moniker_string) ? null : Deserialise(moniker_string!);
        }

        /// <summary>
        /// Pairs are read in order, so a later duplicate name overwrites an earlier one;
        /// unrecognised names are skipped, and a missing type pair leaves Type as Unknown.
        /// </summary>
        public static FolderItemMoniker Deserialise(string moniker_string)
        {
            var result = new FolderItemMoniker();
            foreach(var nodeMembersString in moniker_string.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var nodeMembers = nodeMembersString.Split('=');
                var name = nodeMembers[0];
                var value = System.Uri.UnescapeDataString(nodeMembers[1]);
                switch(name)
                {
                case "type": result.Type = NodeTypeFromName(value); break;
                case "objectid": result.ObjectId = value; break;
                case "clientid": result.ClientId = value; break;
                }
            }
            return result;
        }

        private static FolderItemTypes NodeTypeFromName(string name)
        {
            // ContainsValue compares case-sensitively, so a name must match a map value exactly,
            // such as "Favourites" for FavouritesTab; any other name throws.
            if(!_typeMap.ContainsValue(name))
                throw new Exception("Invalid item type: " + name);
            return _typeMap.First(i => string.Equals(i.Value, name, StringComparison.OrdinalIgnoreCase)).Key;
        }

        private static readonly Dictionary<FolderItemTypes, string> _typeMap = new Dictionary<FolderItemTypes, string>
        {
            { FolderItemTypes.Client, "Client" },
            { FolderItemTypes.ClientsTab, "ClientsTab" },
            { FolderItemTypes.Document, "Document" },
            { FolderItemTypes.FavouritesTab, "Favourites" },
            { FolderItemTypes.Folder, "Folder" },
            { FolderItemTypes.Matter, "Matter" },
            { FolderItemTypes.MattersTab, "MattersTab" },
            { FolderItemTypes.RecentClientsTab, "RecentClientsTab" },
            { FolderItemTypes.RecentMattersTab, "RecentMattersTab" },
            { FolderItemTypes.MyMattersTab, "MyMattersTab" },
            { FolderItemTypes.Tab, "Tab" },
            { FolderItemTypes.Workspace, "Workspace" },
            { FolderItemTypes.ServerRoot, "ServerRoot" },
        };
    }
}

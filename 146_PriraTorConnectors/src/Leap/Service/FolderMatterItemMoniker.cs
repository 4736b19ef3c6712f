#pragma warning disable IDE0130
using System;
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.Connectors.Leap.Service
{
    /// <summary>
    /// An item moniker for folders, matters or documents in the Leap API. 
    /// 
    /// The moniker includes:
    /// - Type
    /// - MatterId
    /// - Folder IDs
    /// </summary>
    class FolderMatterItemMoniker
    {
        /// <summary>
        /// These names are the text written to and read back from the "type" field. An ItemTypes
        /// member without an entry here makes Serialise throw.
        /// </summary>
        private static readonly Dictionary<ItemTypes, string> _typeMap = new() {
            {ItemTypes.Document, "Document"},
            {ItemTypes.Folder, "Folder"},
            {ItemTypes.Matter, "Matter"},
            {ItemTypes.Matters, "Matters"}
        };

        public ItemTypes Type { get; set; }
        public string MatterId { get; set; }
        public List<string> FolderIds { get; set; }

        public FolderMatterItemMoniker()
        {

        }

        public FolderMatterItemMoniker(ItemTypes type, string matter_id, params string[] folder_ids)
        {
            Type = type;
            MatterId = matter_id;
            // A null params array leaves FolderIds null; Serialise accepts that and writes no
            // folder fields.
            FolderIds = folder_ids?.ToList();
        }

        /// <summary>
        /// Serialise the field values contained in this document moniker object
        /// </summary>
        /// <returns></returns>
        public string Serialise()
        {
            // Example: Folder, matter "M 1", folders "a" and "b" gives
            // "type=Folder&matterid=M%201&folderid=a&folderid=b". Folder ids keep their list
            // order.
            var type_name = Uri.EscapeDataString(_typeMap[Type]);
            var matterId = Uri.EscapeDataString(MatterId ?? "");

            var path = $"type={type_name}";

            // An empty or null matter id writes no matterid field at all.
            if (!String.IsNullOrEmpty(matterId))
            {
                path = String.Join("&", [path, $"matterid={matterId}"]);
            }

            if (FolderIds?.Any() ?? false)
            {
                foreach (var id in FolderIds)
                {
                    var escaped_folderId = Uri.EscapeDataString(id ?? "");
                    path = String.Join("&", [path, $"folderid={escaped_folderId}"]);
                }
            }

            return path;
        }

        /// <summary>
        /// Deserialise string if present, and return FolderMatterItemMoniker object representing the field values in the string
        ///
        /// Return null if string is not present
        /// </summary>
        /// <param name="moniker_string"></param>
        /// <returns></returns>
        public static FolderMatterItemMoniker DeserialiseOrNull(string moniker_string)
        {
            return String.IsNullOrEmpty(moniker_string) ? null : Deserialise(moniker_string);
        }

        /// <summary>
        /// Deserialise the field values from a string into a FolderMatterItemMoniker object
        /// </summary>
        /// <param name="moniker_string"></param>
        /// <returns></returns>
        public static FolderMatterItemMoniker Deserialise(string moniker_string)
        {
            // FolderIds starts as an empty list, so a deserialised moniker never has a null list.
            var moniker = new FolderMatterItemMoniker
            {
                FolderIds = []
            };

            // Empty segments, as from "&&", are skipped.
            foreach (var segment in moniker_string.Split(["&"], StringSplitOptions.RemoveEmptyEntries))
            {
                var parts = segment.Split("=");
                if (parts.Count() < 2)
                {
                    // A segment with no '=' ends parsing, and all later segments are dropped.
                    break;
                }

                var field_name = parts[0];
                // Only the text between the first and second '=' is used. Serialise escapes '=',
                // so its own output never splits further.
                var value = Uri.UnescapeDataString(parts[1]);

                // Unknown field names are ignored.
                switch (field_name)
                {
                    case "type":
                        moniker.Type = NodeTypeFromName(value);
                        break;
                    case "matterid":
                        moniker.MatterId = value;
                        break;
                    case "folderid":
                        moniker.FolderIds.Add(value);
                        break;
                }
            }

            return moniker;
        }

        private static ItemTypes NodeTypeFromName(string name)
        {
            // An unmapped name throws, so Deserialise fails on a bad type.
            if (!_typeMap.ContainsValue(name))
            {
                throw new Exception($"Invalid item type: {name}");
            }
            return _typeMap.First(i => string.Equals(i.Value, name, StringComparison.OrdinalIgnoreCase)).Key;
        }
    }
}

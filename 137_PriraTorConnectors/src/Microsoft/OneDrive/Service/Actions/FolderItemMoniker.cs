/*
 * Encodes a folder tree node as query-string-like text that names its item type and serialised id,
 * and decodes that text back. Serialise escapes both values, so an '&' or '=' inside the id cannot
 * break the split on '&' and then '=' that Deserialise uses. The type name comes from _typeMap,
 * and NodeTypeFromName turns it back into the enum.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PriraTor.Connectors.Microsoft.OneDrive.Common;

namespace PriraTor.Connectors.Microsoft.OneDrive.Service.Actions
{
    internal class FolderItemMoniker
    {
        public FolderItemTypes Type { get; set; }

        public IdHandler Id { get; set; }

        public FolderItemMoniker()
        {
        }

        public FolderItemMoniker(FolderItemTypes type)
        {
            Type = type;
        }

        public FolderItemMoniker(FolderItemTypes type, IdHandler id)
        {
            Type = type;
            Id = id;
        }

        public FolderItemMoniker(FolderItemTypes type, string id)
        {
            Type = type;
            Id = IdHandler.Deserialise(id);
        }

        /// <summary>
        /// For Type Folder and an id that serialises to a&amp;b, the result is
        /// type=Folder&amp;id=a%26b. A null serialised id gives an empty id value.
        /// </summary>
        public string Serialise()
        {
            string escaped_type = Uri.EscapeDataString(_typeMap[Type]);
            string escaped_id = Uri.EscapeDataString(IdHandler.Serialise(Id) ?? "");

            return
                $"type={escaped_type}&id={escaped_id}";
        }

        public static FolderItemMoniker DeserialiseOrNull(string moniker_string)
        {
            // Null or empty text yields null rather than a moniker with default values.
            return string.IsNullOrEmpty(moniker_string) ?
                null : Deserialise(moniker_string);
        }

        public static FolderItemMoniker Deserialise(string moniker_string)
        {
            FolderItemMoniker moniker = new FolderItemMoniker();

            // Parameters may come in any order. Unknown names are ignored, and a missing type or
            // id keeps the parameterless constructor's default. A parameter without '=' has no
            // i[1] and throws IndexOutOfRangeException.
            foreach (var param in moniker_string.Split(['&'], StringSplitOptions.RemoveEmptyEntries))
            {
                var i = param.Split('=');

                string name = i[0];
                string unescaped_val = Uri.UnescapeDataString(i[1]);

                switch (name)
                {
                    case "type":
                        moniker.Type = NodeTypeFromName(unescaped_val);
                        break;
                    case "id":
                        moniker.Id = IdHandler.Deserialise(unescaped_val);
                        break;
                }
            }

            return moniker;
        }

        private static FolderItemTypes NodeTypeFromName(string name)
        {
            // ContainsValue uses the default string equality, which is case-sensitive, so only
            // exact names pass. The case-insensitive lookup below then finds that same entry, and
            // any other name throws.
            if (!_typeMap.ContainsValue(name))
            {
                throw new Exception("Invalid item type: " + name);
            }

            return _typeMap.First(i => string.Equals(i.Value, name, StringComparison.OrdinalIgnoreCase)).Key;
        }

        /// <summary>
        /// Maps each listed FolderItemTypes value to one name and is used in both directions.
        /// Serialise throws KeyNotFoundException for a Type that has no entry here.
        /// </summary>
        private static readonly Dictionary<FolderItemTypes, string> _typeMap = new Dictionary<FolderItemTypes, string>
        {
            { FolderItemTypes.Document, "Document" },
            { FolderItemTypes.Folder, "Folder" },
            { FolderItemTypes.Drive, "Drive" },
            { FolderItemTypes.Site, "Site" },
            { FolderItemTypes.Sites, "Sites" },
            { FolderItemTypes.User, "User" },
            { FolderItemTypes.Users, "Users" },
            { FolderItemTypes.ServerRoot, "ServerRoot" }
        };
    }
}

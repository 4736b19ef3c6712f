/*
 * Flattens a folder tree into a new list in depth-first pre-order. For example, folders A
 * containing B containing C, then D, come out as A, B, C, D.
 */
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.Connectors.Leap.ApiClients.Models.Extensions
{
    public static class MatterDocFoldersJsonExtensions
    {
        public static IList<MatterDocFoldersJson> Flatten(this IList<MatterDocFoldersJson> items)
        {
            var folders = new List<MatterDocFoldersJson>();
            foreach (MatterDocFoldersJson i in items)
            {
                folders.Add(i);
                // A null or empty child list ends the recursion for that branch.
                if (i.Folders?.Any() == true)
                {
                    var child = Flatten(i.Folders);
                    folders.AddRange(child);
                }
            }

            return folders;
        }
    }
}

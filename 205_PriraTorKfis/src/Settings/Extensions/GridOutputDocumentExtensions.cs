using System;
using System.Collections.Generic;
using System.Linq;
using PriraTor.Configuration.Models;

namespace PriraTor.Kfis.Settings.Extensions
{
    /// <summary>
    /// Looks up grid output documents by a named reference.
    /// </summary>
    public static class GridOutputDocumentExtensions
    {
        /// <summary>
        /// Returns the matching grid output document for a given named reference.
        /// </summary>
        /// <param name="collection">The collection of grid output documents to select from.</param>
        /// <param name="named_reference">The named reference to use when performing the lookup.</param>
        public static GridOutputDocumentConfiguration ItemOrNullByNamedReference(this IEnumerable<GridOutputDocumentConfiguration> collection, INamedObjectReference named_reference)
        {
            // Uid is preferred; the name is only tried when no Uid matches, so renamed documents
            // still resolve by Uid. The collection may be enumerated twice.
            return
                collection.FirstOrDefault(document => string.Equals(document.Uid, named_reference.Uid, StringComparison.InvariantCultureIgnoreCase)) ??
                collection.FirstOrDefault(document => string.Equals(document.Name, named_reference.Name, StringComparison.CurrentCultureIgnoreCase));
        }
    }
}

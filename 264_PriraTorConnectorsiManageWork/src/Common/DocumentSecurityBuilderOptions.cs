using System.Collections.Generic;
using System.Linq;

using PriraTor.iManageWork.RestApi.Models;

namespace PriraTor.Connectors.iManageWork.Common
{
    /// <summary>
    /// Document security builder options.
    /// </summary>
    internal class DocumentSecurityBuilderOptions
    {
        /// <summary>
        /// Gets the parent (folder or tab) to inherit security from.
        /// </summary>
        public required IShortcut? InheritFromParent { get; init; }

        /// <summary>
        /// Gets the id of a document to copy security from.
        /// </summary>
        public required string CopyFromDocument { get; init; }

        /// <summary>
        /// Gets the optional custom group access controls to append to the final set.
        /// </summary>
        public required IReadOnlyList<SecurityTrustee>? AppendGroupTrustees { get; init; }

        /// <summary>
        /// Gets the optional custom user access controls to append to the final set.
        /// </summary>
        public required IReadOnlyList<SecurityTrustee>? AppendUserTrustees { get; init; }
    }
}

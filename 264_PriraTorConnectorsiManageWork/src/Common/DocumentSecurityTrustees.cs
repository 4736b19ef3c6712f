using System.Collections.Generic;

using PriraTor.iManageWork.RestApi.Models;

namespace PriraTor.Connectors.iManageWork.Common
{
    /// <summary>
    /// Defines the document security trustees.
    /// </summary>
    internal class DocumentSecurityTrustees
    {
        /// <summary>
        /// Gets the document group trustees.
        /// </summary>
        public required IReadOnlyList<SecurityTrustee> GroupTrustees { get; init; }

        /// <summary>
        /// Gets the document user trustees.
        /// </summary>
        public required IReadOnlyList<SecurityTrustee> UserTrustees { get; init; }
    }
}

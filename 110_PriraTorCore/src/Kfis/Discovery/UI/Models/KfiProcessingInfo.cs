/*
 * Carries a KFI's identifier and the processing info of its fields.
 */
using System.Collections.Generic;

namespace PriraTor.Core.Kfis.Discovery.UI.Models
{
    public class KfiProcessingInfo
    {
        public required string Uid { get; init; }
        public required IReadOnlyList<FieldProcessingInfo> Fields { get; init; }


    }
}

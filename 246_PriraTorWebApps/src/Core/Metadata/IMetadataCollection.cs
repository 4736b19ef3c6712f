using System.Collections.Generic;

namespace PriraTor.WebApps.Core.Metadata
{
    public interface IMetadataCollection
    {
        /// <summary>
        /// IReadOnlyCollection offers no Add or Remove, so callers can only enumerate and count
        /// items.
        /// </summary>
        IReadOnlyCollection<IMetaDataItem> Values { get; }
    }
}

/*
 * Contract for a metadata entry: an identifier, a name and key/value attributes.
 */
using System.Collections.Generic;

namespace PriraTor.WebApps.Metadata
{
    public interface IMetaDataItem
    {
        string Id { get; }
        string Name { get; }
        ICollection<IMetaDataItemAttribute> Attributes { get; }
    }
}

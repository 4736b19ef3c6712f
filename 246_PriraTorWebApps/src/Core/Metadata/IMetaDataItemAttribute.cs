/*
 * Contract for a single key/value pair attached to a metadata item.
 */
namespace PriraTor.WebApps.Metadata
{
    public interface IMetaDataItemAttribute
    {
        string Key { get; }
        string Value { get; }
    }
}

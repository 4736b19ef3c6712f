using PriraTor.Documents.Abstractions;

namespace PriraTor.Documents
{
    /// <summary>
    /// Extended properties for Batch.
    /// </summary>
    /// <seealso cref="IExtendedMetaData" />
    public class IBatchExtendedProperties
    {
    }
}

using NodaTime;

namespace PriraTor.Documents
{
    /// <summary>
    /// Extended properties for BatchDocument.
    /// </summary>
    /// <seealso cref="IExtendedMetaData" />
    public interface IDocumentExtendedProperties
    {
        /// <summary>
        /// Implementations return their own copy used for the BatchDocument.
        /// </summary>
        IDocumentExtendedProperties Clone();
    }
}

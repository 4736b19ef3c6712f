using PriraTor.Documents;

namespace PriraTor.Kfis.Models
{
    /// <summary>
    ///     Batch identifier model interface.
    /// </summary>
    public interface IBatchIdentifier
    {
        /// <summary>
        /// Prefix and IncrementingSuffix together make up the batch identifier; Value is the whole
        /// identifier.
        /// </summary>
        string Prefix { get; }

        IDocumentIdentifier IncrementingSuffix { get; }

        string Value { get; }
    }
}

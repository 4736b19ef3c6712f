using PriraTor.Documents;

namespace PriraTor.Kfis.Models
{
    /// <summary>
    /// A batch id made of a resolved prefix and an incrementing suffix.
    /// </summary>
    public class BatchIdentifier : IBatchIdentifier
    {
        /// <summary>
        /// The batch tokenised prefix with all tokens replaced
        /// </summary>
        public required string Prefix { get; init; }

        /// <summary>
        /// The batch incrementing suffix
        /// </summary>
        public required IDocumentIdentifier IncrementingSuffix { get; init; }

        /// <summary>
        /// The full batch value (prefix + suffix)
        /// </summary>
        public string Value => this.Prefix + this.IncrementingSuffix?.GetValue();
    }
}

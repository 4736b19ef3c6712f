namespace PriraTor.Documents
{
    /// <summary>
    /// Document Barcode Summary.
    /// </summary>
    public interface IDocumentBarcodeSummary
    {
        /// <summary>
        /// Barcode Text Value
        /// </summary>
        string Text { get; }
        /// <summary>
        /// First Barcode Value.
        /// </summary>
        string Value1 { get; }
        /// <summary>
        /// Second Barcode Value.
        /// </summary>
        string Value2 { get; }
    }
}

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Import
{
    /// <summary>
    /// Represents a requested update to a catalogue field value,
    /// parsed from the raw pipe/colon formatted setting.
    /// </summary>
    internal sealed class CatalogueFieldUpdate
    {
        /// <summary>
        /// All three values are taken verbatim from one "catalogue:field:value" entry, with no
        /// trimming.
        /// </summary>
        public required string CatalogueId { get; init; }
        public required string FieldId { get; init; }
        public required string FieldValue { get; init; }
    }
}

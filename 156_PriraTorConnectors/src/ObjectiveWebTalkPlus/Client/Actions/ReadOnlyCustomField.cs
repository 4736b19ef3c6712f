/*
 * Immutable record implementing IReadOnlyCustomField; all three strings must be set at creation,
 * and equality compares values.
 */
using PriraTor.Connectors.ObjectiveWebTalkPlus.Upload;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Client.Actions
{
    internal record ReadOnlyCustomField : IReadOnlyCustomField
    {
        public required string Name { get; init; }
        public required string Value { get; init; }
        public required string SelectedType { get; init; }
    }
}

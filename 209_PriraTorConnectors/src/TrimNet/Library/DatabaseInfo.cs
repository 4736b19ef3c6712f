/*
 * Immutable record of a database id and name; both must be given at creation.
 */
namespace PriraTor.Connectors.TrimNet.Library
{
    public record DatabaseInfo
    {
        public required string Id { get; init; }
        public required string Name { get; init; }
    }
}

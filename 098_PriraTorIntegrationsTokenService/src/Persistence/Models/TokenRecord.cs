/*
 * Immutable row of the Tokens table. The SQLite repository replaces LastUpdated and RowVersion on
 * every upsert, so values the caller sets there are discarded.
 */
namespace PriraTor.Integrations.TokenServices.Persistence.Models
{
  public record TokenRecord
  {
    public required string Id { get; init; }
    public required string IntegrationId { get; init; }
    public required DateTimeOffset LastUpdated { get; init; }
    public required string TokenData { get; init; }
    public required string RowVersion { get; init; }
    public required int SchemaVersion { get; init; }
  }
}

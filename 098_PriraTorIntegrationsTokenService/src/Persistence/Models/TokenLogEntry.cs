/*
 * Immutable row of the TokensLog table. It is a snapshot of one token write: the data, the time
 * and the row version that write received, and the application, machine, process and user that
 * made it.
 */
namespace PriraTor.Integrations.TokenServices.Persistence.Models
{
  public record TokenLogEntry
  {
    public required string Id { get; init; }
    public required string IntegrationId { get; init; }
    public required DateTimeOffset DateTime { get; init; }
    public required string ApplicationName { get; init; }
    public required string ComputerName { get; init; }
    public required int ProcessId { get; init; }
    public required string UserName { get; init; }
    public required string TokenData { get; init; }
    public required string RowVersion { get; init; }
    public required int SchemaVersion { get; init; }
  }
}

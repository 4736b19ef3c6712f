/*
 * Storage contract for token records keyed by a string id, with a history of log entries per id.
 * Writes take the caller's identity so the change can be attributed, and history can be pruned by
 * date.
 */
using PriraTor.Integrations.TokenServices.Persistence.Models;

namespace PriraTor.Integrations.TokenServices
{
  public interface ITokenRepository
  {
    Task<TokenRecord?> GetByIdAsync(string id, CancellationToken cancellation_token);
    Task<IEnumerable<TokenRecord>> ListAsync(CancellationToken cancellation_token);
    Task<TokenRecord> UpdateOrInsertAsync(TokenRecord record, ConsumerIdentity identity, CancellationToken cancellation_token);

    Task<IEnumerable<TokenLogEntry>> GetTokenLogEntriesAsync(string id, CancellationToken cancellation_token);

    Task DeleteAsync(string id, CancellationToken cancellation_token);
    Task DeleteTokenLogsBeforeDateAsync(DateTimeOffset before_date, CancellationToken cancellation_token);
  }
}

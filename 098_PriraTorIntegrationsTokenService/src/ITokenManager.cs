/*
 * Contract that pairs a lock with asynchronous reads and writes of a token value, each returning a
 * TokenValue.
 */
namespace PriraTor.Integrations.TokenServices
{
  public interface ITokenManager
  {
    void AcquireLock(TimeSpan timeout);
    void ReleaseLock();

    Task<TokenValue> GetTokenValueAsync(CancellationToken cancellation_token);
    Task<TokenValue> SetTokenValueAsync(string new_value, CancellationToken cancellation_token);
  }
}

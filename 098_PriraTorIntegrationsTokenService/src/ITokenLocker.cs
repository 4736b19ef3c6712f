/*
 * Contract for taking a lock, with a wait limit, and releasing it.
 */
namespace PriraTor.Integrations.TokenServices
{
  public interface ITokenLocker
  {
    void Acquire(TimeSpan timeout);
    void Release();
  }
}

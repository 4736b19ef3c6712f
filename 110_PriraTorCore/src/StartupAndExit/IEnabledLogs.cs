/*
 * Exposes a single parameterless Activate call for turning on the enabled logs.
 */
namespace PriraTor.Core.StartupAndExit;


public interface IEnabledLogs
{
  void Activate();
}

/*
 * Factory whose Create method produces an event notifier for callers to use.
 */
namespace PriraTor.Core.StartupAndExit;

using Common.Notifications;

public interface IEventNotifierFactory
{
  IEventNotifier Create();
}

/*
 * Reports whether the process needs elevation, and restarts it elevated, returning an int.
 */
namespace PriraTor.Core.StartupAndExit;

public interface IElevatedProcessCondition
{
    bool RequiresElevation();
    int RestartElevated();
}

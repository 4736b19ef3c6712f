/*
 * Checks a startup context and returns true when it passes validation.
 */
namespace PriraTor.Core.StartupAndExit;

public interface IStartupContextValidator
{
    bool Validate(StartupContext startup_context);
}

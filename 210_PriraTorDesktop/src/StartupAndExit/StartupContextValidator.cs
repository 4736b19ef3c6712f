/*
 * Checks a startup context and corrects it in place. A RunJobButton auto-start with a negative job
 * button index is changed to None and a warning is logged.
 */
using PriraTor.Core.StartupAndExit;

namespace PriraTor.Desktop.StartupAndExit;

internal class StartupContextValidator : IStartupContextValidator
{
    private readonly ILogger _logger;

    public StartupContextValidator(ILogger logger)
    {
        _logger = logger;
    }
    
    public bool Validate(StartupContext startup_context)
    {
        try
        {
            // Both the corrected case and the unchanged case return true. False is returned only
            // when an exception is thrown and logged.
            if (startup_context.AutoStart.Action == AutoStartActions.RunJobButton && startup_context.AutoStart.JobButtonIndex < 0)
            {
                _logger.LogWarning("Ignoring request to run job button as no job button number was provided");
                startup_context.AutoStart.Action = AutoStartActions.None;
            }

            return true;
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
            return false;
        }
    }
}

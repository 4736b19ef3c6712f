/*
 * Registers the -Instance, -elevating and -fallbacklog switches on the shared parser when the
 * object is constructed. After the parser has processed the command line, Apply checks the
 * instance value and stores it process-wide. Apply returns false, after warning the user, when the
 * instance value is missing or invalid. When the flag is absent, Apply returns true and leaves the
 * instance number unchanged.
 */
using PriraTor.Environment.CommandLine;
using PriraTor.Core.Common;
using PriraTor.Core.Common.Notifications;

namespace PriraTor.Core.StartupAndExit;

public class CommandLineOnlyArguments
{
    public ArgumentDetails Instance { get; }
    public ArgumentDetails Elevating { get; }
    public ArgumentDetails FallbackLog { get; }

    private readonly IEventNotifier _eventNotifier;

    public CommandLineOnlyArguments(ArgumentParser parser, IEventNotifier event_notifier)
    {
        _eventNotifier = event_notifier;

        Instance = parser.AddParameterSwitch("-Instance", "instance number", "Set the instance", "", true);
        Elevating = parser.AddSwitch("-elevating", "Restarted as admin - no further elevation will be attempted", "", false);
        FallbackLog = parser.AddSwitch("-fallbacklog", "Dump errors to a message box if we fail to start the app", "", false);
    }

    public bool Apply()
    {
        if (Instance.Provided)
        {
            // Only the first value is used, and it must parse as an integer of at least 1. For
            // example, "-Instance 2" sets instance 2, while "-Instance 0" or "-Instance abc"
            // produces a warning and returns false.
            if (int.TryParse(Instance.Values.First(), out var instance) && instance > 0)
            {
                ApplicationInstance.SetInstanceNumber(instance);
            }
            else
            {
                var message = "Invalid instance number '" + Instance.Values.First() + "' provided. Must be 1 or greater.";
                _eventNotifier.NotifyWarning(new NotificationEvent(message, ApplicationInstance.ApplicationInfo.ApplicationName));
                return false;
            }
        }
        else if (Instance.ProvidedInvalid)
        {
            _eventNotifier.NotifyWarning(
                new NotificationEvent("-Instance flag provided with no number. Exiting", ApplicationInstance.ApplicationInfo.ApplicationName));
            return false;
        }
        return true;
    }
}

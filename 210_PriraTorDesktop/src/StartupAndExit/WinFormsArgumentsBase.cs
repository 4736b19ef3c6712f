/*
 * Adapts the standard argument handling to a Windows Forms host. Help and version text appear in
 * message boxes titled with the display name. Any exception thrown while applying actions is
 * logged, shown to the user under the application name, and returned as false instead of being
 * rethrown.
 */
using PriraTor.Desktop.Logging;
using static PriraTor.Core.Common.ApplicationInstance;
using PriraTor.Environment.CommandLine;
using System.Windows.Forms;
using ApplicationInstance = PriraTor.Core.Common.ApplicationInstance;

namespace PriraTor.Desktop.StartupAndExit;
internal class WinFormsArgumentsBase(ArgumentParser parser, string verb_switch_prefix) 
    : StandardArgumentsBase(parser, verb_switch_prefix)
{
    public override bool ApplyActions()
    {
        try
        {
            return base.ApplyActions();
        }
        catch (Exception ex)
        {
            LoggingNotification.LogErrorAndShowUser(
                $"Exception: {ex.Message}",
                    ApplicationInstance.ApplicationInfo.ApplicationName);
            return false;
        }
    }

    protected override void DisplayHelp()
    {
        MessageBox.Show(_argumentParser.HelpText(160), GetDisplayName());
    }

    protected override void DisplayVersion()
    {
        MessageBox.Show(GetDisplayVersion(), GetDisplayName());
    }
}

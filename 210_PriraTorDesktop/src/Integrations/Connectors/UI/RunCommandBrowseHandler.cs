/*
 * Handles the browse action of the RunCommand connector setting by opening a RunCommandEditor_Form
 * that lists process-scoped placeholders. The current value is converted to long placeholder
 * format for editing, and the edited command is converted back to short format and written into
 * the event arguments.
 */
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Core.Common;
using PriraTor.Core.Integrations.Connectors;
using PriraTor.Core.Placeholders;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Placeholders;
using PriraTor.Windows;
using Microsoft.Extensions.Logging;

using PlaceholderScope = PriraTor.Placeholders.PlaceholderScopes;

namespace PriraTor.Desktop.Integrations.Connectors.UI;

internal class RunCommandBrowseHandler : IRunCommandConnectorBrowseHandler
{
    private readonly ILogger _logger;

    public RunCommandBrowseHandler(ILogger logger)
    {
        _logger = logger;
    }

    public void OnImportDocumentsSettingBrowse(object? sender, SettingBrowsingEventArgs e)
    {
        // Browse events for any other setting return without touching e.
        if (e.CurrentSetting.Id != "RunCommand") return;
        try
        {
            // Each system placeholder whose scope includes the Process flag is listed by its
            // description in parentheses.
            string[] pd_names = PlaceholderDefinitions.System.Items.Where(p => p.Scope.HasFlag(PlaceholderScope.Process)).Select(p => $"({p.Description})").ToArray();
            using var run_editor = new RunCommandEditor_Form((string)PriraTor.Core.Placeholders.PlaceholderConverterFactory.CreateLongFormatConverter(_logger).Convert(e.NewValue) ?? string.Empty,
                pd_names, ApplicationInstance.ApplicationInfo.ApplicationName, _logger);
            // Only an OK result replaces NewValue and clears Cancel; any other result leaves both
            // as they were.
            if (run_editor.ShowDialog(SimpleNativeWindow.FromHandleOrNull(e.Context.OwnerWindowHandle)) == System.Windows.Forms.DialogResult.OK)
            {
                e.NewValue = PlaceholderConverterFactory.CreateShortFormatConverter(_logger).Convert(run_editor.Command);
                e.Cancel = false;
            }
        }
        catch (Exception ex)
        {
            // A failure is logged through the event context's logger and cancels the browse.
            e.Context.Logger.LogError("{ex}", ex);
            e.Cancel = true;
        }
    }
}

/*
 * Bindable model for one log target: its id, name, minimum severity and enabled flag, plus the
 * commands that toggle it and set its severity. Strings go through SetProperty and value types
 * through SetValueProperty.
 */
using Microsoft.Extensions.Logging;
using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Desktop.Logging.UI.Logger;

internal class LogTargetViewModel : ObservableObject
{
    private string _id = string.Empty;
    private string _name = string.Empty;

    public string Id { get => _id; set => SetProperty(ref _id, value); }
    public string Name { get => _name; set => SetProperty(ref _name, value); }

    private LogLevel _severity;

    public LogLevel Severity
    {
        get => _severity;
        set => SetValueProperty(ref _severity, value);
    }

    private bool _enabled;

    public bool Enabled
    {
        get => _enabled;
        set => SetValueProperty(ref _enabled, value);
    }

    public IDelegateCommand EnableCommand { get; set; }
    public IDelegateCommand SetSeverityCommand { get; set; }
}

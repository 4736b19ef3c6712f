using System;
using System.Windows.Input;
using System.Windows.Threading;
using Microsoft.Extensions.Logging;
using MouseEventArgs = System.Windows.Input.MouseEventArgs;

namespace PriraTor.Desktop.UI.Wpf.MainViewer;

/// <summary>
/// Raises <see cref="Inactivity"/> once no keyboard or mouse input has reached the application for
/// <see cref="InactivityDelay"/>; the idle time is checked every <see cref="UpdateInterval"/>.
/// Runs on the thread that calls <see cref="Start"/> (the UI thread).
/// </summary>
internal sealed class InactivityWatcher
{
    private readonly ILogger _logger;
    private DispatcherTimer? _timer;
    private DateTime _lastInput = DateTime.UtcNow;

    public InactivityWatcher(ILogger logger)
    {
        _logger = logger;
    }

    public event EventHandler? Inactivity;

    public TimeSpan InactivityDelay { get; set; } = TimeSpan.FromMinutes(5);

    public TimeSpan UpdateInterval { get; set; } = TimeSpan.FromSeconds(2);

    public bool IsRunning => _timer != null;

    public void Start()
    {
        Stop();
        _lastInput = DateTime.UtcNow;
        InputManager.Current.PreProcessInput += OnPreProcessInput;
        _timer = new DispatcherTimer { Interval = UpdateInterval };
        _timer.Tick += OnTick;
        _timer.Start();
        _logger.LogDebug($"Inactivity watcher started ({InactivityDelay})");
    }

    public void Stop()
    {
        if (_timer == null)
            return;
        _timer.Stop();
        _timer.Tick -= OnTick;
        _timer = null;
        InputManager.Current.PreProcessInput -= OnPreProcessInput;
        _logger.LogDebug("Inactivity watcher stopped");
    }

    private void OnPreProcessInput(object sender, PreProcessInputEventArgs e)
    {
        if (e.StagingItem.Input is KeyboardEventArgs or MouseButtonEventArgs or MouseWheelEventArgs
            || (e.StagingItem.Input is MouseEventArgs && e.StagingItem.Input.RoutedEvent == Mouse.MouseMoveEvent))
        {
            _lastInput = DateTime.UtcNow;
        }
    }

    private void OnTick(object? sender, EventArgs e)
    {
        if (DateTime.UtcNow - _lastInput < InactivityDelay)
            return;
        // The idle period restarts, so a watcher left running fires once per full delay.
        _lastInput = DateTime.UtcNow;
        Inactivity?.Invoke(this, EventArgs.Empty);
    }
}

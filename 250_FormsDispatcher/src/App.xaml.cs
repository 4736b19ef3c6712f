/*
 * Sets up a timestamped Serilog file log and a settings manager when the application object is
 * constructed, then on startup passes both to the main presenter and shows it as a dialog.
 */
using Forms_Dispatcher.UI.Wpf.Main;
using Serilog;
using Serilog.Extensions.Logging;
using System;
using System.IO;
using System.Windows;
using WinApp = System.Windows.Application;

namespace Forms_Dispatcher;

/// <summary>
/// Interaction logic for App.xaml
/// </summary>
public partial class App : WinApp
{
    private readonly SerilogLoggerFactory _loggerFactory;
    private readonly SettingsManager _settingsManager;

    public App()
    {
        ConfigureSerilog();
        // The factory is created only after ConfigureSerilog has assigned Log.Logger, so it wraps
        // that file logger; passing true hands disposal of it to the factory.
        _loggerFactory = new(Log.Logger, true);
        _settingsManager = new SettingsManager("settings.xml");
    }

    protected override void OnStartup(StartupEventArgs e)
    {
        var mainPresenter = new MainPresenter(_loggerFactory, _settingsManager);
        mainPresenter.ShowDialog();
    }

    private static void ConfigureSerilog()
    {
        var rootDirectory = Path.Combine(AppContext.BaseDirectory, "logs");

        if (!Directory.Exists(rootDirectory))
        {
            Directory.CreateDirectory(rootDirectory);
        }

        // The timestamp has one-second resolution, so each run writes to its own
        // dispatch-yyyyMMdd_HHmmss.log file.
        var timestamp = DateTime.Now.ToString("yyyyMMdd'_'HHmmss");

        var logPath = Path.Combine(rootDirectory, $"dispatch-{timestamp}.log");

        Log.Logger = new LoggerConfiguration()
            .WriteTo
            .File(logPath)
            .CreateLogger();

        Log.Information("Logging initalised");
    }
}

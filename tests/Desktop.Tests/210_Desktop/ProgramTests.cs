using System.Reflection;
using FluentResults;
using PriraTor.Core.Common;
using PriraTor.Core.Common.Notifications;
using PriraTor.Core.StartupAndExit;
using PriraTor.Desktop;
using AppContext = PriraTor.Core.Common.AppContext;

namespace Desktop.Tests.Desktop;

/// <summary>
/// Program.Main's choice of execution mode from its command line, and the licence it loads before the
/// desktop modes: Program's own steps, called in Main's order (Main itself opens WPF message boxes).
/// </summary>
[Collection("Desktop start")]
public sealed class ProgramTests : IDisposable
{
    private static readonly Type Program = typeof(PriraTor.Desktop.Program);
    private static AppContext Context => (AppContext)Program.GetField("_appContext", BindingFlags.Static | BindingFlags.NonPublic)!.GetValue(null)!;
    private readonly string _commonData = Directory.CreateTempSubdirectory("program-").FullName;

    public void Dispose() => Directory.Delete(_commonData, true);

    private static object Call(string method, params object[] args) =>
        Program.GetMethod(method, BindingFlags.Static | BindingFlags.NonPublic)!.Invoke(null, args)!;

    private static bool Parse(params string[] args) =>
        ((IResultBase)Call("ParseCommandLine", args, new EventNotifierWithLogging(Desktop.Log, new NullEventNotifier()), Desktop.Log)).IsSuccess;

    [Fact]
    public void Command_line_picks_the_mode_and_a_missing_licence_keeps_the_desktop_client_unlicensed()
    {
        ApplicationInstance.SetApplicationInfo("PriraTor", ExecutableInfo.GetCurrent());

        // A client auto-start action runs the desktop client.
        Assert.True(Parse("-Route", "Invoices"));
        Assert.Equal((ExecutionMode.DesktopClient, AutoStartActions.RunRoute, "Invoices"),
            (Context.Startup.Mode, Context.Startup.AutoStart.Action, Context.Startup.AutoStart.RouteName));
        // A scan on start is the action the main window's auto-start runs as a scan batch.
        Assert.True(Parse("-Scan", "Letters"));
        Assert.Equal((AutoStartActions.ScanBatch, "Letters"), (Context.Startup.AutoStart.Action, Context.Startup.AutoStart.JobName));

        // The licence Main loads from the common data folder (behind ApplicationStartup's registration of
        // the licensing service): with none there it is refused, and the client is not promoted to
        // barcode printing.
        StartupCompositionRoot.RegisterCommonServices(Desktop.Log, Context.Startup);
        Context.License.ApplyLicenseLoadResult(LicensingServiceProxy.Instance.LoadLicense(Path.Combine(_commonData, "PriraTor.lic"),
            System.AppContext.BaseDirectory, "PriraTor", "PriraTor", 1));
        Assert.False(Context.License.IsValid);
        Call("SetBarcodePrintingModeToMatchLicense");
        Assert.Equal(ExecutionMode.DesktopClient, Context.Startup.Mode);

        // A service maintenance switch, then a tool, take the mode over (tools come before everything).
        Assert.True(Parse("-UninstallService"));
        Assert.Equal(ExecutionMode.ServerMaintenance, Context.Startup.Mode);
        // A merge of a folder's PDFs needs its target, else the parse fails and Main ends with 1.
        File.WriteAllText(Path.Combine(_commonData, "a.pdf"), "");
        File.WriteAllText(Path.Combine(_commonData, "b.pdf"), "");
        Assert.False(Parse("-MergePdfs", _commonData));
        Assert.True(Parse("-MergePdfs", _commonData, "-MergeTo", "ab.pdf", "-UninstallService"));
        Assert.Equal((ExecutionMode.Tools, 2), (Context.Startup.Mode, Context.Startup.Tools.MergePdfs.FilePaths.Count()));
    }
}

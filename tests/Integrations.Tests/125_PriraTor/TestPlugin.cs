using PriraTor.Interfaces;

namespace Integrations.Tests._125_PriraTor;

/// <summary>
/// The one plug-in class of this test assembly: it offers a KFI and an upload handler and no import
/// or output handler, and counts how often the host disconnects it.
/// </summary>
public class TestPlugin : IConnection
{
    private sealed class Kfi : IKFI { }
    private sealed class Upload : IUpload { }

    public static int Disconnects;
    public static bool InitialiseResult = true;
    public static string? SettingSeen;

    public bool Initialise(ref ISystemSettings system_settings, ref ILogging plugin_log)
    {
        SettingSeen = system_settings.StringSetting("Key", "fallback");
        plugin_log.LogPluginMessage("initialised", PluginDebugLevel.PI_DBG_INFO);
        return InitialiseResult;
    }

    public void Disconnect(bool full_disconnect) => Interlocked.Increment(ref Disconnects);

    public IImport ImportHandler => null!;
    public IOutput OutputHandler => null!;
    public IKFI KFIHandler { get; } = new Kfi();
    public IUpload UploadHandler { get; } = new Upload();
}

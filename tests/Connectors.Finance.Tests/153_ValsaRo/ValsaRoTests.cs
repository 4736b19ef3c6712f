using System.Data.Odbc;
using System.Runtime.InteropServices;
using Connectors.Tests.Shared;
using LanlaRio;
using PriraTor.Interfaces;
using ValsaRo.Library;

namespace Connectors.Finance.Tests.ValsaRo;

/// <summary>
/// The ValsaRo plug-in (153), through the host's plug-in interfaces: its session opens an ODBC data source (SQLite
/// through unixODBC, as the test's odbc.ini defines it), then logs in to the LanlaRio API (stubs/LanlaRio's server on
/// 127.0.0.1).
/// </summary>
[Collection("ValsaRo")]
public sealed class ValsaRoTests : IDisposable, IClassFixture<ValsaRoTests.LanlaRioDatabase>
{
    [DllImport("libc", SetLastError = true)]
    private static extern int setenv(string name, string value, int overwrite);

    private readonly LanlaRioServer _server = new();
    private readonly MemorySettings _settings = new();
    private readonly MemoryLog _log = new();

    public ValsaRoTests(LanlaRioDatabase _)
    {
        _server.Users["clerk"] = ("secret", "Accounts Clerk");
        _server.Companies["DEMO"] = "demo";
    }

    public void Dispose() => _server.Dispose();

    /// <summary>
    /// A SQLite database behind the data source LanlaRioTest, made once for the class: unixODBC keeps the data sources
    /// it has read, so the odbc.ini stays put while the tests run. It holds no LanlaRio tables: the session's control
    /// record reads (BcSessionConfig) take the GST rate as a decimal column, which the SQLite ODBC driver hands back
    /// as a double or a string, so a session that gets past the API login can't be built on it.
    /// </summary>
    public sealed class LanlaRioDatabase : IDisposable
    {
        private readonly string _folder = Directory.CreateTempSubdirectory("lanlario").FullName;

        public LanlaRioDatabase()
        {
            File.WriteAllText(Path.Combine(_folder, "odbc.ini"), $"[LanlaRioTest]\nDriver=SQLite3\nDatabase={Path.Combine(_folder, "lanlario.db")}\n");
            setenv("ODBCINI", Path.Combine(_folder, "odbc.ini"), 1);
            // The driver makes the database file at the first connection.
            using var connection = new OdbcConnection("DSN=LanlaRioTest;");
            connection.Open();
        }

        public void Dispose() => Directory.Delete(_folder, true);
    }

    private IConnection StartPlugin()
    {
        // The plug-in manifest (125) enumerates every type of the assembly, and the plug-in's Windows Forms screens
        // can't load without the Windows desktop runtime: the test makes the IConnection class the manifest would name.
        IConnection plugin = new global::ValsaRo.Plugin.Connection();
        ISystemSettings settings = _settings;
        ILogging log = _log;
        Assert.True(plugin.Initialise(ref settings, ref log));
        return plugin;
    }

    [Fact]
    public void Connect_refuses_a_wrong_API_password_with_the_API_login_error()
    {
        var plugin = StartPlugin();
        // The profile as the plug-in's profile screen stores it, with a password LanlaRio doesn't take.
        BcPluginFunctions.SaveBcConnectionProfiles(
        [
            new BcConnProfile
            {
                Id = "Test", Description = "Test", OdbcDsn = "LanlaRioTest", Company = "DEMO", CompanyPassword = "demo",
                ApiHost = "127.0.0.1", ApiPort = _server.Port, BizCraftUser = "clerk", BizCraftPassword = "wrong",
                GstIncCode = "G", GstFreeCode = "F", UploadOutputPath = Path.GetTempPath(), UploadUsesApi = true,
            },
        ]);
        var connection = plugin.ConnectionParameters;
        connection[0].Value = "Test";

        Assert.False(plugin.Connect(ref connection));
        Assert.Contains("API login failed: Invalid user name or password.", _log.UserErrors);
    }

    [Fact]
    public void Profile_whose_password_holds_a_closing_brace_is_read_back_whole()
    {
        StartPlugin();
        BcPluginFunctions.SaveBcConnectionProfiles([new BcConnProfile { Id = "Test", Description = "Test", CompanyPassword = "de}mo", BizCraftUser = "clerk" }]);

        var profile = Assert.Single(BcPluginFunctions.GetBcConnectionProfiles());

        Assert.Equal(("Test", "de}mo", "clerk"), (profile.Id, profile.CompanyPassword, profile.BizCraftUser));
    }

    private sealed class MemoryLog : ILogging
    {
        public List<string> UserErrors { get; } = [];
        public void LogPluginMessage(string log_message, PluginDebugLevel log_level) { }
        public void LogUserErrorMessage(string error_message) => UserErrors.Add(error_message);
    }

    /// <summary>The host's system settings, in memory.</summary>
    private sealed class MemorySettings : ISystemSettings
    {
        private readonly Dictionary<string, object> _values = [];
        private T Get<T>(string key, T default_value) => _values.TryGetValue(key, out var value) ? (T)value : default_value;
        public string[] ArraySetting(string key_path, ref string[] default_value) => Get(key_path, default_value);
        public bool BooleanSetting(string key_path, bool default_value) => Get(key_path, default_value);
        public DateTime DateSetting(string key_path, DateTime default_value) => Get(key_path, default_value);
        public double DoubleSetting(string key_path, double default_value) => Get(key_path, default_value);
        public string EncryptedSetting(string key_path, string default_value) => Get(key_path, default_value);
        public int IntegerSetting(string key_path, int default_value) => Get(key_path, default_value);
        public string PathSetting(string key_path, string default_value) => Get(key_path, default_value);
        public string StringSetting(string key_path, string default_value) => Get(key_path, default_value);
        public void SaveArraySetting(string key_path, ref string[] new_value) => _values[key_path] = new_value;
        public void SaveBooleanSetting(string key_path, bool new_value) => _values[key_path] = new_value;
        public void SaveDateSetting(string key_path, DateTime new_value) => _values[key_path] = new_value;
        public void SaveDoubleSetting(string key_path, double new_value) => _values[key_path] = new_value;
        public void SaveEncryptedSetting(string key_path, string new_value) => _values[key_path] = new_value;
        public void SaveIntegerSetting(string key_path, int new_value) => _values[key_path] = new_value;
        public void SavePathSetting(string key_path, string new_value) => _values[key_path] = new_value;
        public void SaveStringSetting(string key_path, string new_value) => _values[key_path] = new_value;
    }
}

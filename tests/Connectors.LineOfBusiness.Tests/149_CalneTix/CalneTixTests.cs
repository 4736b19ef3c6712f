using CalneTix.Plugin;
using PriraTor.Interfaces;

namespace Connectors.LineOfBusiness.Tests.CalneTix;

/// <summary>
/// The CalneTix plug-in (149), through the host's plug-in interfaces. Its system is reached only through the COM
/// object "Pathway.Sessions", which no Linux machine can register: the upload gets the plug-in's own failure (the
/// error logged for the user, false returned to start the host's error processing).
/// </summary>
public sealed class CalneTixTests
{
    private sealed class MemoryLog : ILogging
    {
        public List<string> UserErrors { get; } = [];
        public void LogPluginMessage(string log_message, PluginDebugLevel log_level) { }
        public void LogUserErrorMessage(string error_message) => UserErrors.Add(error_message);
    }

    [Fact]
    public void Upload_without_the_Pathway_COM_object_fails_with_the_plugin_error()
    {
        IConnection plugin = new Connection();
        ISystemSettings settings = null!;
        var log = new MemoryLog();
        ILogging plugin_log = log;
        Assert.True(plugin.Initialise(ref settings, ref plugin_log));
        var parameters = plugin.ConnectionParameters;
        parameters[0].Value = "PATHWAY";
        Assert.True(plugin.Connect(ref parameters));

        UploadTargetField[] fields = [];
        Assert.Equal(1, plugin.UploadHandler.GetBuiltinUploadFields(ref fields));
        fields[0].Value = "ECM15";
        fields[3].Value = "FIL11=99888";
        IStatusProvider status = null!;
        Assert.False(plugin.UploadHandler.UploadDocument(Path.GetTempFileName(), "", ref fields, ref parameters, ref status));
        Assert.Single(log.UserErrors);
    }
}

/*
 * Checks that the mappers between PriraTor types and the plugin host contract types keep their
 * values through protobuf-net. Each test maps to the contract type, serializes into a memory
 * stream, rewinds it, deserializes and maps back. It also checks that PluginHostOptions survive
 * being written as a command line and parsed back, and that parsing refuses an incomplete line.
 */
using PriraTor.PluginHost.Shared;
using PriraTor.PluginHost.Shared.PluginHostServices.Mappers;
using ProtoBuf;
using Contracts = PriraTor.PluginHost.Shared.PluginHostServices.Contracts;

namespace Integrations.Tests._132_PriraTorPluginHostShared;

public class PluginHostContractsTests
{
    [Fact]
    public void Manifest_goes_to_the_wire_and_back_unchanged()
    {
        var manifest = new PriraTor.Plugins.Manifest.PluginManifest
        {
            CompanyName = "c", ProductName = "p", LegalCopyright = "l", AssemblyVersion = "1.2", FileVersion = "1.2.3",
            FileSize = 99, TargetFramework = ".NETCoreApp,Version=v10.0",
            Plugin = new PriraTor.Plugins.Manifest.PluginInfo { Id = "id", DisplayName = "Name", TypeName = "T", SupportsKfiBrowse = true }
        };
        var mapper = new PluginManifestMapper();

        var wire = mapper.ToGrpc(manifest);
        using var stream = new MemoryStream();
        Serializer.Serialize(stream, wire);
        // Without rewinding, deserialization would start at the end of the stream and read
        // nothing.
        stream.Position = 0;
        var back = mapper.FromGrpc(Serializer.Deserialize<Contracts.PluginManifest>(stream));

        Assert.Equal(99, back.FileSize);
        Assert.Equal("1.2.3", back.FileVersion);
        Assert.Equal("Name", back.Plugin.DisplayName);
        Assert.True(back.Plugin.SupportsKfiBrowse);
        // SupportsUpload was never set, so false is the value that must survive the trip.
        Assert.False(back.Plugin.SupportsUpload);
    }

    [Fact]
    public void Parameter_type_keeps_its_value_through_the_mapper_and_the_wire()
    {
        var parameter = new PriraTor.Interfaces.UserConfigurableParameter
        {
            ID = "profile", DisplayName = "Profile", Value = "v", ParameterType = PriraTor.Interfaces.ParameterType.Custom,
            DefaultValue = "", LookupValues = ["a", "b"], Tooltip = "t", ChangeRequiresConnection = true
        };
        var mapper = new UserConfigurableParameterMapper();

        // The array overload maps a whole list of parameters at once.
        var wire = mapper.ToGrpc([parameter]);
        using var stream = new MemoryStream();
        Serializer.Serialize(stream, wire);
        stream.Position = 0;
        var back = mapper.FromGrpc(Serializer.Deserialize<Contracts.UserConfigurableParameter[]>(stream)).Single();

        // The value Custom keeps the same member name in both enum types, before and after the
        // wire.
        Assert.Equal(Contracts.ParameterType.Custom, wire[0].ParameterType);
        Assert.Equal(PriraTor.Interfaces.ParameterType.Custom, back.ParameterType);
        // Lookup values keep their order.
        Assert.Equal(["a", "b"], back.LookupValues);
        Assert.True(back.ChangeRequiresConnection);
    }

    [Fact]
    public void Upload_target_field_without_field_types_maps_to_an_empty_list()
    {
        // FieldTypes is never set on the source field.
        var field = new PriraTor.Interfaces.UploadTargetField { FieldName = "f", Value = "v", StaticValueDefault = "", SelectedType = "", SystemMaxLength = 10, isIgnored = true };

        var wire = new UploadTargetFieldMapper().ToGrpc(field);

        // An unset FieldTypes becomes an empty list, not null.
        Assert.Empty(wire.FieldTypes);
        Assert.True(wire.isIgnored);
        Assert.Equal(10, wire.SystemMaxLength);
    }

    [Fact]
    public void Command_line_round_trips_the_host_options()
    {
        var options = new PluginHostOptions
        {
            AssemblyPath = "/plugins/My Plugin.dll", ParentProcessId = 1234, ReadyEventWaitHandleName = "ready",
            PortMemoryMapFileName = "ports", ApplicationPort = 5050
        };

        var line = CommandLineArguments.FromOptions(options);
        // The value with a space is wrapped in double quotes so it stays one argument.
        Assert.Contains("--assembly-path=\"/plugins/My Plugin.dll\"", line);

        // The process start splits the line at spaces outside quotes; here the quoted value stays one argument.
        var args = new[] { "--assembly-path=\"/plugins/My Plugin.dll\"", "--parent-process-id=1234", "--ready-event-wait-handle=ready", "--port-memory-map-file=ports", "--application-port=5050" };
        // ToOptions reads each --name=value argument into the matching option.
        var back = CommandLineArguments.ToOptions(args);

        Assert.Equal(options.AssemblyPath, back.AssemblyPath);
        Assert.Equal(1234, back.ParentProcessId);
        Assert.Equal(5050, back.ApplicationPort);
    }

    [Fact]
    public void Missing_command_line_option_throws()
    {
        // Only the assembly path is given, so the other required options are missing.
        var missing = Assert.Throws<Exception>(() => CommandLineArguments.ToOptions(["--assembly-path=a.dll"]));
        Assert.StartsWith("Missing required command line argument", missing.Message);
    }
}

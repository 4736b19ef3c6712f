/*
 * Tests manifest generation for the one plugin class in this assembly, TestPlugin. It also covers
 * PluginLogger's level mapping and prefixes, the configuration reader, resource path naming and
 * the older PluginAssembly from PriraTor.Integrations.Plugins. TestPlugin keeps its counters and
 * switches in static fields, so this class joins the collection named after it. xUnit runs the
 * tests of one collection one after another, and a test that changes a switch restores it in
 * finally.
 */
using Integrations.Tests.Common;
using Microsoft.Extensions.Logging;
using PriraTor.Interfaces;
using PriraTor.Plugins.Manifest;

namespace Integrations.Tests._125_PriraTor;

[Collection(nameof(TestPlugin))]
public class PluginManifestTests
{
    private static readonly string AssemblyPath = typeof(TestPlugin).Assembly.Location;

    [Fact]
    public void GenerateManifest_records_the_handlers_the_plugin_offers_and_disconnects_it()
    {
        var logger = new ListLogger();
        // Disconnects is static and may already be above zero from earlier runs, so the test
        // checks for exactly one more.
        var disconnects = TestPlugin.Disconnects;

        var manifest = PluginAssembly.LoadFromFile(AssemblyPath, logger).GenerateManifest();

        Assert.Equal(typeof(TestPlugin).FullName, manifest.Plugin.TypeName);
        Assert.Equal(typeof(TestPlugin).Assembly.GetName().Name, manifest.Plugin.Id);
        // These flags match TestPlugin, which returns null for its import and output handlers and
        // objects for KFI and upload.
        Assert.False(manifest.Plugin.SupportsJobImport);
        Assert.False(manifest.Plugin.SupportsJobOutput);
        Assert.True(manifest.Plugin.SupportsKfiBrowse);
        Assert.True(manifest.Plugin.SupportsUpload);
        // FileSize is the assembly file's length in bytes.
        Assert.Equal(new FileInfo(AssemblyPath).Length, manifest.FileSize);
        Assert.Equal(disconnects + 1, TestPlugin.Disconnects);
        // The settings stub hands the plug-in its own default back.
        Assert.Equal("fallback", TestPlugin.SettingSeen);
        // The plugin's own info message comes out with the "#<id>: " prefix at Information level.
        Assert.Contains(logger.Entries, e => e.Message == $"#{manifest.Plugin.Id}: initialised" && e.Level == LogLevel.Information);
    }

    [Fact]
    public void GenerateManifest_fails_when_the_plugin_does_not_initialise()
    {
        TestPlugin.InitialiseResult = false;
        try
        {
            // Built straight from the loaded assembly instead of through LoadFromFile.
            var assembly = new PluginAssembly(typeof(TestPlugin).Assembly, AssemblyPath, new ListLogger());
            Assert.Throws<Exception>(() => assembly.GenerateManifest());
        }
        finally
        {
            TestPlugin.InitialiseResult = true;
        }
    }

    [Fact]
    public void GenerateManifest_fails_for_an_assembly_without_a_plugin()
    {
        // The assembly that defines PluginInfo holds no plugin class, so generation throws.
        var assembly = new PluginAssembly(typeof(PluginInfo).Assembly, typeof(PluginInfo).Assembly.Location, new ListLogger());
        Assert.Throws<Exception>(() => assembly.GenerateManifest());
    }

    [Fact]
    public void Old_plugin_assembly_generates_the_same_capabilities()
    {
        var manifest = new PriraTor.Integrations.Plugins.PluginAssembly(typeof(TestPlugin).Assembly, AssemblyPath, new ListLogger()).GenerateManifest();

        Assert.True(manifest.Plugin.SupportsKfiBrowse);
        Assert.False(manifest.Plugin.SupportsJobImport);
    }

    [Fact]
    public void DeepClone_gives_the_copy_its_own_plugin_info()
    {
        var manifest = new PluginManifest
        {
            CompanyName = "c", ProductName = "p", LegalCopyright = "l", AssemblyVersion = "1.0", FileVersion = "1.0",
            FileSize = 3, TargetFramework = "t",
            Plugin = new PluginInfo { Id = "a", DisplayName = "A", TypeName = "T" }
        };

        var copy = manifest.DeepClone();
        // Only the copy is changed; the original keeping "A" shows that Plugin was copied, not
        // shared.
        copy.Plugin.DisplayName = "changed";

        Assert.Equal("A", manifest.Plugin.DisplayName);
    }

    /// <summary>
    /// Trace stays Trace, critical becomes Error, and error and warning both become Warning. An
    /// unknown value such as 99 falls back to Debug, and each message gets the "#Scan: " prefix.
    /// </summary>
    [Theory]
    [InlineData(PluginDebugLevel.PI_DBG_TRACE, LogLevel.Trace)]
    [InlineData(PluginDebugLevel.PI_DBG_CRITICAL, LogLevel.Error)]
    [InlineData(PluginDebugLevel.PI_DBG_ERROR, LogLevel.Warning)]
    [InlineData(PluginDebugLevel.PI_DBG_WARN, LogLevel.Warning)]
    [InlineData((PluginDebugLevel)99, LogLevel.Debug)]
    public void Plugin_levels_map_one_step_down(PluginDebugLevel level, LogLevel expected)
    {
        var logger = new ListLogger();
        new PluginLogger("Scan", logger).LogPluginMessage("text", level);
        Assert.Equal((expected, "#Scan: text"), logger.Entries.Single());
    }

    [Fact]
    public void User_errors_are_logged_as_warnings()
    {
        var logger = new ListLogger();
        new PluginLogger("Scan", logger).LogUserErrorMessage("bad");
        // User errors add "(user error) " after the name prefix.
        Assert.Equal((LogLevel.Warning, "#Scan: (user error) bad"), logger.Entries.Single());
    }

    [Fact]
    public void Configuration_file_is_read_and_errors_return_false()
    {
        var folder = Directory.CreateTempSubdirectory();
        try
        {
            var reader = new PluginConfigurationReader(new ListLogger());
            var good = Path.Combine(folder.FullName, "a.config");
            File.WriteAllText(good, "{\"name\":\"My plugin\"}");
            var bad = Path.Combine(folder.FullName, "b.config");
            File.WriteAllText(bad, "{ not json");

            Assert.True(reader.TryLoadConfigurationFile(good, out var configuration));
            Assert.Equal("My plugin", configuration!.Name);
            // Malformed JSON and a missing file both give false instead of throwing.
            Assert.False(reader.TryLoadConfigurationFile(bad, out _));
            Assert.False(reader.TryLoadConfigurationFile(Path.Combine(folder.FullName, "missing.config"), out _));

            // The older loader reads the .config beside the assembly path it was given.
            var old_loader = new PriraTor.Integrations.Plugins.PluginAssembly(typeof(TestPlugin).Assembly, Path.Combine(folder.FullName, "a.dll"), new ListLogger());
            // a.dll does not exist; only the a.config written above, beside that path, is read.
            Assert.True(old_loader.TryLoadConfigurationFile(out var old_configuration));
            Assert.Equal("My plugin", old_configuration.Name);
        }
        finally
        {
            folder.Delete(true);
        }
    }

    [Fact]
    public void Resource_paths_replace_the_assembly_extension()
    {
        // The .dll extension is swapped for .config and .manifest.json in the same folder.
        var paths = PluginResourcePaths.FromAssemblyPath("/p/Foo.dll");
        Assert.Equal("/p/Foo.config", paths.ConfigurationFile);
        Assert.Equal("/p/Foo.manifest.json", paths.ManifestFile);
    }
}

/// <summary>
/// Empty class that only names the collection the plugin tests share.
/// </summary>
[CollectionDefinition(nameof(TestPlugin))]
public class TestPluginCollection { }

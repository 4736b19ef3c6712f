/*
 * Exercises IniConfig and RobustIniConfig against temp files and in-memory streams. It covers
 * typed values written with SaveSetting and read back with GetSetting defaults, and parsing with
 * comments, repeated sections and bad lines. It also covers encodings without a byte order mark
 * and the different save paths. Section and key lookups ignore case, and a value that is missing
 * or does not parse gives the caller's default. Errors collects load problems as text instead of
 * throwing.
 */
using System.Text;
using Microsoft.Extensions.Logging.Abstractions;
using NodaTime;
using PriraTor.Settings;
using PriraTor.Settings.NodaTime;

namespace Foundation.Tests.Settings;

public sealed class IniConfigTests : IDisposable
{
    /// <summary>
    /// Each test class instance gets its own folder, deleted together with its files afterwards.
    /// </summary>
    private readonly string _folder = Directory.CreateTempSubdirectory("foundation-ini-").FullName;

    public void Dispose() => Directory.Delete(_folder, true);

    private string PathOf(string name) => System.IO.Path.Combine(_folder, name);

    [Fact]
    public void Settings_saved_to_a_file_load_back_with_their_types()
    {
        var path = PathOf("Authority.cfg");
        var config = new IniConfig(NullLogger.Instance);
        config.SaveSetting("Server", "Port", 8080);
        config.SaveSetting("Server", "Secure", true);
        // Leading and trailing spaces, inner quotes and an equals sign must survive quoting and
        // unquoting.
        config.SaveSetting("Server", "Name", " a \"quoted\" = name ");
        // An item holding a comma must come back as one item, not two.
        config.SaveSetting("Server", "Hosts", new List<string> { "one", "two,three" });
        config.SaveSetting("Server", "Rate", 1.5m);
        config.SaveDateSetting("Server", "Since", Instant.FromUtc(2021, 3, 4, 5, 6, 7));
        Assert.True(config.SaveAs(path));

        // The logger factory constructor is used here to show that it loads the same file.
        var loaded = new IniConfig(NullLoggerFactory.Instance);
        Assert.True(loaded.Load(path));
        // A lower-case section and key still find "Server" and "Port".
        Assert.Equal(8080, loaded.GetSetting("server", "port", 0));
        Assert.True(loaded.GetSetting("Server", "Secure", false));
        Assert.Equal(" a \"quoted\" = name ", loaded.GetSetting("Server", "Name", ""));
        Assert.Equal(new[] { "one", "two,three" }, loaded.GetSetting("Server", "Hosts", new List<string>()));
        Assert.Equal(1.5m, loaded.GetSetting("Server", "Rate", 0m));
        Assert.Equal(Instant.FromUtc(2021, 3, 4, 5, 6, 7), loaded.GetDateSetting("Server", "Since", Instant.MinValue));
    }

    [Fact]
    public void Loading_keeps_comments_merges_repeated_sections_and_reports_bad_lines()
    {
        var text = "; top comment\n[A]\nx=1\nnot a setting\n[B]\ny=2\n[a]\nx=3\nz=4\n";
        var config = new IniConfig(NullLogger.Instance);
        Assert.True(config.Load(new MemoryStream(Encoding.UTF8.GetBytes(text)), Encoding.UTF8));

        // [a] merges into [A]; the later x=3 replaces x=1, and z=4 is added.
        Assert.Equal(3, config.GetSetting("A", "x", 0));
        Assert.Equal(4, config.GetSetting("A", "z", 0));
        // Only the line without an equals sign is reported, with its text in the message.
        Assert.Single(config.Errors);
        Assert.Contains("not a setting", config.Errors.Single());

        var saved = new MemoryStream();
        config.Save(saved, Encoding.UTF8);
        var saved_text = Encoding.UTF8.GetString(saved.ToArray());
        Assert.Contains("; top comment", saved_text);
        // Saving keeps the comment and writes the sections in the order they were first seen.
        Assert.True(saved_text.IndexOf("[A]") < saved_text.IndexOf("[B]"));
    }

    [Fact]
    public void A_file_without_byte_order_mark_is_read_in_the_given_encoding()
    {
        var path = PathOf("latin1.cfg");
        File.WriteAllBytes(path, Encoding.Latin1.GetBytes("[S]\nName=Müller\n"));
        var config = new IniConfig(NullLogger.Instance);

        // With no byte order mark, the given Latin-1 encoding decides how ü is read.
        Assert.True(config.Load(path, Encoding.Latin1));
        Assert.Equal("Müller", config.GetSetting("S", "Name", ""));
    }

    [Fact]
    public void Missing_or_unreadable_settings_give_the_default()
    {
        var config = new IniConfig(NullLogger.Instance);
        config.SaveRawSetting("S", "Number", "abc");

        // "abc" is not an int, so the default comes back just as for a missing key.
        Assert.Equal(7, config.GetSetting("S", "Number", 7));
        Assert.Equal(7, config.GetSetting("S", "Missing", 7));
        // A missing file makes Load return false and add an error instead of throwing.
        Assert.False(config.Load(PathOf("missing.cfg")));
        Assert.Contains(config.Errors, e => e.Contains("Could not find config file"));
    }

    [Fact]
    public void SaveChangedSetting_removes_a_value_equal_to_its_default()
    {
        var config = new IniConfig(NullLogger.Instance);
        config.SaveSetting("S", "Mode", "custom");
        // The new value equals the default passed, so the key is removed rather than written.
        config.SaveChangedSetting("S", "Mode", "default", "default");
        Assert.False(config.SettingExists("S", "Mode"));
    }

    [Fact]
    public void RobustIniConfig_replaces_an_existing_file_and_leaves_no_temporary_files()
    {
        var path = PathOf("robust.cfg");
        File.WriteAllText(path, "[S]\nk=old\n");
        var config = new RobustIniConfig(NullLogger.Instance);
        Assert.True(config.Load(path));
        config.SaveSetting("S", "k", "new");

        // Save goes through a temporary save file and a backup beside the target, and both must be
        // gone afterwards.
        Assert.True(config.Save());

        // String values are written quoted.
        Assert.Contains("k=\"new\"", File.ReadAllText(path));
        Assert.False(File.Exists(RobustIniConfig.TransientSavePath(path)));
        Assert.False(File.Exists(RobustIniConfig.TransientBackupPath(path)));
    }

    [Fact]
    public void A_read_only_config_skips_saving()
    {
        var path = PathOf("readonly.cfg");
        File.WriteAllText(path, "[S]\nk=1\n");
        var config = new IniConfig(NullLogger.Instance) { ReadOnly = true };
        config.Load(path);
        config.SaveSetting("S", "k", 2);

        // A read-only config reports success from Save while leaving the file exactly as it was.
        Assert.True(config.Save());
        Assert.Equal("[S]\nk=1\n", File.ReadAllText(path));
    }
}

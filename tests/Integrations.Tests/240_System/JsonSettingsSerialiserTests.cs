/*
 * Checks the JSON settings serialiser using a sample model and the model serialisers it is
 * configured with. JsonSettingsSerialiser writes the build version and hands each model to its
 * IJsonModelSerialiser, which saves only the values that differ from a default. When reading, the
 * model's values are restored and UpgradeSettings is called with the stored build version. The
 * tests go through memory streams, files, and JsonModelReaderWriter used directly.
 */
using System.Text;
using Microsoft.Extensions.Logging.Abstractions;
using Newtonsoft.Json.Linq;
using NodaTime;
using PriraTor.Settings.Serialisers.Json;

namespace Integrations.Tests._240_System;

public class JsonSettingsSerialiserTests
{
    /// <summary>
    /// A nested model, written as a child object by its own serialiser.
    /// </summary>
    public sealed class Area
    {
        public int Left { get; set; }
        public int Top { get; set; }
    }

    /// <summary>
    /// The property initialisers are the defaults that ProfileSerialiser compares against, so a
    /// property left at its initial value is not written.
    /// </summary>
    public sealed class Profile
    {
        public string Name { get; set; } = "default";
        public int Count { get; set; } = 1;
        public decimal Rate { get; set; } = 0.5m;
        public bool Enabled { get; set; } = true;
        public Guid Uid { get; set; }
        public Instant Created { get; set; }
        public List<string> Words { get; set; } = new();
        public Dictionary<string, string> Options { get; set; } = new();
        public string Notes { get; set; } = string.Empty;
        public string Password { get; set; } = string.Empty;
        public Area Area { get; set; } = new Area();
        public int UpgradedFrom { get; set; }
    }

    /// <summary>
    /// Saves Left and Top against a default of 0 and reads them back with the same default.
    /// </summary>
    private sealed class AreaSerialiser : IJsonModelSerialiser<Area>
    {
        public void Serialise(IJsonModelReaderWriter config, Area model)
        {
            config.SaveChangedSetting("Left", 0, model.Left);
            config.SaveChangedSetting("Top", 0, model.Top);
        }

        public void Deserialise(IJsonModelReaderWriter config, Area model)
        {
            model.Left = config.GetSetting("Left", 0);
            model.Top = config.GetSetting("Top", 0);
        }

        public void UpgradeSettings(int build_version, IJsonModelReaderWriter config, Area model) { }
    }

    /// <summary>Writes only what differs from a new Profile, as the product's serialisers do.</summary>
    private sealed class ProfileSerialiser : IJsonModelSerialiser<Profile>
    {
        /// <summary>
        /// A new Profile supplies the default for every setting, so the writes and reads below use
        /// the same values.
        /// </summary>
        private readonly Profile _default = new();
        private readonly AreaSerialiser _areaSerialiser = new();

        public void Serialise(IJsonModelReaderWriter config, Profile model)
        {
            config.SaveChangedSetting("Name", _default.Name, model.Name);
            config.SaveChangedSetting("Count", _default.Count, model.Count);
            config.SaveChangedSetting("Rate", _default.Rate, model.Rate);
            config.SaveChangedSetting("Enabled", _default.Enabled, model.Enabled);
            config.SaveChangedSetting("Uid", _default.Uid, model.Uid);
            config.SaveChangedSetting("Created", _default.Created, model.Created);
            // Words is passed as IList<string> on both sides, so the list overload is used.
            config.SaveChangedSetting("Words", (IList<string>)_default.Words, (IList<string>)model.Words);
            config.SaveChangedSetting("Options", _default.Options, model.Options);
            // Notes goes through the multi-line call, which stores the text as an array of lines.
            config.SaveChangedMultiLineSetting("Notes", _default.Notes, model.Notes);
            // The password goes through the encrypted call, so its plain text does not appear in
            // the JSON.
            config.SaveChangedEncryptedSetting("Password", _default.Password, model.Password);
            // The nested Area is written by its own serialiser, which is passed in here.
            config.SaveChangedSetting("Area", _default.Area, model.Area, _areaSerialiser);
        }

        public void Deserialise(IJsonModelReaderWriter config, Profile model)
        {
            model.Name = config.GetSetting("Name", _default.Name);
            model.Count = config.GetSetting("Count", _default.Count);
            model.Rate = config.GetSetting("Rate", _default.Rate);
            model.Enabled = config.GetSetting("Enabled", _default.Enabled);
            model.Uid = config.GetSetting("Uid", _default.Uid);
            model.Created = config.GetSetting("Created", _default.Created);
            model.Words = config.GetSetting("Words", (IList<string>)_default.Words);
            // The dictionary is rebuilt with an ordinal, case-insensitive comparer, so a key saved
            // as "Key" is also found as "KEY".
            model.Options = config.GetSetting("Options", _default.Options, StringComparer.OrdinalIgnoreCase);
            model.Notes = config.GetMultiLineSetting("Notes", _default.Notes);
            model.Password = config.GetEncryptedSetting("Password", _default.Password);
            model.Area = config.GetSetting("Area", _default.Area, _areaSerialiser);
        }

        /// <summary>Builds before 4000 kept the name under "Title".</summary>
        public void UpgradeSettings(int build_version, IJsonModelReaderWriter config, Profile model)
        {
            // Keeping the build version lets the tests see what version was passed in.
            model.UpgradedFrom = build_version;
            // Older files stored the name under Title, so it is read from there and replaces the
            // value Deserialise set.
            if (build_version < 4000)
            {
                model.Name = config.GetSetting("Title", model.Name);
            }
        }
    }

    /// <summary>
    /// Each serialiser is created for build 4046 unless a test asks for another, and
    /// ProfileSerialiser is its only model serialiser.
    /// </summary>
    private static JsonSettingsSerialiser Serialiser(int build_version = 4046)
        => new(NullLogger.Instance, new JsonSettingsSerialiserOptions(build_version).AddModelSerialiser(new ProfileSerialiser()));

    /// <summary>
    /// Serialises into memory and decodes the bytes as UTF-8 text.
    /// </summary>
    private static string Write(JsonSettingsSerialiser serialiser, object value)
    {
        using var stream = new MemoryStream();
        serialiser.Serialise(stream, value);
        return Encoding.UTF8.GetString(stream.ToArray());
    }

    /// <summary>
    /// Encodes the JSON as UTF-8 and deserialises it from a memory stream.
    /// </summary>
    private static T Read<T>(JsonSettingsSerialiser serialiser, string json)
    {
        using var stream = new MemoryStream(Encoding.UTF8.GetBytes(json));
        return serialiser.Deserialise<T>(stream);
    }

    [Fact]
    public void Profile_round_trips_through_the_serialiser()
    {
        var profile = new Profile
        {
            Name = "Invoices", Count = 3, Rate = 0.1m, Enabled = false, Uid = Guid.NewGuid(),
            Created = Instant.FromUtc(2024, 5, 6, 7, 8, 9), Words = ["a", "b"],
            Options = new() { ["Key"] = "value" }, Notes = "line 1\r\nline 2", Password = "s3cret",
            Area = new Area { Left = 10, Top = 20 }
        };
        var serialiser = Serialiser();

        // The profile is written and read back through the same serialiser, so every setting makes
        // the round trip.
        var back = Read<Profile>(serialiser, Write(serialiser, profile));

        Assert.Equal(("Invoices", 3, 0.1m, false, profile.Uid, profile.Created), (back.Name, back.Count, back.Rate, back.Enabled, back.Uid, back.Created));
        Assert.Equal(["a", "b"], back.Words);
        // The lookup uses "KEY" while the profile stored "Key", which works only because of the
        // case-insensitive comparer used when reading.
        Assert.Equal("value", back.Options["KEY"]);
        Assert.Equal("line 1\r\nline 2", back.Notes);
        Assert.Equal("s3cret", back.Password);
        Assert.Equal((10, 20), (back.Area.Left, back.Area.Top));
    }

    [Fact]
    public void Only_changed_values_are_written_with_the_build_version()
    {
        // Only Count differs from a new Profile (5 against 1), so the object holds BuildVersion
        // and Count and nothing else.
        var json = JObject.Parse(Write(Serialiser(4046), new Profile { Count = 5 }));

        Assert.Equal(["BuildVersion", "Count"], json.Properties().Select(p => p.Name));
        Assert.Equal(4046, (int)json["BuildVersion"]!);
    }

    [Fact]
    public void Secrets_and_multi_line_text_are_not_stored_as_plain_strings()
    {
        var json = JObject.Parse(Write(Serialiser(), new Profile { Password = "s3cret", Notes = "a\nb" }));

        Assert.DoesNotContain("s3cret", json.ToString());
        // "a\nb" is stored as the JSON array ["a", "b"].
        Assert.Equal(["a", "b"], json["Notes"]!.Values<string>());
    }

    [Fact]
    public void Settings_from_an_older_build_are_upgraded()
    {
        // BuildVersion 3300 is below 4000, so UpgradeSettings takes the name from Title.
        var back = Read<Profile>(Serialiser(), "{\"BuildVersion\": 3300, \"Title\": \"Old name\"}");

        Assert.Equal("Old name", back.Name);
        Assert.Equal(3300, back.UpgradedFrom);
    }

    [Fact]
    public void Missing_build_version_reads_as_the_earliest_known_build()
    {
        var back = Read<Profile>(Serialiser(), "{\"Title\": \"Old name\"}");
        // Without a BuildVersion, the upgrade is given the earliest known build number.
        Assert.Equal(PriraTor.Settings.Serialisers.MilestoneBuildNumbers.EarliestKnown, back.UpgradedFrom);
    }

    [Fact]
    public void A_list_of_profiles_is_written_to_a_file_and_read_back()
    {
        var folder = Directory.CreateTempSubdirectory();
        try
        {
            var path = Path.Combine(folder.FullName, "profiles.json");
            var serialiser = Serialiser();
            // A list of profiles is written with every element going through ProfileSerialiser,
            // and the file is read back the same way.
            serialiser.WriteToFile(path, new List<Profile> { new() { Name = "one" }, new() { Name = "two" } });

            var back = serialiser.ReadFromFile<List<Profile>>(path);

            Assert.Equal(["one", "two"], back.Select(p => p.Name));
        }
        finally
        {
            folder.Delete(true);
        }
    }

    [Fact]
    public void Encrypted_value_that_is_not_a_payload_reads_as_empty()
    {
        // The reader-writer wraps a parsed object directly, with 4046 as its build version.
        var config = new JsonModelReaderWriter(JObject.Parse("{\"Password\":\"plain text\"}"), 4046);
        // A stored value that is not an encrypted payload reads as empty, while a missing key
        // falls back to the default.
        Assert.Equal(string.Empty, config.GetEncryptedSetting("Password", "default"));
        Assert.Equal("default", config.GetEncryptedSetting("Other", "default"));
    }

    [Fact]
    public void Value_equal_to_its_default_removes_the_stored_key()
    {
        var config = new JsonModelReaderWriter(JObject.Parse("{\"Count\":5}"), 4046);
        // Saving 1 against a default of 1 removes the 5 that was already stored under the key.
        config.SaveChangedSetting("Count", 1, 1);
        Assert.False(config.SettingExists("Count"));
    }
}

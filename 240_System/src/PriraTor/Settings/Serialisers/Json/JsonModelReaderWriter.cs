/*
 * Maps settings onto the properties of one JObject: each key is a property name, and every reader
 * returns the default when the key is missing or holds JSON null. Readers and writers come in
 * pairs per type, so a value saved by one reads back through its partner. The SaveChanged variants
 * keep the object sparse by removing keys whose value equals the default. Nested models get their
 * own JsonModelReaderWriter over a child object with the same BuildVersion, and the model's
 * serialiser fills, upgrades or writes that child.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using NodaTime;
using NodaTime.Text;
using Newtonsoft.Json.Linq;

namespace PriraTor.Settings.Serialisers.Json
{
    /// <summary>
    /// Reads and writes the settings of one model as the properties of a JSON object. Nested
    /// models are nested objects, lists are arrays, Instants and Guids are strings, multi-line
    /// text is an array of its lines and encrypted text is the RijndaelEncryption payload of the authority server's settings (259).
    /// </summary>
    public class JsonModelReaderWriter : IJsonModelReaderWriter
    {
        public JsonModelReaderWriter(JObject json, int build_version)
        {
            Json = json;
            BuildVersion = build_version;
        }

        /// <summary>The object the settings are kept in.</summary>
        public JObject Json { get; }

        /// <summary>The build that wrote the settings; nested models are upgraded from it too.</summary>
        public int BuildVersion { get; }

        public bool SettingExists(string key_name) => Json.ContainsKey(key_name);

        /// <summary>
        /// A missing key and an explicit JSON null both give null, so every getter treats them
        /// alike.
        /// </summary>
        private JToken? Token(string key_name)
        {
            var token = Json[key_name];
            return token == null || token.Type == JTokenType.Null ? null : token;
        }

        public string GetSetting(string key_name, string default_value)
        {
            var token = Token(key_name);
            return token == null ? default_value : token.Value<string>()!;
        }

        public List<string> GetSetting(string key_name, IList<string> default_value)
        {
            var token = Token(key_name);
            if (token is JArray array)
            {
                // Null items in the array come back as null strings in the list.
                return array.Select(item => item.Value<string>()!).ToList();
            }
            // A token that is present but not an array counts as missing; the default is copied,
            // so the returned list is never the caller's own list, and a null default gives null.
            return default_value?.ToList()!;
        }

        public Dictionary<string, string> GetSetting(string key_name, IDictionary<string, string> default_value, StringComparer comparer)
        {
            var token = Token(key_name);
            if (token is JObject json)
            {
                // The comparer decides key matching, so under OrdinalIgnoreCase saved keys "Name"
                // and "name" collapse into one entry and the later property wins.
                var result = new Dictionary<string, string>(comparer);
                foreach (var property in json.Properties())
                {
                    result[property.Name] = property.Value.Type == JTokenType.Null ? null! : property.Value.Value<string>()!;
                }
                return result;
            }
            return default_value == null ? null! : new Dictionary<string, string>(default_value, comparer);
        }

        /// <summary>
        /// Value&lt;int&gt; converts other token types, so the string "5" reads as 5; text that is
        /// not a number throws rather than falling back to the default.
        /// </summary>
        public int GetSetting(string key_name, int default_value) => Token(key_name)?.Value<int>() ?? default_value;

        public decimal GetSetting(string key_name, decimal default_value) => Token(key_name)?.Value<decimal>() ?? default_value;

        public double GetSetting(string key_name, double default_value) => Token(key_name)?.Value<double>() ?? default_value;

        public bool GetSetting(string key_name, bool default_value) => Token(key_name)?.Value<bool>() ?? default_value;

        public Guid GetSetting(string key_name, Guid default_value)
        {
            var token = Token(key_name);
            return token == null ? default_value : Guid.Parse(token.Value<string>()!);
        }

        public Instant GetSetting(string key_name, Instant default_value)
        {
            var token = Token(key_name);
            // ParseResult.Value throws when the text does not match the pattern, so a malformed
            // stored instant is an error, not the default.
            return token == null ? default_value : InstantPattern.ExtendedIso.Parse(token.Value<string>()!).Value;
        }

        public TModel GetSetting<TModel>(string key_name, TModel default_value, IJsonModelSerialiser<TModel> serialiser) where TModel : new()
        {
            // A key that is present but not an object returns default_value itself, not a copy.
            if (Token(key_name) is not JObject json)
            {
                return default_value;
            }

            var config = new JsonModelReaderWriter(json, BuildVersion);
            // The model starts from a new TModel rather than from default_value, so properties the
            // serialiser does not read keep their constructor values. Deserialise runs before
            // UpgradeSettings so that the upgrade sees the values as stored by that build.
            var model = new TModel();
            serialiser.Deserialise(config, model);
            serialiser.UpgradeSettings(BuildVersion, config, model);
            return model;
        }

        public void SaveSetting(string key_name, string value) => Json[key_name] = value;

        /// <summary>
        /// Null is kept as an explicit JSON null, which reads back as the default.
        /// </summary>
        public void SaveSetting(string key_name, IList<string> value) => Json[key_name] = value == null ? JValue.CreateNull() : new JArray(value);

        public void SaveSetting(string key_name, IDictionary<string, string> value)
        {
            if (value == null)
            {
                Json[key_name] = JValue.CreateNull();
                return;
            }

            var json = new JObject();
            foreach (var pair in value)
            {
                json[pair.Key] = pair.Value;
            }
            Json[key_name] = json;
        }

        public void SaveSetting(string key_name, int value) => Json[key_name] = value;

        public void SaveSetting(string key_name, decimal value) => Json[key_name] = value;

        public void SaveSetting(string key_name, double value) => Json[key_name] = value;

        public void SaveSetting(string key_name, bool value) => Json[key_name] = value;

        public void SaveSetting(string key_name, Guid value) => Json[key_name] = value.ToString("D");

        /// <summary>
        /// GetSetting parses with the same ExtendedIso pattern, so a saved instant reads back
        /// unchanged.
        /// </summary>
        public void SaveSetting(string key_name, Instant value) => Json[key_name] = InstantPattern.ExtendedIso.Format(value);

        public void SaveSetting<TModel>(string key_name, TModel value, IJsonModelSerialiser<TModel> serialiser)
        {
            Json[key_name] = value == null ? JValue.CreateNull() : ModelToJson(value, serialiser);
        }

        private JObject ModelToJson<TModel>(TModel value, IJsonModelSerialiser<TModel> serialiser)
        {
            // The child writer starts from an empty object and shares BuildVersion, so a nested
            // model is written as a top-level one would be.
            var config = new JsonModelReaderWriter(new JObject(), BuildVersion);
            serialiser.Serialise(config, value);
            return config.Json;
        }

        /// <summary>
        /// Stores the value when it differs from the default and removes the key when it does not,
        /// since a missing key reads back as the default.
        /// </summary>
        private void SaveChanged(string key_name, bool changed, Action save)
        {
            if (changed)
            {
                save();
            }
            else
            {
                Json.Remove(key_name);
            }
        }

        public void SaveChangedSetting(string key_name, string default_value, string value)
            => SaveChanged(key_name, !string.Equals(default_value, value, StringComparison.Ordinal), () => SaveSetting(key_name, value));

        public void SaveChangedSetting(string key_name, IList<string> default_values, IList<string> values)
            => SaveChanged(key_name, !ListsEqual(default_values, values), () => SaveSetting(key_name, values));

        public void SaveChangedSetting(string key_name, IDictionary<string, string> default_values, IDictionary<string, string> values)
            => SaveChanged(key_name, !DictionariesEqual(default_values, values), () => SaveSetting(key_name, values));

        public void SaveChangedSetting(string key_name, int default_value, int key_value)
            => SaveChanged(key_name, default_value != key_value, () => SaveSetting(key_name, key_value));

        public void SaveChangedSetting(string key_name, decimal default_value, decimal value)
            => SaveChanged(key_name, default_value != value, () => SaveSetting(key_name, value));

        /// <summary>
        /// Equals treats NaN as equal to NaN; with != a NaN default would always count as changed.
        /// </summary>
        public void SaveChangedSetting(string key_name, double default_value, double value)
            => SaveChanged(key_name, !default_value.Equals(value), () => SaveSetting(key_name, value));

        public void SaveChangedSetting(string key_name, bool default_value, bool value)
            => SaveChanged(key_name, default_value != value, () => SaveSetting(key_name, value));

        public void SaveChangedSetting(string key_name, Guid default_value, Guid value)
            => SaveChanged(key_name, default_value != value, () => SaveSetting(key_name, value));

        public void SaveChangedSetting(string key_name, Instant default_value, Instant value)
            => SaveChanged(key_name, default_value != value, () => SaveSetting(key_name, value));

        public void SaveChangedSetting<TModel>(string key_name, TModel default_value, TModel value, IJsonModelSerialiser<TModel> serialiser)
        {
            // Models are compared by deep-comparing their serialised JSON, so two instances with
            // the same saved values count as unchanged; null against null is unchanged and null
            // against a model is changed.
            var changed = value == null
                ? default_value != null
                : default_value == null || !JToken.DeepEquals(ModelToJson(default_value, serialiser), ModelToJson(value, serialiser));
            SaveChanged(key_name, changed, () => SaveSetting(key_name, value, serialiser));
        }

        /// <summary>
        /// "\r\n" comes first so a Windows break is split once rather than leaving an empty line:
        /// "a\r\nb\nc" becomes ["a","b","c"].
        /// </summary>
        private static readonly string[] LINE_BREAKS = ["\r\n", "\n", "\r"];

        /// <summary>
        /// The lines are joined with "\r\n", whatever line breaks the saved text had.
        /// </summary>
        public string GetMultiLineSetting(string key_name, string default_value)
        {
            var token = Token(key_name);
            // Example: saved lines ["a","b"] read back as "a\r\nb"; a plain string under the key
            // reads as the default.
            return token is JArray lines ? string.Join("\r\n", lines.Select(line => line.Value<string>())) : default_value;
        }

        /// <summary>
        /// Empty entries are kept, so a trailing break gives an empty last line: "a\n" is saved as
        /// ["a",""] and reads back as "a\r\n".
        /// </summary>
        public void SaveMultiLineSetting(string key_name, string value)
            => Json[key_name] = value == null ? JValue.CreateNull() : new JArray(value.Split(LINE_BREAKS, StringSplitOptions.None));

        public void SaveChangedMultiLineSetting(string key_name, string default_value, string value)
            => SaveChanged(key_name, !string.Equals(default_value, value, StringComparison.Ordinal), () => SaveMultiLineSetting(key_name, value));

        public string GetEncryptedSetting(string key_name, string default_value)
        {
            var token = Token(key_name);
            return token == null ? default_value : PriraTor.AuthorityServer.Settings.RijndaelEncryption.DecryptSetting(token.Value<string>()!);
        }

        public void SaveEncryptedSetting(string key_name, string value)
            => Json[key_name] = value == null ? JValue.CreateNull() : PriraTor.AuthorityServer.Settings.RijndaelEncryption.EncryptSetting(value);

        /// <summary>
        /// The decision compares the plain-text values, so it does not depend on the encrypted
        /// payload.
        /// </summary>
        public void SaveChangedEncryptedSetting(string key_name, string default_value, string value)
            => SaveChanged(key_name, !string.Equals(default_value, value, StringComparison.Ordinal), () => SaveEncryptedSetting(key_name, value));

        public void RemoveSetting(string key_name) => Json.Remove(key_name);

        /// <summary>
        /// Two nulls are equal and a single null is not; otherwise order and case both count, so
        /// ["a","B"] differs from ["B","a"] and from ["a","b"].
        /// </summary>
        private static bool ListsEqual(IList<string>? a, IList<string>? b)
            => a == null || b == null ? a == b : a.SequenceEqual(b, StringComparer.Ordinal);

        private static bool DictionariesEqual(IDictionary<string, string>? a, IDictionary<string, string>? b)
        {
            if (a == null || b == null)
            {
                return a == b;
            }
            // With equal counts, it is enough that every key of a is found in b with an ordinally
            // equal value; b's own comparer decides the key lookup.
            return a.Count == b.Count
                && a.All(pair => b.TryGetValue(pair.Key, out var other) && string.Equals(pair.Value, other, StringComparison.Ordinal));
        }
    }
}

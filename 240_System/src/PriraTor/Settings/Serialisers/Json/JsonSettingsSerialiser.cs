using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace PriraTor.Settings.Serialisers.Json
{
    /// <summary>
    /// Writes objects as JSON. A model whose type has a serialiser in the options is written as a
    /// JSON object of its settings plus the "BuildVersion" that wrote it; a list or array of such
    /// models as a JSON array of them. Any other value is written as Json.NET writes it.
    /// </summary>
    public class JsonSettingsSerialiser : IJsonSettingsSerialiser
    {
        public const string BUILD_VERSION_KEY = "BuildVersion";

        private readonly ILogger _logger;
        private readonly JsonSettingsSerialiserOptions _options;

        public JsonSettingsSerialiser(ILogger logger, JsonSettingsSerialiserOptions options)
        {
            _logger = logger;
            _options = options;
        }

        public void WriteToFile(string file_path, object value)
        {
            _logger.LogInformation("Writing settings to '{FilePath}'", file_path);
            using var stream = File.Create(file_path);
            Serialise(stream, value);
        }

        public void Serialise(Stream stream, object value)
        {
            var token = ToToken(value);
            // The caller owns the stream, so the writer leaves it open.
            using var text_writer = new StreamWriter(stream, new UTF8Encoding(false), 4096, leaveOpen: true);
            using var json_writer = new JsonTextWriter(text_writer) { Formatting = Formatting.Indented };
            token.WriteTo(json_writer);
        }

        public TValue ReadFromFile<TValue>(string file_path)
        {
            _logger.LogInformation("Reading settings from '{FilePath}'", file_path);
            using var stream = File.OpenRead(file_path);
            return Deserialise<TValue>(stream);
        }

        public TValue Deserialise<TValue>(Stream stream)
        {
            using var text_reader = new StreamReader(stream, Encoding.UTF8, true, 4096, leaveOpen: true);
            using var json_reader = new JsonTextReader(text_reader) { DateParseHandling = DateParseHandling.None, FloatParseHandling = FloatParseHandling.Decimal };
            var token = JToken.ReadFrom(json_reader);
            return (TValue)FromToken(token, typeof(TValue))!;
        }

        private JToken ToToken(object value)
        {
            if (value != null && _options.TryGetModelSerialiser(value.GetType(), out var entry))
            {
                var config = new JsonModelReaderWriter(new JObject(), _options.SettingsBuildVersion);
                config.Json[BUILD_VERSION_KEY] = _options.SettingsBuildVersion;
                entry.Serialise(config, value);
                return config.Json;
            }

            if (value is IEnumerable items && value is not string && ModelElementType(value.GetType()) != null)
            {
                return new JArray(items.Cast<object>().Select(ToToken));
            }

            return value == null ? JValue.CreateNull() : JToken.FromObject(value);
        }

        private object? FromToken(JToken token, Type value_type)
        {
            if (_options.TryGetModelSerialiser(value_type, out var entry))
            {
                var json = (JObject)token;
                // A model written without a build version is read as the earliest known build.
                var build_version = json.Value<int?>(BUILD_VERSION_KEY) ?? MilestoneBuildNumbers.EarliestKnown;
                return entry.Deserialise(new JsonModelReaderWriter(json, build_version));
            }

            var element_type = ModelElementType(value_type);
            if (element_type != null)
            {
                var items = ((JArray)token).Select(item => FromToken(item, element_type)).ToList();
                if (value_type.IsArray)
                {
                    var array = Array.CreateInstance(element_type, items.Count);
                    for (int i = 0; i < items.Count; i++)
                    {
                        array.SetValue(items[i], i);
                    }
                    return array;
                }

                var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element_type))!;
                foreach (var item in items)
                {
                    list.Add(item);
                }
                return list;
            }

            return token.ToObject(value_type);
        }

        /// <summary>
        /// The element type of an array, list or enumerable of a model type with a serialiser, or
        /// null.
        /// </summary>
        private Type? ModelElementType(Type type)
        {
            Type? element_type = type.IsArray
                ? type.GetElementType()
                : type.IsGenericType && type.GetGenericArguments().Length == 1 && typeof(IEnumerable).IsAssignableFrom(type)
                    ? type.GetGenericArguments()[0]
                    : null;

            return element_type != null && _options.TryGetModelSerialiser(element_type, out _) ? element_type : null;
        }
    }
}

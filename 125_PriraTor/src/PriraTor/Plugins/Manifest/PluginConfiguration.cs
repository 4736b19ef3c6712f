/*
 * Reads a plugin's JSON configuration, mapping its "name" property, into a PluginConfiguration
 * with Newtonsoft.Json.
 */
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;

namespace PriraTor.Plugins.Manifest
{
    public class PluginConfiguration
    {
        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; } = string.Empty;
    }

    public sealed class PluginConfigurationReader
    {
        public PluginConfigurationReader(ILogger logger)
        {
            _logger = logger;
        }

        /// <summary>
        /// Returns false without logging when the file is absent, and false after logging any read
        /// or parse exception. True means the file existed and deserialized, though the out value
        /// may still be null.
        /// </summary>
        public bool TryLoadConfigurationFile(string file_path, out PluginConfiguration? configuration_file)
        {
            try
            {
                if (System.IO.File.Exists(file_path))
                {
                    _logger.LogInformation($"Reading configuration file '{file_path}'");
                    using (StreamReader file = System.IO.File.OpenText(file_path))
                    using (JsonTextReader reader = new JsonTextReader(file))
                    {
                        JsonSerializer serializer = new JsonSerializer();
                        configuration_file = serializer.Deserialize<PluginConfiguration>(reader);
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception object fills the {ex} placeholder as a structured value.
                _logger.LogError("{ex}", ex);
            }

            configuration_file = default;
            return false;
        }

        private readonly ILogger _logger;
    }
}

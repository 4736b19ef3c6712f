/*
 * Converts grid input and output document configurations to and from INI text. Serialise writes
 * the object into a fresh in-memory IniConfig, saves it to a UTF-8 memory stream and reads the
 * stream back as a string. Deserialise reverses this through ConfigFileFromString and fills the
 * object the caller passes in, stamping the given uid and build number into the meta settings.
 * Input documents use the InputDocument section and output documents the OutputDocument section,
 * so each Deserialise overload expects text produced by the matching Serialise.
 */
using System.Text;
using Microsoft.Extensions.Logging;
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Settings.Serialisers.IniSerialisers;
using PriraTor.Settings;


namespace PriraTor.Core.LineItems.Remoting
{
    public class GridProfileIniSerialiser
    {
        private readonly ILogger _logger;
        private const string INPUT_DOCUMENT_SECTION = "InputDocument";
        private const string OUTPUT_DOCUMENT_SECTION = "OutputDocument";
        private readonly Encoding ENCODING = Encoding.UTF8;

        public GridProfileIniSerialiser(ILogger logger)
        {
            _logger = logger;
        }

        /// <summary>
        /// Turns INI text into a loaded config by writing it to a memory stream in the same UTF-8
        /// encoding that Load is told to use.
        /// </summary>
        private IConfigFile ConfigFileFromString(string content)
        {
            using var stream = new MemoryStream();
            using var writer = new StreamWriter(stream, ENCODING);
            writer.Write(content);
            // The writer buffers its output, so it must be flushed before rewinding; without the
            // flush the stream could be empty or partial when Load reads it.
            writer.Flush();

            // Rewinds so Load starts at the first byte rather than after the text just written.
            stream.Position = 0;

            var config_file = new IniConfig(_logger);
            config_file.Load(stream, ENCODING);
            return config_file;
        }

        public string Serialise(GridInputDocumentConfiguration item)
        {
            _logger.LogTrace("Serialising GridInputDocumentConfiguration");
            var config_file = new IniConfig(_logger);
            var results = new IniSerialiser(config_file, _logger).Serialise(item, 0, string.Empty, INPUT_DOCUMENT_SECTION);

            if (!results.Succeeded)
            {
                // Only the first error is reported; if the list is null or empty, the message ends
                // right after the dash.
                throw new Exception("Serialisation failed - " + results.ErrorMessages?.FirstOrDefault());
            }

            using var stream = new MemoryStream();
            if (!config_file.Save(stream, ENCODING))
            {
                throw new Exception("Serialisation failed - " + config_file.Errors?.FirstOrDefault());
            }

            // Rewinding makes ReadToEnd return the saved text from its start, wherever Save left
            // the position.
            stream.Position = 0;
            using var reader = new StreamReader(stream, ENCODING);
            return reader.ReadToEnd();
        }

        public DeserialiseResult Deserialise(string uid, int build_number, GridInputDocumentConfiguration item, string content)
        {
            _logger.LogTrace("Deserialising GridInputDocumentConfiguration");

            // Starts from the defaults given by Now(), then overrides uid and build version with
            // the caller's values.
            var primary_metaSettings = PrimaryMetaSettings.Now();
            primary_metaSettings.Uid = uid;
            primary_metaSettings.BuildVersion = build_number;

            return new IniSerialiser(ConfigFileFromString(content), _logger).Deserialise(item, 0, string.Empty, INPUT_DOCUMENT_SECTION, primary_metaSettings);
        }

        public string Serialise(GridOutputDocumentConfiguration item)
        {
            _logger.LogTrace("Serialising GridOutputDocumentConfiguration");
            // Assigns the static CurrentBuildVersion from the application's revision number before
            // serialising. The value is set on the type, so it stays in force after this call; the
            // input overload does not set it.
            PrimaryMetaSettings.CurrentBuildVersion = ApplicationInstance.ApplicationInfo.Version.Revision;
            var config_file = new IniConfig(_logger);
            var results = new IniSerialiser(config_file, _logger).Serialise(item, 0, string.Empty, OUTPUT_DOCUMENT_SECTION);

            if (!results.Succeeded)
            {
                throw new Exception("Serialisation failed - " + results.ErrorMessages?.FirstOrDefault());
            }

            using var stream = new MemoryStream();
            if (!config_file.Save(stream, ENCODING))
            {
                throw new Exception("Serialisation failed - " + config_file.Errors?.FirstOrDefault());
            }

            stream.Position = 0;
            using var reader = new StreamReader(stream, ENCODING);
            return reader.ReadToEnd();
        }

        public DeserialiseResult Deserialise(string uid, int build_number, GridOutputDocumentConfiguration item, string content)
        {
            _logger.LogTrace("Deserialising GridOutputDocumentConfiguration");

            var primary_metaSettings = PrimaryMetaSettings.Now();
            primary_metaSettings.Uid = uid;
            primary_metaSettings.BuildVersion = build_number;

            string parentKey = string.Empty;

            return new IniSerialiser(ConfigFileFromString(content), _logger).Deserialise(item, 0, string.Empty, OUTPUT_DOCUMENT_SECTION, primary_metaSettings, parentKey);
        }

    }
}

/*
 * Keeps a SettingsModel in Cached and persists it as XML at one file path. The static constructor
 * builds one XmlSerializer for the type, shared by all instances. Load either deserialises the
 * file or creates a default model, and in both cases then calls Save. Save stamps the
 * application's assembly version into the model and rewrites the file. Save reads Cached, so Load
 * must run first.
 */
using Forms_Dispatcher.Models;
using Serilog;
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Threading.Tasks;
using System.Xml.Serialization;

namespace Forms_Dispatcher
{
    /// <summary>
    /// Load and save the settings model.
    /// </summary>
    public class SettingsManager
    {
        /// <summary>
        /// Gets the current cached properties of the class. See Load to
        /// refresh the settings from the file. To change a setting, change
        /// this property and then call Save(). Note: No lock is taken.
        /// </summary>
        /// <value>
        /// The cached and loaded settings.
        /// </value>
        public SettingsModel Cached { get; private set; }

        /// <summary>
        /// The Settings file path
        /// </summary>
        private readonly String _settingsFile;

        /// <summary>
        /// The settings serialiser
        /// </summary>
		private static readonly XmlSerializer Serialiser;

		static SettingsManager()
		{
            // Built once per process because constructing an XmlSerializer for a type is costly;
            // the attribute on getSerialiser flags its reliance on reflection, which trimming can
            // break.
            Serialiser = getSerialiser();
        }

        [RequiresUnreferencedCode("Calls System.Xml.Serialization.XmlSerializer.XmlSerializer(Type)")]
        static XmlSerializer getSerialiser()
        {
            return new XmlSerializer(typeof(SettingsModel));
        }

        /// <summary>
        /// Gets the logging object.
        /// </summary>
        private readonly ILogger _logger = Log.ForContext<SettingsManager>();

        /// <summary>
        /// Used to lock file operations.
        /// </summary>
        readonly object _lock = new object();

        /// <summary>
        /// Initializes a new instance of the <see cref="SettingsManager"/> class.
        /// </summary>
        /// <param name="path">The path of the user settings file.</param>
        /// <exception cref="System.ArgumentException">Path cannot be null or empty</exception>
        public SettingsManager(string path)
        {
            // Rejects null and empty paths at once; the pattern { Length: > 0 } fails on null as
            // well as on zero length.
            _settingsFile = path is { Length: > 0 } ? path : throw new ArgumentException("Path cannot be null or empty");
        }

        /// <summary>
        /// Load the settings from a file. If a settings file is not found,
        /// default values are created and saved.
        /// </summary>
        public async Task Load()
        {
            if (File.Exists(_settingsFile))
            {
                await loadFile(_settingsFile);
                _logger.Information("Loading settings from {path}", _settingsFile);

                // Saving right after loading rewrites the file in the serializer's format with the
                // current version.
                await Save();
            }
            else
            {
                _logger.Information("No settings file, or default settings exist. Creating from code");

                await createDefault();

                await Save();
            }
        }

        /// <summary>
        /// Save the cached settings to the file to persist.
        /// </summary>
        /// <returns>The task.</returns>
        /// <exception cref="System.IO.IOException">File is read only</exception>
        public async Task Save()
        {
            FileInfo file = new FileInfo(_settingsFile);
            // Checked first so the caller gets an IOException that names the read-only case.
            if (file.Exists && file.IsReadOnly)
            {
                _logger.Warning("Settings file {path} is read only", _settingsFile);
                throw new IOException("File is read only");
            }

            // FileMode.Create replaces any existing content; the stream is disposed when the
            // method ends.
            using var stream = file.Open(FileMode.Create);
            lock (Cached)
            {
                // If the assembly has no version, the model keeps its previous Version value.
                var version = typeof(App).Assembly.GetName().Version;
                if (version != null)
                    Cached.Version = version.ToString();

                Serialiser.Serialize(stream, Cached);
            }
        }

        private Task loadFile(string path)
        {
            var file = new FileInfo(path);

            // The stream closes when the method returns; the work runs synchronously and is done
            // before the returned task is handed back.
            using var stream = file.OpenRead();
            lock (_lock)
            {
                Cached = (SettingsModel)Serialiser.Deserialize(stream);
            }

            return Task.CompletedTask;
        }

        private async Task createDefault()
        {
            Cached = new SettingsModel();
        }
    }
}

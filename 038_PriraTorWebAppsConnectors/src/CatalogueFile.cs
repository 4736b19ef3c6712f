/*
 * Holds the integrations catalogue in memory and persists it as an indented JSON file. Load
 * replaces the in-memory entries with those read from disk. Refresh rebuilds them by scanning a
 * connectors folder with CatalogueBuilder and passes the current entries so unchanged assemblies
 * are not read again. Save writes the entries back sorted by file path, together with the build
 * number of the executing assembly. Load and Save log their failures instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using PriraTor.WebApps.Connectors.Models;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;

namespace PriraTor.WebApps.Connectors
{
    public class CatalogueFile
    {
        private readonly ILogger _logger;
        private readonly string _filePath;
        private readonly int _currentBuildVersion;
        /// <summary>
        /// Keys are file paths compared without regard to case, so paths that differ only in letter
        /// case count as one entry.
        /// </summary>
        private readonly Dictionary<string, AssemblyInfo> _assemblies = new Dictionary<string, AssemblyInfo>(StringComparer.CurrentCultureIgnoreCase);

        public IEnumerable<AssemblyInfo> Assemblies => _assemblies.Values;

        public CatalogueFile(string filePath, ILogger logger)
        {
            _logger = logger;
            _filePath = filePath;
            _currentBuildVersion = Assembly.GetExecutingAssembly().GetName().Version.Build;
        }

        public bool Load()
        {
            // Clearing first means a failed load leaves the catalogue empty, or holding only the
            // entries added before an exception.
            this.Clear();

            try
            {
                if (File.Exists(_filePath))
                {
                    _logger.LogInformation($"Reading integrations catalogue file '{_filePath}'");

                    using (var streamReader = File.OpenText(_filePath))
                    using (var jsonTextReader = new JsonTextReader(streamReader))
                    {
                        var document = new JsonSerializer().Deserialize<Catalogue>(jsonTextReader);
                        if (document == null)
                        {
                            _logger.LogWarning("Failed to load integrations catalogue file '{FilePath}'", _filePath);
                            return false;
                        }

                        if (document.Assemblies != null)
                        {
                            foreach (var assemblyInfo in document.Assemblies)
                            {
                                // Add throws on a repeated file path; the catch below handles it,
                                // so the load returns false and keeps the earlier entries.
                                this._assemblies.Add(assemblyInfo.FilePath, assemblyInfo);
                            }
                            // True is returned only when the file parsed and contained an
                            // assemblies list, even an empty one.
                            return true;
                        }
                    }
                }
                else
                {
                    _logger.LogInformation("Integrations catalogue file '{FilePath}' does not exist", _filePath);
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
            }

            // Reached for a missing file, a null assemblies list or any caught exception.
            return false;
        }

        public void Save()
        {
            try
            {
                _logger.LogInformation($"Saving integrations catalogue file '{_filePath}'");

                var assemblies = new List<AssemblyInfo>();
                // Entries are cloned before serialising, so the written snapshot is independent of
                // the live dictionary.
                assemblies.AddRange(this._assemblies.Values.Select(assembly => assembly.DeepClone()));

                var catalogue = new Catalogue
                {
                    BuildVersion = _currentBuildVersion,
                    Assemblies = assemblies.OrderBy(assembly => assembly.FilePath).ToList()    // NOTE: Assemblies must be sorted to reduce merge conflicts
                };

                var folderPath = Path.GetDirectoryName(_filePath);
                if (!Directory.Exists(folderPath))
                {
                    Directory.CreateDirectory(folderPath);
                }

                using (var streamWriter = File.CreateText(_filePath))
                using (var jsonTextWriter = new JsonTextWriter(streamWriter))
                {
                    var jsonSerializer = new JsonSerializer { Formatting = Formatting.Indented };
                    jsonSerializer.Serialize(jsonTextWriter, catalogue);
                }
            }
            catch (Exception ex)
            {
                // Errors are only logged, so callers get no signal that the file was not written.
                _logger.LogError(ex, ex.ToString());
            }
        }

        public void Refresh(string connectorsFolder)
        {
            // The live dictionary is handed to the builder as the previous catalogue, which is why
            // it is cleared only after Build returns.
            var builder = new CatalogueBuilder(_logger, connectorsFolder, _assemblies);
            var assemblies = builder.Build();

            this._assemblies.Clear();
            foreach (var assembly in assemblies.Values)
            {
                this._assemblies.Add(assembly.FilePath, assembly);
            }
        }

        public void Clear()
        {
            _assemblies.Clear();
        }
    }
}

/*
 * Scans a connectors folder and returns a fresh catalogue of connector assemblies, keyed by file
 * path without regard to case. Each subfolder is expected to hold a DLL named after it. An entry
 * from the previous catalogue is reused as a deep clone when the file's size and modified time are
 * unchanged. Otherwise the assembly is loaded into a temporary load context, its info is read and
 * the context is unloaded. Files that have disappeared drop out, and errors are logged rather than
 * thrown, so the result may be partial.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using PriraTor.WebApps.Connectors.Extensions;
using PriraTor.WebApps.Connectors.Models;
using Microsoft.Extensions.Logging;

namespace PriraTor.WebApps.Connectors
{
    internal class CatalogueBuilder
    {
        private readonly ILogger _logger;

        public string ConnectorsFolder { get; }

        public IReadOnlyDictionary<string, AssemblyInfo> CurrentCatalogue { get; }

        public CatalogueBuilder(ILogger logger, string connectorsFolder, IReadOnlyDictionary<string, AssemblyInfo> currentCatalogue)
        {
            _logger = logger;
            ConnectorsFolder = connectorsFolder;
            CurrentCatalogue = currentCatalogue;
        }

        public Dictionary<string, AssemblyInfo> Build()
        {
            var assemblies = new Dictionary<string, AssemblyInfo>(StringComparer.CurrentCultureIgnoreCase);

            try
            {
                if (!Directory.Exists(ConnectorsFolder))
                {
                    _logger.LogWarning($"Connectors folder '{ConnectorsFolder}' does not exist");
                    // A missing folder yields an empty catalogue, which CatalogueFile.Refresh then
                    // uses to replace all of its entries.
                    return assemblies;
                }

                // Example: subfolder 'Connectors/Foo' maps to 'Connectors/Foo/Foo.dll'; DLLs with
                // any other name in that subfolder are ignored.
                var filePaths = Directory.GetDirectories(ConnectorsFolder)
                                         .Select(folder => Path.Combine(folder, Path.GetFileName(folder) + ".dll"));

                foreach (var filePath in filePaths)
                {
                    try
                    {
                        var fileInfo = new FileInfo(filePath);

                        if (fileInfo.Exists)
                        {
                            // Avoid reading libraries that are not changed as it is slow process.
                            if (this.CurrentCatalogue.TryGetValue(filePath, out var existingAssemblyInfo))
                            {
                                // Both the size and the last-modified time must match, and a
                                // change in either forces a full read. The clone keeps the new
                                // catalogue from sharing objects with the old one.
                                if (fileInfo.Length == existingAssemblyInfo.FileSize && fileInfo.GetModifiedTime() == existingAssemblyInfo.LastModifiedDate)
                                {
                                    _logger.LogDebug($"Connector assembly '{filePath}' has not changed");
                                    assemblies[filePath] = existingAssemblyInfo.DeepClone();
                                    continue;
                                }
                                else
                                {
                                    _logger.LogInformation($"Connector assembly '{filePath}' has changed");
                                }
                            }

                            var loadContext = new ConnectorLoadContext(filePath, true);
                            try
                            {
                                var connectorAssembly = ConnectorAssembly.LoadFromFile(_logger, loadContext, filePath);

                                _logger.LogDebug("Reading assembly info");
                                assemblies[filePath] = connectorAssembly.ReadInfo();
                            }
                            finally
                            {
                                // Unload runs in finally, so the temporary context is released
                                // even when loading or ReadInfo throws.
                                loadContext.Unload();
                            }
                        }
                        else
                        {
                            _logger.LogWarning($"Ignoring missing library file '{filePath}'");
                        }
                    }
                    catch (ReflectionTypeLoadException ex)
                    {
                        _logger.LogError(ex, ex.ToString());
                        // Each individual type-load failure is logged in addition to the outer
                        // exception.
                        ex.LoaderExceptions?.ToList().ForEach(le => _logger.LogError(le, le.ToString()));
                    }
                    catch (Exception ex)
                    {
                        // Any other failure skips only this file, and the loop goes on with the
                        // next subfolder.
                        _logger.LogError(ex, ex.ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure while listing subfolders ends the scan but still returns the entries
                // gathered so far.
                _logger.LogError(ex, ex.ToString());
            }

            return assemblies;
        }
    }
}

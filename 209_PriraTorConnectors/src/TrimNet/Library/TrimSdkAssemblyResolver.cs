/*
 * Finds and loads the TRIM.SDK assembly when the runtime cannot locate it. Resolve has the shape
 * of an AssemblyResolve handler: for a TRIM.SDK request it walks the folders from
 * GetAssemblySearchFolders and loads the first TRIM.SDK.dll it finds. Folders are yielded lazily,
 * so the registry is read only when the application folder lacks the file.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace PriraTor.Connectors.TrimNet.Library
{
    // Content Manager SDK is not signed using a strong name then it's not shipped with the
    // full framework, in .NET Framework we can relay on Add-Reference but that's not present
    // in .NET Core so we must resolve it manually.
    internal sealed class TrimSdkAssemblyResolver
    {
        private readonly ILogger _logger;

        public TrimSdkAssemblyResolver(ILogger logger)
        {
            _logger = logger;
        }

        public Assembly? Resolve(object sender, ResolveEventArgs args)
        {
            // The trailing comma matches only a full display name whose simple name is exactly
            // TRIM.SDK. All other requests return null, so other resolvers or the normal load
            // failure apply.
            if (args.Name.StartsWith("TRIM.SDK,"))
            {
                _logger.LogDebug("Searching for TRIM.SDK assembly");

                foreach (var path in GetAssemblySearchFolders())
                {
                    var assembly_file = Path.Combine(path, "TRIM.SDK.dll");

                    if (File.Exists(assembly_file))
                    {
                        _logger.LogInformation("Loading assembly from {AssemblyPath}", assembly_file);

                        // The first file found is loaded and the search stops there; later folders
                        // are never checked.
                        return Assembly.LoadFrom(assembly_file);
                    }

                    _logger.LogDebug("Assembly not found at {AssemblyPath}", assembly_file);
                }
            }

            // Null tells the runtime this handler could not resolve the request.
            return null;
        }

        private IEnumerable<string> GetAssemblySearchFolders()
        {
            // Local directory first.
            yield return GetExecutingAssemblyDirectory();

            // The reference data path
            var hives = new[] { Registry.LocalMachine, Registry.CurrentUser };
            var registry_paths = new[] { @"SOFTWARE\QuabeVex\Content Manager\MSISettings", @"SOFTWARE\Hewlett-Packard\HP TRIM\MSISettings" };

            // Local machine is tried before current user, and within each hive the two registry
            // paths in listed order; a missing key or an empty INSTALLDIR value is skipped.
            foreach (var hive in hives)
            {
                foreach (var registry_path in registry_paths)
                {
                    var key = hive.OpenSubKey(registry_path);

                    if (key != null)
                    {
                        var path = key.GetValue("INSTALLDIR") as string;

                        if (!String.IsNullOrEmpty(path))
                        {
                            yield return path;
                        }
                    }
                }
            }
        }

        static string GetExecutingAssemblyDirectory()
        {
            var code_base = Assembly.GetExecutingAssembly().CodeBase;
            // CodeBase is a file URI, so LocalPath turns it into a filesystem path before its
            // directory is taken.
            var pathFromUri = new Uri(code_base).LocalPath;

            return Path.GetDirectoryName(pathFromUri);
        }

    }
}

/*
 * Lazily loads the module search definitions from ModuleSearches.json next to the executing
 * assembly and answers lookups from that in-memory list. The first call to FindById or List reads
 * and deserializes the whole file. Later calls reuse the cached array.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;

namespace PriraTor.Connectors.AuthorityAltitude.ModuleSearches
{
    internal sealed class ModuleSearchDefinitionsRepository
    {
        private const string FILE_NAME = "ModuleSearches.json";

        /// <summary>
        /// Null until the first successful load and never reset afterwards, so later edits to the
        /// file are not seen by this instance.
        /// </summary>
        private IReadOnlyList<ModuleSearchDefinition> _items;

        private void EnsureLoaded()
        {
            // Load (once) from Assembly directory
            if (_items == null)
            {
                string file_path = GetJsonFilePath();

                // A missing file makes File.OpenRead throw and leaves _items null, so the next
                // call tries to load again.
                _items = LoadFromJsonFile(file_path);
            }
        }

        private static ModuleSearchDefinition[] LoadFromJsonFile(string file_path)
        {
            using (FileStream file_stream = File.OpenRead(file_path))
            using (var streamReader = new StreamReader(file_stream))
            using (var jsonTextReader = new JsonTextReader(streamReader))
            {
                var json_serializer = JsonSerializer.CreateDefault();
                // A JSON null document becomes an empty array rather than null, which stops
                // EnsureLoaded from reloading the file on every call.
                return json_serializer.Deserialize<ModuleSearchDefinition[]>(jsonTextReader) ?? Array.Empty<ModuleSearchDefinition>();
            }
        }

        private static string GetJsonFilePath()
        {
            // Get working directory of the executing assembly
            var uri = new UriBuilder(Assembly.GetExecutingAssembly().CodeBase);
            // CodeBase is a file URI, so its path is unescaped before the directory is taken; for
            // example, %20 becomes a space.
            string working_directory = Path.GetDirectoryName(Uri.UnescapeDataString(uri.Path));

            string file_path = Path.Combine(working_directory, FILE_NAME);
            return file_path;
        }

        public ModuleSearchDefinition FindById(string id)
        {
            EnsureLoaded();
            // Ids compare case-insensitively, so "Cases" matches "cases". With duplicate ids the
            // first entry wins, and null is returned when nothing matches.
            return _items.FirstOrDefault(x => string.Equals(x.Id, id, StringComparison.InvariantCultureIgnoreCase));
        }

        public IEnumerable<ModuleSearchDefinition> List()
        {
            EnsureLoaded();
            // Returns the cached array itself, not a copy.
            return _items;
        }
    }
}

// Missing from the shipped part: the file store behind EmailTemplateService and HtmlTemplateService.
// Each template is a JSON file "{id}.json" in the service's template directory.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace PriraTor.WebApps.Util.Templates
{
    /// <summary>
    /// Keeps objects of type T as indented JSON, one file per id in a single directory. The idOf
    /// delegate supplies the id that names a template's file when it is saved.
    /// </summary>
    internal sealed class JsonTemplateFiles<T> where T : class
    {
        private readonly IFileSystem _fileSystem;
        private readonly string _directory;
        private readonly string _kind;
        private readonly Func<T, Guid> _idOf;

        public JsonTemplateFiles(IFileSystem fileSystem, string directory, string kind, Func<T, Guid> idOf)
        {
            _fileSystem = fileSystem;
            _directory = directory;
            _kind = kind;
            _idOf = idOf;
        }

        public T Load(Guid id)
        {
            var path = pathOf(id);
            // Gives null when no file exists for the id. A file whose JSON is null also yields
            // null.
            return _fileSystem.File.Exists(path) ? read(_fileSystem.File.ReadAllText(path)) : null;
        }

        public IEnumerable<T> List()
        {
            // A directory that does not exist lists as empty instead of throwing; Save creates the
            // directory later.
            if (!_fileSystem.Directory.Exists(_directory))
                return System.Linq.Enumerable.Empty<T>();

            // ToList reads and parses every file before returning, so a file that fails to parse
            // throws from List itself. Files that deserialize to null are dropped.
            return _fileSystem.Directory.GetFiles(_directory, "*.json")
                .Select(path => read(_fileSystem.File.ReadAllText(path)))
                .Where(template => template != null)
                .ToList();
        }

        public void Save(T template)
        {
            _fileSystem.Directory.CreateDirectory(_directory);
            // Overwrites any file already there for the same id, so saving inserts or replaces.
            _fileSystem.File.WriteAllText(pathOf(_idOf(template)), JsonConvert.SerializeObject(template, Formatting.Indented));
        }

        /// <summary>
        /// The template a file (the JSON of one template) holds.
        /// </summary>
        public async Task<T> Read(Stream file)
        {
            using var reader = new StreamReader(file);
            // Unlike Load, a stream that holds no template is an error, and the message names the
            // _kind.
            return read(await reader.ReadToEndAsync())
                   ?? throw new InvalidDataException($"The file holds no {_kind} template");
        }

        public void Delete(Guid id)
        {
            var path = pathOf(id);
            if (_fileSystem.File.Exists(path))
                _fileSystem.File.Delete(path);
        }

        /// <summary>
        /// Format D writes the hyphenated 36-character form of the id, so every id maps to one
        /// fixed file name.
        /// </summary>
        private string pathOf(Guid id) => _fileSystem.Path.Combine(_directory, $"{id:D}.json");

        private static T read(string json) => JsonConvert.DeserializeObject<T>(json);
    }
}

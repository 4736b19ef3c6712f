// Missing from the shipped part: the HTML templates that form share-link headers and footers and the
// HTML PDF generator load by id, and that the administration API lists, saves, uploads and deletes
// (089 registers HtmlTemplateService as IHtmlTemplateService). Each template is a JSON file "{id}.json"
// under ~/App_Data/Templates/HtmlTemplates/, as EmailTemplateService keeps the e-mail templates.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using PriraTor.WebApps.Util.Templates.Html.Models;

namespace PriraTor.WebApps.Util.Templates.Html
{
    public interface IHtmlTemplateService
    {
        /// <summary>
        /// The template with this id, or null when there is none.
        /// </summary>
        HtmlTemplate LoadTemplate(Guid id);

        Task<IEnumerable<HtmlTemplate>> GetTemplateList();

        Task SaveTemplate(HtmlTemplate template);

        /// <summary>
        /// Stores a template file (the JSON of one template) under its own id.
        /// </summary>
        Task UploadTemplate(Stream file);

        Task DeleteTemplate(Guid id);
    }

    public class HtmlTemplateService : IHtmlTemplateService
    {
        public const string TemplateDirectory = "~/App_Data/Templates/HtmlTemplates/";

        private readonly IFileSystem _fileSystem;

        public HtmlTemplateService(IFileSystem fileSystem)
        {
            _fileSystem = fileSystem;
        }

        public HtmlTemplate LoadTemplate(Guid id)
        {
            var path = pathOf(id);
            return _fileSystem.File.Exists(path) ? read(_fileSystem.File.ReadAllText(path)) : null;
        }

        public Task<IEnumerable<HtmlTemplate>> GetTemplateList()
        {
            if (!_fileSystem.Directory.Exists(TemplateDirectory))
                return Task.FromResult(System.Linq.Enumerable.Empty<HtmlTemplate>());

            var templates = _fileSystem.Directory.GetFiles(TemplateDirectory, "*.json")
                .Select(path => read(_fileSystem.File.ReadAllText(path)))
                .Where(template => template != null)
                .ToList();
            return Task.FromResult<IEnumerable<HtmlTemplate>>(templates);
        }

        public Task SaveTemplate(HtmlTemplate template)
        {
            template.Modified = DateTimeOffset.Now;
            _fileSystem.Directory.CreateDirectory(TemplateDirectory);
            _fileSystem.File.WriteAllText(pathOf(template.Id), JsonConvert.SerializeObject(template, Formatting.Indented));
            return Task.CompletedTask;
        }

        public async Task UploadTemplate(Stream file)
        {
            using var reader = new StreamReader(file);
            var template = read(await reader.ReadToEndAsync())
                           ?? throw new InvalidDataException("The file holds no HTML template");
            await SaveTemplate(template);
        }

        public Task DeleteTemplate(Guid id)
        {
            var path = pathOf(id);
            if (_fileSystem.File.Exists(path))
                _fileSystem.File.Delete(path);
            return Task.CompletedTask;
        }

        private string pathOf(Guid id) => _fileSystem.Path.Combine(TemplateDirectory, $"{id:D}.json");

        private static HtmlTemplate read(string json) => JsonConvert.DeserializeObject<HtmlTemplate>(json);
    }
}

namespace PriraTor.WebApps.Util.Templates.Html.Models
{
    public class HtmlTemplate
    {
        public Guid Id { get; set; } = Guid.NewGuid();
        public string Name { get; set; }
        public string Description { get; set; }
        public string Content { get; set; }
        public DateTimeOffset Created { get; set; } = DateTimeOffset.Now;
        public DateTimeOffset Modified { get; set; }
    }
}

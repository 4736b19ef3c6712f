// Missing from the shipped part: the e-mail templates that form notifications, form and indexing
// e-mail outputs and reports load by id, and that the administration API lists, saves, uploads and
// deletes (089 registers EmailTemplateService as IEmailTemplateService). Each template is a JSON
// file "{id}.json" under ~/App_Data/Templates/EmailTemplates/, where page import/export (017)
// reads and writes them.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using PriraTor.WebApps.Util.Templates.Email.Models;

namespace PriraTor.WebApps.Util.Templates.Email
{
    public interface IEmailTemplateService
    {
        /// <summary>
        /// The template with this id, or null when there is none.
        /// </summary>
        Task<EmailTemplate> LoadTemplate(Guid id);

        Task<IEnumerable<EmailTemplate>> GetTemplateList();

        Task SaveTemplate(EmailTemplate template);

        /// <summary>
        /// Stores a template file (the JSON of one template) under its own id.
        /// </summary>
        Task UploadTemplate(Stream file);

        Task DeleteTemplate(Guid id);
    }

    public class EmailTemplateService : IEmailTemplateService
    {
        public const string TemplateDirectory = "~/App_Data/Templates/EmailTemplates/";

        private readonly IFileSystem _fileSystem;

        public EmailTemplateService(IFileSystem fileSystem)
        {
            _fileSystem = fileSystem;
        }

        public Task<EmailTemplate> LoadTemplate(Guid id)
        {
            var path = pathOf(id);
            return Task.FromResult(_fileSystem.File.Exists(path) ? read(_fileSystem.File.ReadAllText(path)) : null);
        }

        public Task<IEnumerable<EmailTemplate>> GetTemplateList()
        {
            if (!_fileSystem.Directory.Exists(TemplateDirectory))
                return Task.FromResult(System.Linq.Enumerable.Empty<EmailTemplate>());

            var templates = _fileSystem.Directory.GetFiles(TemplateDirectory, "*.json")
                .Select(path => read(_fileSystem.File.ReadAllText(path)))
                .Where(template => template != null)
                .ToList();
            return Task.FromResult<IEnumerable<EmailTemplate>>(templates);
        }

        public Task SaveTemplate(EmailTemplate template)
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
                           ?? throw new InvalidDataException("The file holds no e-mail template");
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

        private static EmailTemplate read(string json) => JsonConvert.DeserializeObject<EmailTemplate>(json);
    }
}

namespace PriraTor.WebApps.Util.Templates.Email.Models
{
    public class EmailTemplate
    {
        public Guid Id { get; set; } = Guid.NewGuid();
        public string Name { get; set; }
        public string Description { get; set; }
        public string Content { get; set; }
        public DateTimeOffset Created { get; set; } = DateTimeOffset.Now;
        public DateTimeOffset Modified { get; set; }
    }
}

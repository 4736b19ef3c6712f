// Missing from the shipped part: the e-mail templates that form notifications, form and indexing
// e-mail outputs and reports load by id, and that the administration API lists, saves, uploads and
// deletes (089 registers EmailTemplateService as IEmailTemplateService). Each template is a JSON
// file "{id}.json" under ~/App_Data/Templates/EmailTemplates/, where page import/export (017)
// reads and writes them.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Threading.Tasks;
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

        private readonly JsonTemplateFiles<EmailTemplate> _files;

        public EmailTemplateService(IFileSystem fileSystem)
        {
            _files = new JsonTemplateFiles<EmailTemplate>(fileSystem, TemplateDirectory, "e-mail", template => template.Id);
        }

        public Task<EmailTemplate> LoadTemplate(Guid id) => Task.FromResult(_files.Load(id));

        public Task<IEnumerable<EmailTemplate>> GetTemplateList() => Task.FromResult(_files.List());

        public Task SaveTemplate(EmailTemplate template)
        {
            template.Modified = DateTimeOffset.Now;
            _files.Save(template);
            return Task.CompletedTask;
        }

        public async Task UploadTemplate(Stream file) => await SaveTemplate(await _files.Read(file));

        public Task DeleteTemplate(Guid id)
        {
            _files.Delete(id);
            return Task.CompletedTask;
        }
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

// Missing from the shipped part: the HTML templates that form share-link headers and footers and the
// HTML PDF generator load by id, and that the administration API lists, saves, uploads and deletes
// (089 registers HtmlTemplateService as IHtmlTemplateService). Each template is a JSON file "{id}.json"
// under ~/App_Data/Templates/HtmlTemplates/, as EmailTemplateService keeps the e-mail templates.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Threading.Tasks;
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

        private readonly JsonTemplateFiles<HtmlTemplate> _files;

        public HtmlTemplateService(IFileSystem fileSystem)
        {
            _files = new JsonTemplateFiles<HtmlTemplate>(fileSystem, TemplateDirectory, "HTML", template => template.Id);
        }

        public HtmlTemplate LoadTemplate(Guid id) => _files.Load(id);

        public Task<IEnumerable<HtmlTemplate>> GetTemplateList() => Task.FromResult(_files.List());

        public Task SaveTemplate(HtmlTemplate template)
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

using System;
using System.IO;

namespace PriraTor.WebApps.App.Forms.API.Models.Templates
{
    // Missing from the shipped part: written from the template handlers and FormTemplateProfile.

    /// <summary>
    /// A stored form template (FormTemplate) without its metadata, which it counts.
    /// </summary>
    public class FormTemplateModel
    {
        public Guid Id { get; set; }

        public string UserId { get; set; }

        public string UserDisplayName { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public bool AutoSubmit { get; set; }

        public int MetadataCount { get; set; }

        public DateTimeOffset Created { get; set; }

        public DateTimeOffset Modified { get; set; }
    }

    /// <summary>
    /// A template's file; disposing the response disposes the stream.
    /// </summary>
    public class DownloadTemplateResponse : IDisposable
    {
        public string TemplateName { get; set; }

        public Stream Data { get; set; }

        public void Dispose()
        {
            Data?.Dispose();
        }
    }
}

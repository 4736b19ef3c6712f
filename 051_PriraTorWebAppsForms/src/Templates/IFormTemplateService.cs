using System.IO;
using System.Threading.Tasks;
using System.Collections.Generic;
using PriraTor.WebApps.Metadata;

namespace PriraTor.WebApps.Forms.Templates;

/// <summary>
/// Service for interacting with application templates for applications.
///
/// Application templates are files that can be given to a user to create
/// an application with metadata already (partially) filled in.
/// </summary>
public interface IFormTemplateService
{
    /// <summary>
    /// Saves the given template, allowing for it to be returned
    /// when listing templates, as well as loaded.
    /// </summary>
    /// <param name="pageId">Id of the page this template belongs to</param>
    /// <param name="template">Template to save</param>
    Task SaveTemplate(string pageId, FormTemplate template);

    /// <summary>
    /// Loads an application template from storage.
    /// </summary>
    /// <param name="pageId">Id of the page this template belongs to</param>
    /// <param name="templateId">The identifier of the template</param>
    Task<FormTemplate> LoadTemplate(string pageId, System.Guid templateId);
    
    /// <summary>
    /// Updates metadata for a template
    /// </summary>
    /// <param name="pageId">Id of the page this template belongs to</param>
    /// <param name="templateId">The identifier of the template</param>
    /// <param name="metadata">The metadata to update</param>
    Task UpdateTemplateMetadata(string pageId, System.Guid templateId, IMetadataCollection metadata);
    
    /// <summary>
    /// Removes an application template, allowing it
    /// to no longer be returned when listing templates.
    /// </summary>
    /// <param name="pageId">Id of the page this template belongs to</param>
    /// <param name="templateId">Id of the template to delete</param>
    Task DeleteTemplate(string pageId, System.Guid templateId);

    /// <summary>
    /// Gets a collection of all templates (by metadata only)
    /// that have been saved on the Portal
    /// </summary>
    /// <param name="pageId">Id of the page this template belongs to</param>
    Task<IEnumerable<FormTemplate>> GetTemplateList(string pageId);

    /// <summary>
    /// Gets a stream to the template file.
    /// </summary>
    /// <param name="template">The template to download</param>
    Task<Stream> DownloadTemplate(FormTemplate template);

    /// <summary>
    /// Uploads a file to be saved as a new template, allowing it to be
    /// returned when calling <see cref="GetTemplateList"/>, as well as
    /// available for loading.
    /// </summary>
    /// <param name="pageId">Id of the page this template belongs to</param>
    /// <param name="template">File to save as a template</param>
    /// <param name="userId">Optional user id saving the template</param>
    Task<FormTemplate> UploadTemplate(string pageId, Stream template, string? userId = null);
}

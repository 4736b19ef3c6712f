using PriraTor.WebApps.Bundle;

namespace PriraTor.WebApps.Forms.Templates
{
    public interface ITemplateService
    {
        /// <summary>
        ///     Get a template by Id.
        /// </summary>
        Task<ITemplate?> Get(string pageId, Guid templateId, CancellationToken cancellationToken);

        /// <summary>
        ///     Over-write a template with new template contents.
        /// </summary>
        Task<ITemplate> Save(string pageId, Guid id, IBundle bundle, CancellationToken cancellationToken);

        /// <summary>
        ///     Permanently delete a template.
        /// </summary>
        Task Delete(string pageId, Guid id);

        /// <summary>
        ///     Create a new template.
        /// </summary>
        Task<ITemplate> Create(string pageId, IBundle bundle, CancellationToken cancellationToken,
            string? name = null);

        /// <summary>
        ///     Get all templates for a page.
        /// </summary>
        Task<IEnumerable<ITemplate>> GetAll(string pageId, CancellationToken cancellationToken);
    }
}

/*
 * Fetches document types through the cached repository and hands back only those that are enabled
 * and that the user can see. GetById and FindByName return one type and throw when it is disabled
 * or hidden. GetViewable logs and skips such types and keeps the rest in input order. ClearCache
 * forwards to the repository's cache reset.
 */
using PriraTor.Connectors.ObjectiveWebTalkPlus.Ralrotro.Exceptions;
using PriraTor.Connectors.ObjectiveWebTalkPlus.Ralrotro.Repositories;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Ralrotro.Services;

internal class DocumentTypeService
{
    private readonly ILogger _logger;
    private readonly CachedDocumentTypeRepository _repository;

    public DocumentTypeService(ILogger logger, CachedDocumentTypeRepository repository)
    {
        _logger = logger;
        _repository = repository;
    }

    public async Task<DocumentType> GetById(string id)
    {
        var document_type = await _repository.GetById(id).ConfigureAwait(false);

        return EnsureValid(document_type);
    }

    public async Task<DocumentType> FindByName(string name)
    {
        var document_types = await _repository.FindByName(name).ConfigureAwait(false);

        // FindByName needs exactly one match, so callers never get an arbitrary pick. Zero results
        // throws DocumentTypeNotFoundException, and two or more throws
        // AmbiguousDocumentTypesFoundException.
        switch (document_types.Count)
        {
            case 0:
                throw new DocumentTypeNotFoundException(name);

            case 1:
                return EnsureValid(document_types.First());

            default:
                throw new AmbiguousDocumentTypesFoundException(name);
        }
    }

    /// <summary>
    /// Unlike GetById, this never throws for disabled or hidden types. Ids are fetched one at a
    /// time in sequence, and an id repeated in the input is fetched and added again.
    /// </summary>
    public async Task<IReadOnlyList<DocumentType>> GetViewable(IEnumerable<string> document_type_ids)
    {
        var document_types = new List<DocumentType>();

        foreach (var document_type_id in document_type_ids)
        {
            var found_document_type = await _repository.GetById(document_type_id).ConfigureAwait(false);

            // Disabled is tested first, so a type that is both disabled and hidden logs only the
            // disabled warning.
            if (found_document_type.IsDisabled)
			{
				_logger.LogWarning("Document type is disabled. Id={Id}", document_type_id);
			}
			else if (!found_document_type.CanUserSee)
			{
				_logger.LogWarning("User has insuffient privileges to see document type. Id={Id}", document_type_id);
			}
            else
            {
                document_types.Add(found_document_type);
            }
        }

        return document_types;
    }

    /// <summary>
    /// Disabled is checked before visibility, so a type that fails both raises
    /// ObjectDisabledException. Each failure logs a warning before throwing.
    /// </summary>
    private DocumentType EnsureValid(DocumentType document_type)
    {
        if (document_type.IsDisabled)
        {
            _logger.LogWarning("Document type is disabled. Id={Id}", document_type.Id);

            throw new ObjectDisabledException(document_type);
        }

        if (!document_type.CanUserSee)
        {
            _logger.LogWarning("User has insufficient privileges to see document type. Id={Id}", document_type.Id);

            throw new InsufficientSeePermissionsException(document_type);
        }

        return document_type;
    }

    public void ClearCache()
    {
        _repository.ClearCache();
    }
}

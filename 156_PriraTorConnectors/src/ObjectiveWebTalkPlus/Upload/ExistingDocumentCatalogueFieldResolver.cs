/*
 * Resolves a catalogue field for an existing document. When a catalogue name is given it uses the
 * base lookup; otherwise it searches the catalogues already populated on the document for a field
 * with that name.
 */
using PriraTor.ObjectiveEcmApi.Models.Responses;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Upload;

internal class ExistingDocumentCatalogueFieldResolver : CatalogueFieldResolver
{
    private readonly ObjectCatalogueValuesProvider _objectCatalogueValuesProvider;
    
    public ExistingDocumentCatalogueFieldResolver(ILogger logger, CatalogueRepository catalogue_repository, ObjectCatalogueValuesProvider object_catalogue_values_provider) : base(logger, catalogue_repository)
    {
        _objectCatalogueValuesProvider = object_catalogue_values_provider;
    }

    public override Task<CatalogueFieldReference> FindByName(string catalogue_name, string field_name)
    {
        // Catalog value name was already specified...
        if (string.IsNullOrEmpty(catalogue_name) == false)
            return base.FindByName(catalogue_name, field_name);

        // No catalog name was specified - we need to search for fields that have already been populated on the
        // existing document...
        return this.FindInExistingDocumentCatalogues(field_name);
    }

    /// <summary>
    /// Loads the document's catalogue values, then fetches the catalogue for each one and looks for
    /// a field view whose name matches field_name, ignoring case under the current culture. The
    /// first catalogue with a match, in the provider's order, wins. If none matches, or the
    /// document has no catalogue values, a plain Exception is thrown. Each catalogue is fetched
    /// through the repository as the loop reaches it.
    /// </summary>
    private async Task<CatalogueFieldReference> FindInExistingDocumentCatalogues(string field_name)
    {
        var catalogue_values = await _objectCatalogueValuesProvider.GetCatalogueValues().ConfigureAwait(false);
            
        this.Logger.LogInformation("Resolving catalogue id for field {0}", field_name);

        foreach (ResponseCatalogueValue next_catalogue_value in catalogue_values)
        {
            string catalogue_id = next_catalogue_value.Catalogue.Id;
            var    catalogue    = await this.CatalogueRepository.GetCatalogueById(catalogue_id).ConfigureAwait(false);
  
            this.Logger.LogDebug("Searching fields of catalogue id " + catalogue_id);

            var field_view = catalogue.FieldViews.FirstOrDefault(f => string.Equals(f.Name, field_name, StringComparison.CurrentCultureIgnoreCase));

            if (field_view != null)
            {
                this.Logger.LogInformation("Matched field to catalogue id {0}", catalogue_id);

                return new CatalogueFieldReference(catalogue_id, field_view.Field.Id);
            }
        }

        throw new Exception("Unable to resolve catalogue id for field " + field_name);
    }
}

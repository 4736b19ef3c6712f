/*
 * Turns a catalogue name and a field name into the pair of ids held by CatalogueFieldReference.
 * The catalogue comes from CatalogueRepository. The field is the first field view whose Name
 * matches, ignoring case, and a missing field throws. FindByName is virtual and the members are
 * protected, so subclasses can replace the lookup.
 */
using PriraTor.ObjectiveEcmApi.Models.Responses;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Upload
{
    internal class CatalogueFieldResolver
    {
        protected readonly ILogger Logger;
        protected readonly CatalogueRepository CatalogueRepository;

        public CatalogueFieldResolver(ILogger logger, CatalogueRepository catalogue_repository)
        {
            Logger = logger;
            CatalogueRepository = catalogue_repository;
        }

        public virtual async Task<CatalogueFieldReference> FindByName(string catalogue_name, string field_name)
        {
            ResponseCatalogue response = await CatalogueRepository.GetCatalogueByName(catalogue_name).ConfigureAwait(false);
            Logger.LogDebug("Found catalogue id " + response.Id);

            // The field id returned below is taken from field.Field, not from the view itself.
            ResponseFieldView field = response.FieldViews.FirstOrDefault(f => string.Equals(f.Name, field_name, StringComparison.CurrentCultureIgnoreCase)) ??
                                      throw new Exception("Could not find field by name '" + field_name + "'. CatalogueId=" + response.Id);

            Logger.LogDebug("Found field id " + field.Field.Id);

            return new CatalogueFieldReference(response.Id, field.Field.Id);
        }
    }
}

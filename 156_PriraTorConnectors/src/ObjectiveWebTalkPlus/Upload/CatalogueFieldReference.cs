/*
 * Immutable pair of a catalogue id and a field id, both set once in the constructor.
 */
namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Upload
{
    public class CatalogueFieldReference
    {
        public string CatalogueId { get; }
        public string FieldId { get; }

        public CatalogueFieldReference(string catalogue_id, string field_id)
        {
            CatalogueId = catalogue_id;
            FieldId = field_id;
        }
    }
}

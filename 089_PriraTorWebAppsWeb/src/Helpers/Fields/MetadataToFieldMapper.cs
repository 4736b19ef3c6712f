// Written for the build: the field mapper MvcModule registers as IMetadataToFieldMapper, which the forms and
// indexing handlers use to turn configured fields into the field models they show. Each field gets the model its
// own factory builds (ItemMetadataFieldFactory); the metadata item named by the field, where there is one, gives its
// value; then the Vue transformers fill in the rule dependencies and runtime values.
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Values;
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Web.Helpers.Fields.IMF;
using PriraTor.WebApps.Web.Helpers.Fields.Transformers;
using PriraTor.WebApps.Web.Models.Shared.Fields;

namespace PriraTor.WebApps.Web.Helpers.Fields;

internal class MetadataToFieldMapper : IMetadataToFieldMapper
{
    private readonly ItemMetadataFieldFactory _factory;
    private readonly VueFieldTransformer _vueFieldTransformer;
    private readonly VueFieldMetadataTransformer _vueFieldMetadataTransformer;

    public MetadataToFieldMapper(ItemMetadataFieldFactory factory, VueFieldTransformer vueFieldTransformer,
        VueFieldMetadataTransformer vueFieldMetadataTransformer)
    {
        _factory = factory;
        _vueFieldTransformer = vueFieldTransformer;
        _vueFieldMetadataTransformer = vueFieldMetadataTransformer;
    }

    public IEnumerable<ItemMetaDataField> Translate(IEnumerable<Field> fields, IFilterContext? filter = null,
        IReadOnlyMetadataCollection? metadata = null)
    {
        return (fields ?? Enumerable.Empty<Field>())
            .Select(field => Translate(field, filter, metadata?.FirstOrDefault(m => m.Id == field.FieldName), metadata))
            .ToList();
    }

    public ItemMetaDataField Translate(Field field, IFilterContext? filter = null, IMetaDataItem? metadata = null,
        IReadOnlyMetadataCollection? metadataCollection = null)
    {
        var imf = _factory.Create(field, filter);
        if (metadata is SingleMetadataItem single)
        {
            imf.FieldValue = single.Value;
        }

        _vueFieldTransformer.Transform(imf, filter);
        _vueFieldMetadataTransformer.Transform(imf, filter);
        return imf;
    }
}

/*
 * Turns posted form pairs into a metadata collection. The form and a field list go to the injected
 * factory delegate, which builds a field collection, and the result converter then parses values
 * from that collection. With includeUnmatched, the field list is rebuilt from the form keys. Each
 * key is looked up among the top-level fields, then among grid columns, then among the fields and
 * grid columns inside page separators. A key that matches nothing falls back to an UnknownField.
 */
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Seedwork.API.Utilities;
using PriraTor.WebApps.Web.Models.Shared.Fields.Results;
using PriraTor.WebApps.Web.Models.Shared.Fields.Translators;
using Microsoft.Extensions.Primitives;
using static PriraTor.WebApps.Web.Models.Shared.Fields.Translators.MvcFormFieldCollectionProxy;

namespace PriraTor.WebApps.Web.Helpers.Fields;

internal class FormMetadataFactory : IFormMetadataFactory {
    private readonly Factory _fieldCollectionFactory;
    private readonly IFieldResultConverter _resultConverter;

    public FormMetadataFactory(Factory fieldCollectionFactory, IFieldResultConverter resultConverter) {
        _fieldCollectionFactory = fieldCollectionFactory;
        _resultConverter = resultConverter;
    }

    public async Task<IMetadataCollection> From(
        IEnumerable<KeyValuePair<string, StringValues>> form,
        IEnumerable<Field> fields,
        CancellationToken cancellationToken,
        bool includeUnmatched = false) {
        // The list is materialized once, so the factory and the converter see the same sequence.
        // With includeUnmatched, the list follows form order with one entry per form key, so
        // declared fields that are absent from the form are dropped.
        var fieldsList = (includeUnmatched ? getFields(fields, form) : fields).ToList();
        var collection = _fieldCollectionFactory(form, fieldsList);

        var metadata = await _resultConverter.ParseFieldResults(collection, fieldsList, cancellationToken);

        return metadata;
    }

    private static IEnumerable<Field> getFields(IEnumerable<Field> fields, IEnumerable<KeyValuePair<string, StringValues>> form) {
        var enumerated = fields.ToList();

        return form.Select(pair => {
            var (key, _) = pair;
            // The first field with a matching name wins, so among duplicate names the earliest is
            // kept.
            Field field = enumerated.FirstOrDefault(f => f.FieldName == key);
            if (field == null) {
                foreach (IGridField gf in fields.OfType<IGridField>()) {
                    var gridField = gf.Columns.FirstOrDefault(f => f.FieldName == key);
                    if (gridField != null) {
                        field = gridField;
                        break;
                    }
                }
            }

            if (field == null) {
                // Inside each separator, its direct fields are checked before its grid columns.
                // The outer break stops at the first separator that yields a match.
                foreach (PageSeperator ps in fields.OfType<PageSeperator>()) {
                    var pageSeparatorField = ps.Fields.FirstOrDefault(f => f.FieldName == key);
                    if (pageSeparatorField != null) {
                        field = pageSeparatorField;
                        break;
                    }

                    foreach (IGridField gf in ps.Fields.OfType<IGridField>()) {
                        var gridField = gf.Columns.FirstOrDefault(f => f.FieldName == key);
                        if (gridField != null) {
                            field = gridField;
                            break;
                        }
                    }

                    if (field != null) {
                        break;
                    }
                }
            }

            // Unmatched keys still produce an entry, so every posted value reaches the converter.
            return field ?? new UnknownField(key);
        });
    }
}

/*
 * Parses one posted grid field into a CollectionMetadataItem by reusing the general field result
 * converter. It wraps the single form entry and its field in a form-collection proxy built by the
 * injected factory, then runs ParseFieldResults on it. It returns the first parsed item if that
 * item is a collection, and otherwise an empty item named after the field.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Values;
using PriraTor.WebApps.Web.Models.Shared.Fields.Translators;
using Microsoft.Extensions.Primitives;

namespace PriraTor.WebApps.Web.Models.Shared.Fields.Results;

public class FieldGridResultConverter( IFieldResultConverter resultConverter, MvcFormFieldCollectionProxy.Factory mvcFormFieldCollectionProxy ) : IFieldGridResultConverter
{
    private readonly IFieldResultConverter _resultConverter = resultConverter;
    private readonly MvcFormFieldCollectionProxy.Factory _mvcFormFieldCollectionProxy = mvcFormFieldCollectionProxy;

    public async Task<CollectionMetadataItem> parseGrid( KeyValuePair<string, StringValues> value, IGridField field )
    {
        // This cast throws InvalidCastException if the grid field isn't also a Field.
        Field[] fields = new Field[] { (Field)field };
        // The proxy sees only this one key/value pair, so the converter parses just this grid.
        MvcFormFieldCollectionProxy fieldCollection = _mvcFormFieldCollectionProxy( new[] { value }, fields );
        IMetadataCollection result = await _resultConverter.ParseFieldResults( fieldCollection, fields );
        // Null, empty, or a first item that isn't a collection all fall through to the fallback
        // below.
        if( result != null && result.Any( ) && result.First() is CollectionMetadataItem collection ) return collection;
        // The fallback uses the field name with a null value, so callers get an item rather than
        // null.
        return new CollectionMetadataItem( field.FieldName, null );
    }
}

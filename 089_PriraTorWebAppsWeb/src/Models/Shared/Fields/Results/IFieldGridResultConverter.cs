/*
 * Asynchronously parses one key with its StringValues into a CollectionMetadataItem for the given
 * grid field.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Metadata.Values;
using Microsoft.Extensions.Primitives;

namespace PriraTor.WebApps.Web.Models.Shared.Fields.Results
{
    public interface IFieldGridResultConverter
    {
        Task<CollectionMetadataItem> parseGrid(KeyValuePair<string, StringValues> value, IGridField field);
    }
}

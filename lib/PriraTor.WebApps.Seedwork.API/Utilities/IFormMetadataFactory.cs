using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Primitives;
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Metadata;

namespace PriraTor.WebApps.Seedwork.API.Utilities
{
    /// <summary>
    /// Turns posted form values into metadata by the page's fields (089's FormMetadataFactory).
    /// </summary>
    public interface IFormMetadataFactory
    {
        Task<IMetadataCollection> From(
            IEnumerable<KeyValuePair<string, StringValues>> form,
            IEnumerable<Field> fields,
            CancellationToken cancellationToken,
            bool includeUnmatched = false);
    }
}

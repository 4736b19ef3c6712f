/*
 * Turns field results into a metadata collection against the given field definitions. Implementers
 * supply the cancellable overload, and the default two-argument overload forwards with
 * CancellationToken.None, so calls through it cannot be cancelled.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Metadata;

namespace PriraTor.WebApps.Web.Models.Shared.Fields.Results {
  public interface IFieldResultConverter {
    Task<IMetadataCollection> ParseFieldResults(
      IEnumerable<IFieldResult> results,
      IEnumerable<Field>        fields,
      CancellationToken         ct
    );

    // The grid converter calls it without a token.
    Task<IMetadataCollection> ParseFieldResults(IEnumerable<IFieldResult> results, IEnumerable<Field> fields)
      => ParseFieldResults(results, fields, CancellationToken.None);
  }
}

using PriraTor.ObjectiveEcmApi.Models.Responses;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Import;

/// <summary>
/// Manages the handling of a Objective document once it has been downloaded locally for unblocking it from the API server
/// </summary>
public interface IDocumentImportHandler
{
    /// <summary>
    /// Executes the block removal process.
    /// </summary>
    /// <param name="document_info">The <see cref="ResponseEDocument"/> associated with the downloaded document</param>
    /// <param name="progress">A progress flag</param>
    /// <param name="cancellation_token">Required for cancelling the import operation</param>
    Task ExecuteAsync (ResponseEDocument document_info, IProgress<int> progress, CancellationToken cancellation_token = default);
}

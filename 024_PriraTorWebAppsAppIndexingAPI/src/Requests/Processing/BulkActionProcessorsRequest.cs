/*
 * Wraps a bulk processor action model in a MediatR request with no response value; the matching
 * handler reads the model from ProcessorModel.
 */
using PriraTor.WebApps.App.Indexing.API.Models.Processing;
using MediatR;
using Model = PriraTor.WebApps.App.Indexing.API.Models.Processing;

namespace PriraTor.WebApps.App.Indexing.API.Requests.Processing
{
    public class BulkActionProcessorsRequest : IRequest
    {
        public BulkActionProcessorsModel ProcessorModel { get; set; }

        public BulkActionProcessorsRequest(BulkActionProcessorsModel processors)
        {
            ProcessorModel = processors;
        }
    }
}

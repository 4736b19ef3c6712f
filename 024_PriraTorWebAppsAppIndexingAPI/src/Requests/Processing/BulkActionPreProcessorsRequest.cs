/*
 * Wraps a bulk pre-processor action model in a MediatR request with no response value; the
 * matching handler reads the model from PreProcessorModel.
 */
using PriraTor.WebApps.App.Indexing.API.Models.Processing;
using MediatR;
using Model = PriraTor.WebApps.App.Indexing.API.Models.Processing;

namespace PriraTor.WebApps.App.Indexing.API.Requests.Processing
{
    public class BulkActionPreProcessorsRequest : IRequest
    {
        public BulkActionPreProcessorsModel PreProcessorModel { get; set; }

        public BulkActionPreProcessorsRequest(BulkActionPreProcessorsModel preProcessors)
        {
            PreProcessorModel = preProcessors;
        }
    }
}

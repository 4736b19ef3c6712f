/*
 * Answers a parameterless MediatR request with every scan profile from IScanProfileService, as an
 * array.
 */
using PriraTor.WebApps.Administration.Infrastructure.Models.ScanProfiles;
using PriraTor.WebApps.Feature.ScanProfiles;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Features.CaptureDevices;

public static class GetProfiles
{
    public class Request : IRequest<ScanProfile[]>
    {
        public Request()
        {
        }
    }

    public class Handler : IRequestHandler<Request, ScanProfile[]>
    {
        private readonly IScanProfileService _service;

        public Handler(IScanProfileService service)
        {
            _service = service;
        }

        public Task<ScanProfile[]> Handle(Request request, CancellationToken cancellationToken)
        {
            // The service call runs synchronously, and Task.FromResult only wraps the materialised
            // array, so the cancellation token is not observed.
            return Task.FromResult(_service.GetScanProfiles().ToArray());
        }
    }
}

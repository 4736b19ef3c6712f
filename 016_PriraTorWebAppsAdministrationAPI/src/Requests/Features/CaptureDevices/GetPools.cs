/*
 * Builds the capture pool summary by sending GetPoolsQuery through MediatR and projecting each
 * returned throughput pool into a CapturePool. Each CapturePool carries the pool's id, quota,
 * consumed amount, expiry and an expired flag.
 */
using PriraTor.WebApps.Administration.API.Models.Features.CaptureDevices;
using PriraTor.WebApps.Capture.Throughput;
using PriraTor.WebApps.Capture.Throughput.Queries;
using PriraTor.WebApps.License;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Features.CaptureDevices;

public static class GetPools
{
    public class Request : IRequest<CapturePools>
    {
        public bool Expired { get; }

        public Request(bool expired = false)
        {
            Expired = expired;
        }

    }

    public class Handler : IRequestHandler<Request, CapturePools>
    {
        private readonly IMediator _mediator;
        private readonly ILicenseManager _licenseManager;

        public Handler(IMediator mediator, ILicenseManager licenseManager)
        {
            _mediator = mediator;
            _licenseManager = licenseManager;
        }

        public async Task<CapturePools> Handle(Request request, CancellationToken cancellationToken)
        {
            return new()
            {
                IncludesExpired = false,
                Pools = await getPools()
            };
        }

        private async Task<CapturePool[]> getPools()
        {
            var pools = await _mediator.Send(new GetPoolsQuery());
            // Pools map one-to-one. Used comes from Usage.Consumed, and Id is cast explicitly to
            // Guid.
            return pools.Select(pool => new CapturePool()
            {
                Id = (Guid)pool.Id,
                Quota = pool.Usage.Quota,
                Expired = hasExpired(pool),
                Expiry = pool.Expiry,
                Used = pool.Usage.Consumed
            }).ToArray();
        }

        private bool hasExpired(IThroughputPool pool)
        {
            // The comparison uses local current time and is strict: an expiry one second in the
            // past yields true, while an expiry exactly equal to now yields false.
            if (pool.Expiry < DateTime.Now)
            {
                return true;
            }

            return false;
        }
    }
}

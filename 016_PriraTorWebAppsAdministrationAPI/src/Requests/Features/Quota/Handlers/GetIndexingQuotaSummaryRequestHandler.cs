/*
 * Answers an indexing pool summary query. It takes either the expired or the active pools from the
 * facade, filters them by the optional cut-off, sorts them by expiry, skips and takes a page
 * capped at 20, and maps the page to response models. Each model's Active flag is set by comparing
 * its expiry with the license's indexing quota expiry. The mapping setup is static and shared by
 * every instance.
 */
using AutoMapper;
using MediatR;
using PriraTor.WebApps.Administration.API.Models.Features.Quota;
using PriraTor.WebApps.Indexing.Throughput;
using PriraTor.WebApps.License;
using NodaTime;

namespace PriraTor.WebApps.Administration.API.Requests.Features.Quota.Handlers
{
    public class GetIndexingQuotaSummaryRequestHandler
        : IRequestHandler<GetIndexingQuotaSummaryRequest, IndexingPoolSummary[]>
    {
        private readonly IQuotaFacade _facade;
        private readonly ILicenseManager _licenseManager;
        /// <summary>
        /// Created once on first use of the type, mapping TotalQuota to Total and UsedQuota to
        /// Used.
        /// </summary>
        private static readonly IMapper Mapper = createMapper();

        private static IMapper createMapper()
        {
            var config = new MapperConfiguration(expression =>
            {
                expression.CreateMap<WebApps.Indexing.Throughput.Queries.IPoolSummary, IndexingPoolSummary>()
                    .ForMember(summary => summary.Total, exp => exp.MapFrom(summary => summary.TotalQuota))
                    .ForMember(summary => summary.Used, exp => exp.MapFrom(summary => summary.UsedQuota));

                // Turns each NodaTime date into a midnight DateTime of unspecified kind.
                expression.CreateMap<LocalDate, DateTime>().ConvertUsing(date => date.ToDateTimeUnspecified());
            });

            return config.CreateMapper();
        }

        public GetIndexingQuotaSummaryRequestHandler(IQuotaFacade facade, ILicenseManager licenseManager)
        {
            _facade = facade;
            _licenseManager = licenseManager;
        }

        public async Task<IndexingPoolSummary[]> Handle(
            GetIndexingQuotaSummaryRequest request, CancellationToken cancellationToken)
        {
            var pools = await getPools(request);

            var responseModels = Mapper.Map<IndexingPoolSummary[]>(pools);

            // The test is an exact equality, so every pool on the page that expires on the license
            // date is marked active, and none is when no pool on the page matches that date.
            foreach (var responseModel in responseModels)
            {
                // Use license indexing quota expiry to determine active pool
                responseModel.Active = responseModel.Expiry == _licenseManager.LicenseQuota.IndexingQuotaExpiry;
            }

            return responseModels;
        }

        private async Task<IEnumerable<WebApps.Indexing.Throughput.Queries.IPoolSummary>> getPools(GetIndexingQuotaSummaryRequest request)
        {
            // The Expired flag chooses the source set before any filtering or paging.
            var pools = request.Expired ? await _facade.ExpiredPools() : await _facade.ActivePools();

            if (request.Since.HasValue)
            {
                pools = pools.Where(p => p.Expiry > request.Since.Value);
            }

            // Sorting before paging keeps pages in ascending expiry order.
            pools = pools.OrderBy(summary => summary.Expiry);
            // A negative Skip acts like 0; Skip 40 with Take 10 returns the sorted pools 41 to 50.
            pools = pools.Skip(request.Skip);
            // Take 0 or above 20 yields up to 20.
            pools = pools.Take(request.Take > 0 && request.Take <= 20 ? request.Take : 20);

            // Returned as a deferred sequence, which is evaluated when Handle maps it.
            return pools;
        }
    }
}

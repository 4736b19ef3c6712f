/*
 * Answers a forms pool summary query. It reads either the expired or the active pools, drops those
 * not expiring after the optional cut-off, orders the rest by expiry and returns one page of at
 * most 20. Each page entry is mapped to a response model and flagged active when its expiry
 * matches the license's forms quota expiry. The shared static mapper renames the total and used
 * quota fields and converts the expiry dates.
 */
using AutoMapper;
using MediatR;
using PriraTor.WebApps.Administration.API.Models.Features.Quota;
using PriraTor.WebApps.Forms.Throughput;
using PriraTor.WebApps.License;
using NodaTime;

namespace PriraTor.WebApps.Administration.API.Requests.Features.Quota.Handlers
{
    public class GetFormsQuotaSummaryRequestHandler : IRequestHandler<GetFormsQuotaSummaryRequest, FormsPoolSummary[]>
    {
        private readonly IQuotaFacade _facade;
        private readonly ILicenseManager _licenseManager;
        /// <summary>
        /// Built once for the type; only the pool map and the date conversion below are configured.
        /// </summary>
        private static readonly IMapper Mapper = createMapper();

        private static IMapper createMapper()
        {
            var config = new MapperConfiguration(expression =>
            {
                expression.CreateMap<Forms.Throughput.Queries.IPoolSummary, FormsPoolSummary>()
                    .ForMember(summary => summary.Total, exp => exp.MapFrom(summary => summary.TotalQuota))
                    .ForMember(summary => summary.Used, exp => exp.MapFrom(summary => summary.UsedQuota));

                // Converts the NodaTime expiry to a DateTime at midnight with an unspecified kind,
                // so it can be compared directly with the license expiry in Handle.
                expression.CreateMap<LocalDate, DateTime>().ConvertUsing(date => date.ToDateTimeUnspecified());
            });

            return config.CreateMapper();
        }

        public GetFormsQuotaSummaryRequestHandler(IQuotaFacade facade, ILicenseManager licenseManager)
        {
            _facade = facade;
            _licenseManager = licenseManager;
        }

        public async Task<FormsPoolSummary[]> Handle(GetFormsQuotaSummaryRequest request, CancellationToken cancellationToken)
        {
            var pools = await getPools(request);

            var responseModels = Mapper.Map<FormsPoolSummary[]>(pools);

            foreach (var responseModel in responseModels)
            {
                // Assume only the most-recently expiring forms pool is the active one; this is also a rough recreation of the forms quota excess
                // algorithms done elsewhere in the back-end
                responseModel.Active = responseModel.Expiry == _licenseManager.LicenseQuota.FormsQuotaExpiry;
            }

            return responseModels;
        }

        private async Task<IEnumerable<Forms.Throughput.Queries.IPoolSummary>> getPools(GetFormsQuotaSummaryRequest request)
        {
            // Only one of the two facade calls runs for each request, chosen by Expired.
            var pools = request.Expired ? await _facade.ExpiredPools() : await _facade.ActivePools();

            if (request.Since.HasValue)
            {
                pools = pools.Where(p => p.Expiry > request.Since.Value);
            }

            // Earliest expiry first, so page one holds the soonest-expiring pools.
            pools = pools.OrderBy(summary => summary.Expiry);
            // With Skip 10 and Take 5, the result is the sorted pools 11 to 15; a negative Skip
            // acts like 0.
            pools = pools.Skip(request.Skip);
            // Take 0 or above 20 yields up to 20.
            pools = pools.Take(request.Take > 0 && request.Take <= 20 ? request.Take : 20);

            // Nothing is evaluated yet; the mapping in Handle enumerates the sequence.
            return pools;
        }
    }
}

/*
 * Answers an app credit pool summary query. It fetches either the expired or the active pools from
 * the facade, keeps those expiring after the optional cut-off, sorts them by expiry and pages
 * them, then maps each one to a response model. A pool is marked active when its expiry equals the
 * license's app credit quota expiry. The mapper is built once for the type and shared by all
 * handler instances.
 */
using AutoMapper;
using MediatR;
using PriraTor.WebApps.Administration.API.Models.Features.Quota;
using PriraTor.WebApps.AppCredit.Throughput;
using PriraTor.WebApps.License;
using NodaTime;

namespace PriraTor.WebApps.Administration.API.Requests.Features.Quota.Handlers
{
    public class GetAppCreditQuotaSummaryRequestHandler : IRequestHandler<GetAppCreditQuotaSummaryRequest, AppCreditPoolSummary[]>
    {
        private readonly IAppCreditQuotaFacade _facade;
        private readonly ILicenseManager _licenseManager;
        /// <summary>
        /// Static, so the configuration is built once when the type is first used and not once per
        /// request.
        /// </summary>
        private static readonly IMapper Mapper = createMapper();

        private static IMapper createMapper()
        {
            var config = new MapperConfiguration(expression =>
            {
                expression.CreateMap<AppCredit.Throughput.Queries.IPoolSummary, AppCreditPoolSummary>()
                .ForMember(summary => summary.Total, exp => exp.MapFrom(summary => summary.TotalQuota))
                .ForMember(summary => summary.Used, exp => exp.MapFrom(summary => summary.UsedQuota));

                // Pool expiries are NodaTime dates; they become DateTime values at midnight with
                // Kind Unspecified, and these are the values the Active comparison in Handle sees.
                expression.CreateMap<LocalDate, DateTime>().ConvertUsing(date => date.ToDateTimeUnspecified());

            });

            return config.CreateMapper();
        }

        public GetAppCreditQuotaSummaryRequestHandler(IAppCreditQuotaFacade facade, ILicenseManager licenseManager)
        {
            _facade = facade;
            _licenseManager = licenseManager;
        }

        public async Task<AppCreditPoolSummary[]> Handle(GetAppCreditQuotaSummaryRequest request, CancellationToken cancellationToken)
        {
            var pools = await getPools(request);

            var responseModels = Mapper.Map<AppCreditPoolSummary[]>(pools);

            foreach (var responseModel in responseModels)
            {
                // Assume only the most-recently expiring app credit pool is the active one; this is also a rough recreation of the forms quota excess
                // algorithms done elsewhere in the back-end
                responseModel.Active = responseModel.Expiry == _licenseManager.LicenseQuota.AppCreditQuotaExpiry;
            }

            return responseModels;
        }

        private async Task<IEnumerable<AppCredit.Throughput.Queries.IPoolSummary>> getPools(GetAppCreditQuotaSummaryRequest request)
        {
            // The Expired flag picks the facade source first, so the cut-off and paging always
            // work within one of the two sets.
            var pools = request.Expired ? await _facade.ExpiredPools() : await _facade.ActivePools();

            if (request.Since.HasValue)
            {
                pools = pools.Where(p => p.Expiry > request.Since.Value);
            }

            // Ascending order puts the earliest expiry first; sorting has to come before Skip and
            // Take so that pages follow expiry order.
            pools = pools.OrderBy(summary => summary.Expiry);
            // A negative Skip skips nothing and acts like 0; Take is clamped to 1 to 20, so 5
            // gives 5 while 0, -3 or 50 give 20.
            pools = pools.Skip(request.Skip);
            // Paging runs after the Since filter; with Skip 20, Take 0 the result is the filtered
            // items 21 to 40.
            pools = pools.Take(request.Take > 0 && request.Take <= 20 ? request.Take : 20);

            // The filtering, sorting and paging are deferred LINQ steps that run only when Handle
            // maps the sequence to an array.
            return pools;
        }
    }
}

/*
 * Reorders the report configurations kept in SettingsManager's cached settings to follow a
 * caller-supplied id list, saves them, and returns the new order mapped to API models. Ids are
 * matched as strings, and stored configurations that the request omits are appended afterwards.
 */
using AutoMapper;
using PriraTor.WebApps.Administration.API.Models.Reporting.Configuration;
using PriraTor.WebApps.Administration.Infrastructure;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Reporting.Handlers
{
    public class ReorderReportConfigurationHandler : IRequestHandler<ReorderReportConfigurationsRequest, List<ReportConfigurationModel>>
    {
        private readonly SettingsManager _settingsManager;

        /// <summary>
        /// Built once per handler type from ReportingProfile and shared by every instance.
        /// </summary>
        private static readonly IMapper Mapper = createMapper();

        private static IMapper createMapper()
        {
            var config = new MapperConfiguration(cfg =>
            {
                cfg.AddProfile<ReportingProfile>();
            });

            return config.CreateMapper();
        }

        public ReorderReportConfigurationHandler(SettingsManager settingsManager)
        {
            _settingsManager = settingsManager;
        }

        public async Task<List<ReportConfigurationModel>> Handle(ReorderReportConfigurationsRequest request, CancellationToken cancellationToken)
        {
            var newConfigOrder = new List<Infrastructure.Models.Reporting.ReportConfiguration>();
            var currentConfig = _settingsManager.Cached.ReportConfigurations;

            // Example: stored A, B, C with a request of C, X, A gives C, A, B.
            foreach (var id in request.ReportConfigurationIds)
            {
                // Compares each stored Id's ToString form with the request string, so unknown ids
                // are skipped and an id listed twice adds that configuration twice.
                var match = currentConfig.FirstOrDefault(p => p.Id.ToString() == id);
                if (match != null)
                {
                    newConfigOrder.Add(match);
                }
            }


            // Any stored configuration whose id is missing from the request is kept, in its
            // existing relative order, after the reordered ones.
            newConfigOrder.AddRange(currentConfig.Where(c => !newConfigOrder.Contains(c)).ToList());
            // The cached list is replaced before Save, so Save persists the new order.
            _settingsManager.Cached.ReportConfigurations = newConfigOrder.ToList();
            await _settingsManager.Save();

            // Return the new configurations
            return _settingsManager.Cached.ReportConfigurations.Select(y => Mapper.Map<ReportConfigurationModel>(y)).ToList();
        }
    }
}

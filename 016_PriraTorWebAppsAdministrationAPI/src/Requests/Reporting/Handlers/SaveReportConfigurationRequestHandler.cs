/*
 * Upserts one report configuration into SettingsManager's cached settings and saves them. An
 * existing entry with the same Id is updated in place; otherwise the model's runtime type picks
 * which stored configuration type is created and appended.
 */
using AutoMapper;
using PriraTor.WebApps.Administration.API.Models.Reporting.Configuration;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models.Reporting;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Reporting.Handlers
{
    public class SaveReportConfigurationRequestHandler : IRequestHandler<SaveReportConfigurationRequest, bool>
    {
        private readonly SettingsManager _settingsManager;

        /// <summary>
        /// Created once for the class from ReportingProfile, and used both to copy onto existing
        /// entries and to build new ones.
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

        public SaveReportConfigurationRequestHandler(SettingsManager settingsManager)
        {
            _settingsManager = settingsManager;
        }

        public async Task<bool> Handle(SaveReportConfigurationRequest request, CancellationToken cancellationToken)
        {
            var existing = _settingsManager.Cached.ReportConfigurations.Where(y => y.Id == request.ReportConfiguration.Id).FirstOrDefault();
            if (existing != null)
            {
                // Maps onto the existing object, so it keeps its place in the list and any
                // destination members the profile does not map.
                Mapper.Map(request.ReportConfiguration, existing);
            }
            else
            {
                // A model that is neither an indexing nor a forms model is not added, yet Save
                // still runs and true is returned.
                switch (request.ReportConfiguration)
                {
                    case IndexingReportConfigurationModel x:
                        _settingsManager.Cached.ReportConfigurations.Add(Mapper.Map<IndexingReportConfiguration>(request.ReportConfiguration));
                        break;
                    case FormsReportConfigurationModel y:
                        _settingsManager.Cached.ReportConfigurations.Add(Mapper.Map<FormsReportConfiguration>(request.ReportConfiguration));
                        break;
                }
            }

            await _settingsManager.Save();
            return true;
        }
    }
}

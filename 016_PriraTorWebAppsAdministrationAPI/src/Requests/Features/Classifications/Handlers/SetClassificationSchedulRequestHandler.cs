/*
 * Handles SetClassificationScheduleRequest by copying the incoming model onto the
 * ClassificationConfiguration object held in SettingsManager.Cached. The copy uses a mapper built
 * once from AdministrationClassificationProfile, and the settings are then saved.
 */
using AutoMapper;
using PriraTor.WebApps.Administration.API.Models.Features.Classifications;
using PriraTor.WebApps.Administration.Infrastructure;
using MediatR;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.WebApps.Administration.API.Requests.Features.Classifications.Handlers
{
    public class SetClassificationSchedulRequestHandler : IRequestHandler<SetClassificationScheduleRequest>
    {

        private readonly SettingsManager _settingsManager;

        private static readonly IMapper _mapper = new MapperConfiguration(cfg =>
        {
            cfg.AddProfile<AdministrationClassificationProfile>();
        })
            .CreateMapper();

        public SetClassificationSchedulRequestHandler(SettingsManager settingsManager)
        {
            _settingsManager = settingsManager;
        }
        public async Task Handle(SetClassificationScheduleRequest request, CancellationToken cancellationToken)
        {

            // Maps into the existing cached object rather than creating a new one, so the change
            // is made in place and has to be done before Save runs.
            _mapper.Map(request.Model, _settingsManager.Cached.ClassificationConfiguration);
            await _settingsManager.Save(true);
        }
    }
}

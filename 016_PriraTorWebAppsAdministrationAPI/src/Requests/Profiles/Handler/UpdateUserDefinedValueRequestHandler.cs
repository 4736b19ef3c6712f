/*
 * Updates one user-defined value for a user. Handle finds the definition whose Id equals the
 * request's DefinitionId in the cached settings configuration. It then passes that definition's
 * InternalKey, not the DefinitionId, to the user-defined service, together with the user id and
 * the new value.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Account.UserDefined;
using PriraTor.WebApps.Administration.Infrastructure;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Profiles.Handler
{
    public class UpdateUserDefinedValueRequestHandler: IRequestHandler<UpdateUserDefinedValueRequest>
    {
        private readonly IProfileUserDefinedService _profileUserDefinedService;
        private readonly SettingsManager _settingsManager;

        public UpdateUserDefinedValueRequestHandler(IProfileUserDefinedService profileUserDefinedService, SettingsManager settingsManager)
        {
            _profileUserDefinedService = profileUserDefinedService;
            _settingsManager = settingsManager;
        }

        public async Task Handle(UpdateUserDefinedValueRequest request, CancellationToken cancellationToken)
        {
            var setting_value = _settingsManager.Cached.UserDefinedValueConfiguration.UserDefinedValues
                .FirstOrDefault(y => y.Id == request.Model.DefinitionId);

            // An unknown definition id throws KeyNotFoundException before the service is called,
            // so nothing is written.
            if (setting_value == null)
            {
                throw new KeyNotFoundException($"Unable to find definition with it {request.Model.DefinitionId}");
            }

            await _profileUserDefinedService.UpdateUserDefinedValue(request.UserId, setting_value.InternalKey, request.Model.Value);
        }
    }
}

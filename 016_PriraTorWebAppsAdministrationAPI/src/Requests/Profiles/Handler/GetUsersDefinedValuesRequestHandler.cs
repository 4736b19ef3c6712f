/*
 * Returns a user's user-defined values, enriched from the cached settings configuration. Handle
 * first has the user-defined service populate defaults for the user and only then reads the
 * profile summary. It maps each summary value to the API model and, where a configured
 * definition's Id equals the value's DefinitionId, copies DisplayName, SyncValue and Public from
 * that definition. Values with no matching definition keep whatever the model constructor set.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using AutoMapper;
using PriraTor.WebApps.Account.Profile;
using PriraTor.WebApps.Account.UserDefined;
using PriraTor.WebApps.Administration.API.Models.Profiles;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models.Email;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Profiles.Handler
{
    public class GetUsersDefinedValuesRequestHandler : IRequestHandler<GetUsersDefinedValuesRequest, List<UserDefinedValue>>
    {
        private readonly SettingsManager _settingsManager;
        private readonly IProfileService _profileService;
        private readonly IProfileUserDefinedService _profileUserDefinedService;

        public GetUsersDefinedValuesRequestHandler(SettingsManager settingsManager, IProfileService profileService, IProfileUserDefinedService profileUserDefinedService)
        {
            _settingsManager = settingsManager;
            _profileService = profileService;
            _profileUserDefinedService = profileUserDefinedService;
        }

        public async Task<List<UserDefinedValue>> Handle(GetUsersDefinedValuesRequest request, CancellationToken cancellationToken)
        {
            // Runs before GetSummary, so the summary read afterwards reflects any defaults this
            // call adds.
            await _profileUserDefinedService.PopulateDefault(request.UserId);
            var userDefinedValues = (await _profileService.GetSummary(request.UserId)).UserDefinedValues;
            var model = userDefinedValues.ToList().Select(y => new UserDefinedValue(y)).ToList();
            
            foreach (var value in model)
            {
                // A linear search over the configured definitions for each value; if several
                // definitions share an Id, the first one wins.
                var setting_value = _settingsManager.Cached.UserDefinedValueConfiguration.UserDefinedValues.FirstOrDefault(y => y.Id == value.DefinitionId);
                if (setting_value != null)
                {
                    value.DisplayName = setting_value.DisplayName;
                    value.SyncValue = setting_value.SyncValue;
                    value.Public = setting_value.Public;
                }
            }
            return model;
        }
    }
}

/*
 * Removes one user-defined value definition from the cached settings by its Guid, saves the
 * settings, then asks the profile user-defined service to delete that value by its InternalKey. An
 * unknown id throws KeyNotFoundException before anything is changed.
 */
using PriraTor.WebApps.Account.UserDefined;
using PriraTor.WebApps.Administration.Infrastructure;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.UserDefinedValues;

public class DeleteUserDefinedValueRequestHandler : IRequestHandler<DeleteUserDefinedValueRequest>
{
    private readonly IProfileUserDefinedService _profileUserDefinedService;
    private readonly SettingsManager _settingsManager;

    public DeleteUserDefinedValueRequestHandler(IProfileUserDefinedService profileUserDefinedService,
        SettingsManager settingsManager)
    {
        _profileUserDefinedService = profileUserDefinedService;
        _settingsManager = settingsManager;
    }

    public async Task Handle(DeleteUserDefinedValueRequest request, CancellationToken cancellationToken)
    {
        var existing =
            _settingsManager.Cached.UserDefinedValueConfiguration.UserDefinedValues.FirstOrDefault(y =>
                y.Id == request.UserDefinedValueId);
        if (existing == null)
        {
            throw new KeyNotFoundException(
                $"Unable to find user defined value with id: {request.UserDefinedValueId}");
        }

        _settingsManager.Cached.UserDefinedValueConfiguration.UserDefinedValues.Remove(existing);
        await _settingsManager.Save(true);

        // The key is read from the removed entry object, which stays usable after leaving the
        // list. This call runs only once the save has returned without throwing.
        await _profileUserDefinedService.DeleteUserDefinedValue(existing.InternalKey);
    }
}

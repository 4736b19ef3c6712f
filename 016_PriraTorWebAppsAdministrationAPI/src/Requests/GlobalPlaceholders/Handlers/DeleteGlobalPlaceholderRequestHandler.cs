/*
 * Removes a global placeholder by Id from the settings cached in SettingsManager and persists the
 * change with Save(true). An unknown Id throws KeyNotFoundException before anything is modified or
 * saved.
 */
using PriraTor.WebApps.Administration.Infrastructure;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.GlobalPlaceholders.Handlers;

public class
    DeleteGlobalPlaceholderRequestHandler : IRequestHandler<DeleteGlobalPlaceholderRequest>
{
    private readonly SettingsManager _settingsManager;

    public DeleteGlobalPlaceholderRequestHandler(SettingsManager settingsManager)
    {
        _settingsManager = settingsManager;
    }

    public async Task Handle(DeleteGlobalPlaceholderRequest request, CancellationToken cancellationToken)
    {
        var existingPlaceholder = _settingsManager.Cached.GlobalPlaceholderConfiguration.GlobalPlaceholders.FirstOrDefault(
            y => y.Id == request.Id);
        if (existingPlaceholder == null)
        {
            throw new KeyNotFoundException($"Unable to find global placeholder with id: {request.Id}");
        }

        // The entry found above is removed by reference from the same cached list that the lookup
        // searched.
        var list = _settingsManager.Cached.GlobalPlaceholderConfiguration.GlobalPlaceholders;
        list.Remove(existingPlaceholder);

        await _settingsManager.Save(true);
    }
}

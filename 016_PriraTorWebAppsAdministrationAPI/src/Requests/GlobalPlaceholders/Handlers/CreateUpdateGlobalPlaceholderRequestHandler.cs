/*
 * Creates or replaces a global placeholder in the settings cached by SettingsManager, then
 * persists them with Save(true). A model with an Id replaces the matching entry at the same list
 * position, and an unknown Id throws KeyNotFoundException. A model without an Id is appended under
 * a fresh Guid, unless its Key is already in use, ignoring case.
 */
using AutoMapper;
using PriraTor.WebApps.Administration.API.Requests.General.Handlers;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models.GlobalPlaceholders;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.GlobalPlaceholders.Handlers;

public class
    CreateUpdateGlobalPlaceholderRequestHandler : IRequestHandler<CreateUpdateGlobalPlaceholderRequest, Guid>
{
    private readonly SettingsManager _settingsManager;
    /// <summary>
    /// Built for each handler instance from AdministratorGeneralSettingsProfile. It maps the
    /// incoming API model to the stored GlobalPlaceholder.
    /// </summary>
    private readonly IMapper _mapper = new MapperConfiguration(expression => expression.AddProfile<AdministratorGeneralSettingsProfile>()).CreateMapper();

    public CreateUpdateGlobalPlaceholderRequestHandler(SettingsManager settingsManager)
    {
        _settingsManager = settingsManager;
    }

    public async Task<Guid> Handle(CreateUpdateGlobalPlaceholderRequest request, CancellationToken cancellationToken)
    {
        GlobalPlaceholder? existingPlaceholder;
        if (request.Model.Id.HasValue)
        {
            existingPlaceholder = _settingsManager.Cached.GlobalPlaceholderConfiguration.GlobalPlaceholders.FirstOrDefault(
                y => y.Id == request.Model.Id);
            if (existingPlaceholder == null)
            {
                throw new KeyNotFoundException($"Unable to find global placeholder with id: {request.Model.Id}");
            }

            // The index is read before removal so that the mapped replacement is inserted at the
            // same position. For example, updating the entry at index 2 of five leaves the new
            // entry at index 2.
            var list = _settingsManager.Cached.GlobalPlaceholderConfiguration.GlobalPlaceholders;
            var index = list.IndexOf(existingPlaceholder);
            list.Remove(existingPlaceholder);

            list.Insert(index, _mapper.Map<GlobalPlaceholder>(request.Model));
            await _settingsManager.Save(true);
            // The old entry's Id equals the requested Id, because the lookup matched on it.
            return existingPlaceholder.Id;
        }

        // The key clash check runs only on create and compares case-insensitively, so "Name" and
        // "NAME" count as the same key.
        if (_settingsManager.Cached.GlobalPlaceholderConfiguration.GlobalPlaceholders.Any(
                y => string.Equals(y.Key, request.Model.Key, StringComparison.InvariantCultureIgnoreCase)))
        {
            throw new InvalidOperationException(
                $"Unable to create a global placeholder with a key already in use");
        }

        existingPlaceholder = _mapper.Map<GlobalPlaceholder>(request.Model);
        // On this path the model had no Id, so a new Guid is assigned before the entry is added.
        existingPlaceholder.Id = Guid.NewGuid();

        _settingsManager.Cached.GlobalPlaceholderConfiguration.GlobalPlaceholders.Add(existingPlaceholder);

        await _settingsManager.Save(true);

        return existingPlaceholder.Id;
    }
}

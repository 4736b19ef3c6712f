/*
 * Creates or replaces a user-defined value definition in the cached settings and persists them
 * with SettingsManager.Save(true). A model with an Id is an update: the entry must exist and keep
 * its InternalKey, and the mapped model takes the old entry's position in the list. A model
 * without an Id is an insert: the InternalKey must not already be in use, ignoring case. The
 * insert then gets a new Guid, and after saving, the profile user-defined service is told the new
 * id, key and default value.
 */
using AutoMapper;
using PriraTor.WebApps.Account.UserDefined;
using PriraTor.WebApps.Administration.API.Models.UserDefinedValues;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models.UserDefinedValues;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.UserDefinedValues;

public class CreateUpdateUserDefinedValueRequestHandler : IRequestHandler<CreateUpdateUserDefinedValueRequest, Guid>
{
    /// <summary>
    /// A static mapper configured in both directions, built once and shared by all instances.
    /// </summary>
    private static readonly IMapper Mapper = createMapper();
    private readonly IProfileUserDefinedService _profileUserDefinedService;
    private readonly SettingsManager _settingsManager;

    public CreateUpdateUserDefinedValueRequestHandler(SettingsManager settingsManager,
        IProfileUserDefinedService profileUserDefinedService)
    {
        _settingsManager = settingsManager;
        _profileUserDefinedService = profileUserDefinedService;
    }

    private static IMapper createMapper()
    {
        return new MapperConfiguration(cfg =>
        {
            cfg.CreateMap<UserDefinedValueModel, UserDefinedValue>().ReverseMap();
        }).CreateMapper();
    }

    public async Task<Guid> Handle(CreateUpdateUserDefinedValueRequest request, CancellationToken cancellationToken)
    {
        // update
        if (request.Model.Id.HasValue)
        {
            var existingUDV =
                _settingsManager.Cached.UserDefinedValueConfiguration.UserDefinedValues.FirstOrDefault(y =>
                    y.Id == request.Model.Id);
            if (existingUDV == null)
            {
                throw new KeyNotFoundException($"Unable to find user defined value with id: {request.Model.Id}");
            }

            // This comparison is exact and case-sensitive, unlike the insert check, so changing
            // only the letter case still counts as a change and throws.
            if (existingUDV.InternalKey != request.Model.InternalKey)
            {
                throw new InvalidOperationException("Unable to modify internal key for existing definition");
            }

            var udvs = _settingsManager.Cached.UserDefinedValueConfiguration.UserDefinedValues;
            // Removing and reinserting at the found index keeps the list order. For example, an
            // entry at index 2 of 5 is replaced and the new entry is again at index 2.
            var idx = udvs.IndexOf(existingUDV);
            udvs.Remove(existingUDV);
            // The mapped entry takes its Id from the model, which equals the existing Id because
            // the lookup matched on it.
            udvs.Insert(idx, Mapper.Map<UserDefinedValue>(request.Model));
            await _settingsManager.Save(true);

            return existingUDV.Id;
        }
        else
        {
            // insert
            if (_settingsManager.Cached.UserDefinedValueConfiguration.UserDefinedValues.Any(y =>
                    string.Equals(y.InternalKey, request.Model.InternalKey, StringComparison.InvariantCultureIgnoreCase)))
            {
                throw new InvalidOperationException(
                    "Unable to create a defined value with an internal key already in use");
            }

            // The name existingUDV here holds the new entry, not an existing one.
            var existingUDV = Mapper.Map<UserDefinedValue>(request.Model);
            // Any Id produced by the mapping is overwritten; on this path the model Id was null
            // anyway.
            existingUDV.Id = Guid.NewGuid();

            _settingsManager.Cached.UserDefinedValueConfiguration.UserDefinedValues.Add(existingUDV);
            await _settingsManager.Save(true);

            // This runs only after the save returns, so if the call throws, the new definition is
            // already stored in settings.
            await _profileUserDefinedService.NewUserDefinedValue(existingUDV.Id, existingUDV.InternalKey,
                existingUDV.DefaultValue);

            return existingUDV.Id;
        }
    }
}

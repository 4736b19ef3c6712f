/*
 * Returns the user-defined value definitions from the cached settings, mapped to API models by a
 * static mapper configured in both directions. No storage is read here, so the result reflects
 * whatever the settings manager currently holds in its cache.
 */
using AutoMapper;
using PriraTor.WebApps.Administration.API.Models.UserDefinedValues;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models.UserDefinedValues;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.UserDefinedValues;

public class GetUserDefinedValuesRequestHandler : IRequestHandler<GetUserDefinedValuesRequest, List<UserDefinedValueModel>>
{
    private static readonly IMapper Mapper = createMapper();
    private readonly SettingsManager _settingsManager;

    public GetUserDefinedValuesRequestHandler(SettingsManager settingsManager)
    {
        _settingsManager = settingsManager;
    }

    private static IMapper createMapper()
    {
        return new MapperConfiguration(cfg =>
        {
            cfg.CreateMap<UserDefinedValueModel, UserDefinedValue>().ReverseMap();
        }).CreateMapper();
    }

    public async Task<List<UserDefinedValueModel>> Handle(GetUserDefinedValuesRequest request, CancellationToken cancellationToken)
    {
        var model = _settingsManager.Cached.UserDefinedValueConfiguration.UserDefinedValues;

        // Mapping to a new list gives callers separate model objects rather than the cached
        // entries themselves.
        return Mapper.Map<List<UserDefinedValueModel>>(model);
    }
}

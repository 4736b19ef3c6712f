/*
 * Answers a classification schedule query by mapping the classification section of the injected
 * settings into the API configuration model via AutoMapper.
 */
using AutoMapper;
using PriraTor.WebApps.Administration.API.Models.Features.Classifications;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Features.Classifications.Handlers;

public class GetClassificationScheduleRequestHandler(
    SettingsModel settings
) : IRequestHandler<GetClassificationScheduleRequest, ClassificationConfigurationModel>
{
    private readonly SettingsModel _settings = settings;
    
    public async Task<ClassificationConfigurationModel> Handle(
        GetClassificationScheduleRequest request, CancellationToken cancellationToken)
    {
        var settings = _settings.ClassificationConfiguration;    
        
        return _mapper.Map<ClassificationConfigurationModel>(settings);
    }
    
    /// <summary>
    /// Built once per type and shared by all instances; static initialization runs before any
    /// instance exists, so Handle can use it.
    /// </summary>
    private static readonly IMapper _mapper = new MapperConfiguration(
        cfg => { cfg.AddProfile<AdministrationClassificationProfile>(); }
    ).CreateMapper();
}

/*
 * AutoMapper profile that maps classification configuration in both directions. It converts
 * TrainingTime between a NodaTime LocalTime and a short-time string in the current culture.
 */
using AutoMapper;
using PriraTor.WebApps.Administration.Infrastructure.Models.Classification;
using NodaTime.Text;

namespace PriraTor.WebApps.Administration.API.Models.Features.Classifications;

public class AdministrationClassificationProfile : Profile
{
    public AdministrationClassificationProfile()
    {
        // The "t" pattern is the culture's short time format, for example '2:30 PM' in en-US. The
        // culture is read once, when the profile is constructed.
        var timeFormat = LocalTimePattern.Create("t", System.Globalization.CultureInfo.CurrentCulture);

        CreateMap<ClassificationConfiguration, ClassificationConfigurationModel>()
            .ForMember(config => config.TrainingTime,
                cfg => cfg.MapFrom(config => timeFormat.Format(config.TrainingTime)));

        // Text that does not match the pattern makes GetValueOrThrow throw. Incoming TrainingTime
        // must therefore use the same culture's short time format.
        CreateMap<ClassificationConfigurationModel, ClassificationConfiguration>()
            .ForMember(config => config.TrainingTime,
                cfg => cfg.MapFrom(config => timeFormat.Parse(config.TrainingTime).GetValueOrThrow()));
    }
}

/*
 * Defines an AutoMapper profile that converts between SettingValue and SavedSetting in both
 * directions, pairing SettingValue.Id with SavedSetting.Key and carrying Value across unchanged.
 */
using AutoMapper;
using PriraTor.WebApps.Administration.API.Models.Integrations.BRILELIN;
using PriraTor.WebApps.Administration.Fields.Integration;

namespace PriraTor.WebApps.Administration.API.Models.Shared.Fields.Converters;

internal class ApiModelConverter : Profile
{
    public ApiModelConverter()
    {
        // The reverse half restates the Id-from-Key rule explicitly, so a round trip keeps the
        // identifier in place.
        CreateMap<SettingValue, SavedSetting>()
            .ForMember(setting => setting.Key, expression => expression.MapFrom(value => value.Id))
            .ForMember(setting => setting.Value, expression => expression.MapFrom(value => value.Value))
            .ReverseMap()
            .ForMember(value => value.Id, expression => expression.MapFrom(setting => setting.Key))
            .ForMember(value => value.Value, expression => expression.MapFrom(setting => setting.Value));
    }
}

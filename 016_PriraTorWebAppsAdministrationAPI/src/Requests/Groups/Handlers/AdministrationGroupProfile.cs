// Written for the build: the map between 017's UserGroup and the API's UserGroupModel that the group
// handlers load; not shipped.
using AutoMapper;
using PriraTor.WebApps.Administration.API.Models.Groups;
using PriraTor.WebApps.Administration.Infrastructure.Models.UserGroups;

namespace PriraTor.WebApps.Administration.API.Requests.Groups.Handlers;

internal class AdministrationGroupProfile : Profile
{
    public AdministrationGroupProfile()
    {
        CreateMap<UserGroup, UserGroupModel>().ReverseMap();
        CreateMap<UserGroupUser, UserGroupUserModel>().ReverseMap();
    }
}

/*
 * AutoMapper profile holding the conversions between the authority service DTOs, the stored
 * settings and the API models used by the handlers. Most maps run both ways. The table map turns
 * the DTO's Created and LastModified values into DateTimeOffset.
 */
using System;
using AutoMapper;
using AuthorityServerModel = PriraTor.WebApps.Administration.API.Models.Integrations.AuthorityServer.Models.AuthorityServerConfiguration;
using AuthorityServerSettings = PriraTor.WebApps.Administration.Infrastructure.Models.AuthorityServerSettings;
using PriraTor.WebApps.Administration.API.Models.Integrations.AuthorityServer.Models;

namespace PriraTor.WebApps.Administration.API.Models.Integrations.AuthorityServer
{
    public class AuthorityServerProfile : Profile
    {
        public AuthorityServerProfile()
        {
            CreateMap<WebApps.Integrations.AuthorityServer.Dto.Column,
                            AuthorityServerTableColumn>().ReverseMap();
            // new DateTimeOffset(DateTime) takes its offset from the value's Kind: a UTC value
            // gets a zero offset, a local or unspecified one the machine's local offset.
            CreateMap<WebApps.Integrations.AuthorityServer.Dto.Table, AuthorityServerTable>()
                .ForMember(f => f.LastModified, cfg => cfg.MapFrom(y => new DateTimeOffset(y.LastModified)))
                .ForMember(f => f.Created, cfg => cfg.MapFrom(y => new DateTimeOffset(y.Created))).ReverseMap();
            // ApiKey is ignored on the way out, so configuration reads never expose the stored
            // key; the reverse map below does copy it.
            CreateMap<AuthorityServerSettings, AuthorityServerModel>().ForMember(y => y.ApiKey, cfg => cfg.Ignore());
            CreateMap<AuthorityServerModel, AuthorityServerSettings>();
            CreateMap<WebApps.Integrations.AuthorityServer.Dto.ServerInfo, AuthorityServerInfo>().ReverseMap();
            CreateMap<WebApps.Integrations.AuthorityServer.Dto.IDCounter, AuthorityServerIDCounter>().ReverseMap();
        }
    }
}

/*
 * Service key model whose Id defaults to a fresh Guid and whose Created defaults to the current
 * local time, plus an AutoMapper profile that maps it to and from ServiceKey.
 */
using AutoMapper;
using PriraTor.WebApps.Administration.Infrastructure.Models.Authentication;

namespace PriraTor.WebApps.Administration.API.Models.Authentication;

public class ServiceKeyModel
{
    public Guid Id { get; set; } = Guid.NewGuid();
    public string Name { get; set; }
    public string Key { get; set; }
    public DateTimeOffset Created { get; set; } = DateTimeOffset.Now;
}

internal class ServiceKeyProfile : Profile
{
    public ServiceKeyProfile()
    {
        CreateMap<ServiceKeyModel, ServiceKey>();
        CreateMap<ServiceKey, ServiceKeyModel>();
    }
}

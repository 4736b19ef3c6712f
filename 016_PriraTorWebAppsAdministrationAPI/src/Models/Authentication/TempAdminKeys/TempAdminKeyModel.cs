/*
 * View model for a temporary admin key, plus an AutoMapper profile that maps it both ways to
 * AdminAccessKeyDto by matching member names; Id and both dates are nullable, so they may be
 * absent.
 */
using AutoMapper;
using PriraTor.WebApps.Administration.Storage.Dto.AdminAccess;

namespace PriraTor.WebApps.Administration.API.Models.Authentication.TempAdminKeys;

public class TempAdminKeyModel
{
    public int? Id { get; set;}
    public string AccessKey { get; set; }
    
    public string EntityName { get; set; }

    public string EntityId { get; set; }

    public string EntityDisplayName { get; set; }

    public bool IsActive { get; set; }

    public string CreatedByUser { get; set; }
    
    public string CreatedByUserDisplayName { get; set; }

    public DateTimeOffset? Created { get; set; }
    public DateTimeOffset? ExpiresAt { get; set; }
}

public class AdministratorTempAdminKeysProfile : Profile
{
    public AdministratorTempAdminKeysProfile()
    {
        // ReverseMap adds the map from AdminAccessKeyDto back to the model, built from the same
        // configuration.
        CreateMap<TempAdminKeyModel, AdminAccessKeyDto>().ReverseMap();
    }
}

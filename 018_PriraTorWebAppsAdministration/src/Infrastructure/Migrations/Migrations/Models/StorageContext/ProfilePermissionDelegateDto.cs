/*
 * Property bag linking a profile to a delegate profile by id, with Created held as a string.
 */
namespace PriraTor.WebApps.Administration.Infrastructure.Migrations.Migrations.Models.StorageContext;

public class ProfilePermissionDelegateDto
{
    public string ProfileId { get; set; }
    
    public string DelegateProfileId { get; set; }
    
    public string Created { get; set; }
}

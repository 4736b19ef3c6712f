/*
 * Property bag for a stored profile record; every value is a string, including Created, LastActive
 * and DigestTime, so any date or time parsing is left to the code that reads them.
 */
namespace PriraTor.WebApps.Administration.Infrastructure.Migrations.Migrations.Models.StorageContext;

public class ProfileDto
{
    public string Id { get; set; }

    public string IdentityId { get; set; }
    
    public string GivenName { get; set; }
    
    public string Surname { get; set; }
    
    public string DisplayName { get; set; }
    
    public string Email { get; set; }
    
    public string Manager { get; set; }
    
    public string Homepage { get; set; }
    
    public string DigestTime { get; set; }
    
    public string Created { get; set; }
    
    public string LastActive { get; set; }
}

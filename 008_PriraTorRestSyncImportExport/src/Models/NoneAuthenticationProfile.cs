/*
 * Profile with no fields, written with discriminator None.
 */
namespace PriraTor.RestSync.ImportExport.Models;

public class NoneAuthenticationProfile : AuthenticationProfile
{
}

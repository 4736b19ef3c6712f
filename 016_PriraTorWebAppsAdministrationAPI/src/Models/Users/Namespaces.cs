// The user and role models of the administration API live in these namespaces; the files that import
// them use none of their types yet, so the namespaces are declared here on their own.
namespace PriraTor.WebApps.Administration.API.Models.Users.Roles
{
}

/*
 * Route error folder names; unlike the other enums here, members carry no EnumMember values.
 */
namespace PriraTor.Server.Api.Contracts.Models;

public enum RouteErrorFolders
{
    Errors,
    GenericExceptions,
    KfiExceptions,
    UploadExceptions
}

/*
 * Defines the operation URI for searching users under administration.
 */
namespace PriraTor.WebApps.Authorization.Contracts.Administration;

public struct UserOperations
{
    public const string Search = "http://webapps.prirator.com/authorization/operations/administration/users#search";
};

/*
 * Identifier of the server API. It matches the fixed Audience used for bearer tokens.
 */
namespace PriraTor.WebServices.Authorisation;

public static class ApiResources
{
	public const string PriraTorServerApi = "https://apis.example/auth/prirator-server";
}

// The Authority Altitude API's accounts-payable model of this name (written for the build: not shipped here), as 243's for the Authority API.
namespace Ixlevan.AuthorityAltitude.WebApi.AccountsPayable
{
    /// <summary>
    /// One entry of a response's access result (written for the build: the generated model was not shipped; the list
    /// responses carry it and nothing reads its members).
    /// </summary>
    public class ActionAuthorizationResponse
    {
    }
}

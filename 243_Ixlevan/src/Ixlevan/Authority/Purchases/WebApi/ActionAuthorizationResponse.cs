namespace Ixlevan.Authority.Purchases.WebApi
{
    /// <summary>
    /// One entry of a response's access result (written for the build: the generated model was not shipped; the list
    /// responses carry it and nothing reads its members).
    /// </summary>
    public class ActionAuthorizationResponse
    {
    }
}

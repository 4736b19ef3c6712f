/*
 * Asks for a TokenErrorModel for a form, a token and a user. Note that the constructor's savedId
 * argument is stored as Token.
 */
using System.Security.Principal;
using PriraTor.WebApps.Web.Models.Apps.Forms;
using MediatR;

namespace PriraTor.WebApps.Web.Requests.Apps.Forms;

public class TokenErrorRequest : IRequest<TokenErrorModel>
{
    public string FormId { get; }
    public string Token { get; }
    public IPrincipal User { get; }
    
    public TokenErrorRequest(string formId, string savedId, IPrincipal user)
    {
        FormId = formId;
        Token = savedId;
        User = user;
    }
}

/*
 * Carries an authorisation code, a Guid status and a callback URL, each set once by the
 * constructor.
 */
using System;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Features.OAuth;

public class AuthoriseOAuthBlackboardRequest : IRequest
{
    public string Code { get; }
    public Guid Status { get; }
    public string CallbackUrl { get; }

    public AuthoriseOAuthBlackboardRequest(string code, Guid status, string callbackUrl)
    {
        Code = code;
        Status = status;
        CallbackUrl = callbackUrl;
    }
}

/*
 * Carries an Id, an authorisation code and a callback URL; the constructor takes the URL before
 * the code.
 */
using System;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Features.OAuth;

public class AuthoriseOAuthMicrosoftCustomCallbackRequest : IRequest
{
    public Guid Id { get; }
    public string Code { get; }
    public string CallbackUrl { get; }

    public AuthoriseOAuthMicrosoftCustomCallbackRequest(Guid id, string callbackUrl, string code)
    {
        Id = id;
        CallbackUrl = callbackUrl;
        Code = code;
    }
}

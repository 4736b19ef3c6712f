/*
 * Carries an Id, a callback URL and an external connection Guid, all set once in the constructor
 * and read-only afterwards.
 */
using System;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Features.OAuth;

public class AuthoriseOAuthMicrosoftCustomRequest : IRequest
{
    public Guid Id { get; }
    public string CallbackUrl { get; }
    public Guid ExternalConnectionId { get; }

    public AuthoriseOAuthMicrosoftCustomRequest(Guid id, string callbackUrl, Guid externalConnectionId)
    {
        Id = id;
        CallbackUrl = callbackUrl;
        ExternalConnectionId = externalConnectionId;
    }
}

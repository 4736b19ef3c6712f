/*
 * Defines two MediatR requests that return no result, each carrying only the Guid given at
 * construction.
 */
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Features.OAuth;

public class AuthoriseOAuthMicrosoftRequest(Guid id) : IRequest
{
    public Guid Id { get; } = id;
}

public class AuthoriseOAuthEimRequest(Guid id) : IRequest
{
    public Guid Id { get; } = id;
}

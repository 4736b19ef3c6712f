/*
 * Query request that returns an OAuthProviderModel for an Id and a provider type string;
 * WaitForAuthorised is false unless the caller asks otherwise.
 */
using System;
using PriraTor.WebApps.Administration.API.Models.Features.OAuth;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Features.OAuth;

public class QueryOAuthProvider : IRequest<OAuthProviderModel>
{
    public Guid Id { get; set; }
    public string ProviderType { get; }
    public bool WaitForAuthorised { get; }

    public QueryOAuthProvider(Guid id, string providerType, bool waitForAuthorised = false)
    {
        Id = id;
        ProviderType = providerType;
        WaitForAuthorised = waitForAuthorised;
    }
}

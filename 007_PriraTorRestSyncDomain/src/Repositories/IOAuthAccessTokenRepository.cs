/*
 * Looks up a project's OAuth access token, and saves one whether it is new or existing.
 */
using System;
using System.Threading.Tasks;
using PriraTor.RestSync.Domain.Entities;

namespace PriraTor.RestSync.Domain.Repositories;

public interface IOAuthAccessTokenRepository
{
    Task AddOrUpdateAsync(OAuthAccessToken access_token);

    Task<OAuthAccessToken> GetAsync(Guid project_id);
}

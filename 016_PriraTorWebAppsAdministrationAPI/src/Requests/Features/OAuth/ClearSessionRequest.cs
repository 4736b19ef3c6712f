/*
 * Carries a single Guid, which stays settable after construction.
 */
using System;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Features.OAuth;

public class ClearSessionRequest : IRequest
{
    public Guid Id { get; set; }

    public ClearSessionRequest(Guid id)
    {
        Id = id;
    }
}

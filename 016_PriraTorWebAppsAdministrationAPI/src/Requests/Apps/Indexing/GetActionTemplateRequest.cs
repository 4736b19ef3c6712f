/*
 * MediatR request asking for one custom action template by Guid, answered with an
 * IndexingCustomAction or null. An IndexingPage can optionally go with the lookup.
 */
using System;
using PriraTor.WebApps.Administration.API.Models.Apps.Indexing;
using PriraTor.WebApps.Administration.API.Models.Apps.Indexing.CustomActions;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Apps.Indexing;

public class GetActionTemplateRequest : IRequest<IndexingCustomAction?>
{
    public GetActionTemplateRequest(Guid id, IndexingPage? page = null)
    {
        Id = id;
        Page = page;
    }

    public Guid Id { get; }
    
    public IndexingPage? Page { get; }
}

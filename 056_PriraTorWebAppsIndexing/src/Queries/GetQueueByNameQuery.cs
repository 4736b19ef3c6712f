/*
 * Resolves a queue name to a queue id through MediatR. The query carries an optional type id and a
 * name. The handler searches the read context's open queues of that type, and the response reports
 * whether one matched and which one. The name comparison lowers both sides, so it ignores case.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Indexing.ReadModel.Enums;
using MediatR;
using Microsoft.EntityFrameworkCore;

namespace PriraTor.WebApps.Indexing.Queries;

public class GetQueueByNameQuery : IRequest<GetQueueByNameQueryResponse>
{
    public GetQueueByNameQuery(Guid? typeId, string name)
    {
        TypeId = typeId;
        Name = name;
    }
    public Guid? TypeId { get; }
    public string Name { get; }
}

public class GetQueueByNameQueryHandler : IRequestHandler<GetQueueByNameQuery, GetQueueByNameQueryResponse>
{
    private readonly IndexingReadContext _readContext;

    public GetQueueByNameQueryHandler(IndexingReadContext readContext)
    {
        _readContext = readContext;
    }
    
    public async Task<GetQueueByNameQueryResponse> Handle(GetQueueByNameQuery request, CancellationToken cancellationToken)
    {
        // No ordering comes before FirstOrDefaultAsync, so if two open queues of the type differ
        // only in case, which one is returned is not fixed.
        var row = await _readContext.Queues
            .Where(q => q.TypeId == request.TypeId && q.Status == QueueStatus.Open)
            .FirstOrDefaultAsync(dto => dto.Name.ToLower().Equals(request.Name.ToLower()), cancellationToken: cancellationToken);

        if (row == null)
        {
            return NotFound();
        }

        return Found(row.Id);
    }    

    private GetQueueByNameQueryResponse Found(Guid queueId)
    {
        return new GetQueueByNameQueryResponse
        {
            Found = true,
            QueueId = queueId
        };
    }

    /// <summary>
    /// A miss gives Guid.Empty with Found false, so callers should test Found rather than the id.
    /// </summary>
    private GetQueueByNameQueryResponse NotFound()
    {
        return new GetQueueByNameQueryResponse
        {
            Found = false,
            QueueId = Guid.Empty
        };
    }
}

public class GetQueueByNameQueryResponse
{
    public bool Found { get; set; }
    public Guid QueueId { get; set; }
}

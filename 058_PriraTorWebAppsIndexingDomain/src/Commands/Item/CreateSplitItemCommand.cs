/*
 * MediatR request answered with a Guid, carrying the user, parent item, file and optional parent
 * job; omitting nextStage leaves NextStage null, the default of a nullable Guid.
 */
using MediatR;

namespace PriraTor.WebApps.Indexing.Domain.Commands.Item;

public class CreateSplitItemCommand: IRequest<Guid>
{
    public string User { get; }
    public Guid ParentItemId { get; }
    public Guid FileId { get; }
    public Guid? NextStage { get; }
    public Guid? ParentJob { get; }

    public CreateSplitItemCommand(string user, Guid parentItemId, Guid fileId, Guid? parentJob, Guid? nextStage = default)
    {
        User = user;
        ParentItemId = parentItemId;
        FileId = fileId;
        ParentJob = parentJob;
        NextStage = nextStage;
    }
}

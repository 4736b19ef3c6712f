/*
 * MediatR request answered with a Guid array, carrying a source item id, the target file ids and
 * the user.
 */
using MediatR;

namespace PriraTor.WebApps.Indexing.Domain.Commands.Item;

public class SplitItemCommand: IRequest<Guid[]>
{
    public Guid SourceId { get; }
    public Guid[] TargetFiles { get; }
    public string User { get; }

    public SplitItemCommand(Guid sourceId, Guid[] targetFiles, string user)
    {
        SourceId = sourceId;
        TargetFiles = targetFiles;
        User = user;
    }
}

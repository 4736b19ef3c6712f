/*
 * MediatR request answered with a Guid, built with a primary constructor whose item, action, user,
 * metadata and file selection become read-only properties; SessionId, Frontends and FromHookName
 * are optional and stay null unless assigned after construction.
 */
using PriraTor.WebApps.Indexing.Domain.Item.Events;
using PriraTor.WebApps.Metadata;
using MediatR;

namespace PriraTor.WebApps.Indexing.Domain.Commands.ProcessorV2;

public class ProcessItemV2Command(
    Guid itemId,
    Guid actionId,
    string userId,
    IMetadataCollection metadata,
    FileSelection fileSelection) : IRequest<Guid>
{
    public Guid ItemId { get; } = itemId;
    public Guid ActionId { get; } = actionId;
    public Guid? SessionId { get; set; }
    public string UserId { get; } = userId;
    public IMetadataCollection Metadata { get; } = metadata;
    public IMetadataCollection? Frontends { get; set; }
    public FileSelection FileSelection { get; } = fileSelection;
    public string FromHookName { get; set; }
}

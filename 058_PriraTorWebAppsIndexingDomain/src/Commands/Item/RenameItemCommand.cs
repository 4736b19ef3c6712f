/*
 * MediatR request with no response carrying an item id, the new name and the old name; only
 * OldName cannot be reassigned later.
 */
using MediatR;

namespace PriraTor.WebApps.Indexing.Domain.Commands.Item;

public class RenameItemCommand: IRequest
{
    public RenameItemCommand(Guid itemId, string newName, string oldName)
    {
        ItemId = itemId;
        NewName = newName;
        OldName = oldName;
    }
    public Guid ItemId { get; set; }
    public string NewName { get; set; }
    public string OldName { get; }
}

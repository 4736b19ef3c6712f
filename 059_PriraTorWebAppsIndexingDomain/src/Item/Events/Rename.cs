using PriraTor.WebApps.Common.Domain;

namespace PriraTor.WebApps.Indexing.Domain.Item.Events;

/// <summary>
/// Raised when an item's file is renamed. Written for the build: Item.Rename applies it and the read
/// model projectors read NewName from it; it was not shipped.
/// </summary>
public class Rename : DomainEvent
{
    public Rename()
    {
    }

    public Rename(string newName, string oldName)
    {
        NewName = newName;
        OldName = oldName;
    }

    public string NewName { get; set; }

    public string OldName { get; set; }
}

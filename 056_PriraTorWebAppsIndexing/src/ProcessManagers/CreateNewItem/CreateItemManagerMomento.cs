/*
 * A plain settable snapshot of CreateItemManager state, filled and read by CreateMomento and
 * SetMomento.
 */
namespace PriraTor.WebApps.Indexing.ProcessManagers.CreateNewItem;

public class CreateItemManagerMomento
{
    public Guid ItemId { get; set; }

    public Guid? PreProcessorId { get; set; }

    public bool Completed { get; set; }

    public Guid Id { get; set; }
}

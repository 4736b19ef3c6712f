namespace PriraTor.WebApps
{
    /// <summary>
    /// An item with an identifier; SortById orders such items by it.
    /// </summary>
    public interface IHasId<out TId>
    {
        TId Id { get; }
    }
}

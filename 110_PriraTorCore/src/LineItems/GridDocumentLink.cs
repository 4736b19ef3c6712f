/*
 * Immutable pair of a document Uid and Name, with ToString showing both values.
 */
namespace PriraTor.Core.LineItems;

public class GridDocumentLink(string uid, string name)
{
    public string Uid { get; } = uid;

    public string Name { get; } = name;

    /// <inheritdoc />
    public override string ToString()
    {
        return $"{{ Uid='{Uid}' Name '{Name}' }}";
    }
}

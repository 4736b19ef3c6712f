/*
 * Holds a name and typed id pair that Serialise writes as "Name || Id" for the deriving classes to
 * parse back.
 */
namespace PriraTor.Connectors.Norvetra.Library;

public abstract class ItemMonikerBase<T>
{
    public const string DELIMITER = "||";
    public const int DELIMITER_SIZE = 2;

    public string Name { get; set; }

    public T Id { get; set; }

    public string Serialise() => $"{Name} {DELIMITER} {Id}";
}

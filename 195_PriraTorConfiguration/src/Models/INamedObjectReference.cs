/*
 * Refers to another object by name and uid, and reports whether the reference is empty.
 */
namespace PriraTor.Configuration.Models
{
    public interface INamedObjectReference 
    {
        string Name { get; }
        string Uid { get; }

        bool IsEmpty { get; }
    }
}

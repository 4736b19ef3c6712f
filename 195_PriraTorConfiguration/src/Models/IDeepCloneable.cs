/*
 * Declares one generic operation that returns a deep copy as T.
 */
namespace PriraTor.Configuration.Models
{
    public interface IDeepCloneable<T>
    {
        T DeepClone();
    }
}

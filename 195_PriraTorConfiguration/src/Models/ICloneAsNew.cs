/*
 * Declares one generic operation that produces a new T from the implementing object.
 */
namespace PriraTor.Configuration.Models
{
    public interface ICloneAsNew<T>
    {
        T CloneAsNew();
    }
}

/*
 * Top-level configuration objects carry a settable name and meta settings; the generic form adds
 * deep cloning, renamed copies and named references.
 */
namespace PriraTor.Configuration.Models
{
    public interface IPrimaryConfigurationObject
    {
        // Name
        string Name { get; set; }

        PrimaryMetaSettings Meta { get; set; }
    }

    public interface IPrimaryConfigurationObject<T> : IPrimaryConfigurationObject, IDeepCloneable<T>
    {
        T CloneAsNew(string new_name);

        NamedObjectReference<T> ToNamedReference();
    }
}

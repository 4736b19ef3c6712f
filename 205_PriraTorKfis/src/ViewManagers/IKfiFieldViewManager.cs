/*
 * Tells the view that a named property of an indexed field changed.
 */
namespace PriraTor.Kfis.ViewManagers
{
    public interface IKfiFieldViewManager
    {
        void PropertyChanged(int field_index, string property_name);
    }
}

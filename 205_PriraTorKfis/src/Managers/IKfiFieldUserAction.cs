/*
 * Describes a user action on a field by its action type.
 */
using PriraTor.Kfis.Contexts;

namespace PriraTor.Kfis.Managers
{
    public interface IKfiFieldUserAction
    {
        KfiFieldUserActionTypes Type { get; }
    }
}

/*
 * A user action on the KFI: its type plus a pending field value.
 */
using PriraTor.Kfis.Contexts;

namespace PriraTor.Kfis.Managers
{
    public interface IKfiUserAction
    {
        KfiUserActionTypes Type { get; }
        PendingFieldValue PendingFieldValue { get; }
    }
}

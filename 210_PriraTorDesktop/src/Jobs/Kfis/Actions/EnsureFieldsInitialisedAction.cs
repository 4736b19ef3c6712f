/*
 * Profile user action whose Type is always EnsureFieldsInitialised; its only data is a settable
 * PendingFieldValue.
 */
using PriraTor.Kfis.Managers;

namespace PriraTor.Desktop.Jobs.Kfis.Actions
{
    internal class EnsureFieldsInitialisedAction : IKfiProfileAction, IProfileUserAction
    {
        public KfiProfileActionTypes Type => KfiProfileActionTypes.EnsureFieldsInitialised;
        public PendingFieldValue PendingFieldValue { get; set; }
    }
}

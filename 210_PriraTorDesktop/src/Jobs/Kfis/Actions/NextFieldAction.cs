/*
 * Profile user action of fixed Type NextField, carrying a PendingFieldValue and an
 * OverrideValidation flag set by the caller.
 */
using PriraTor.Kfis.Managers;

namespace PriraTor.Desktop.Jobs.Kfis.Actions
{
    internal class NextFieldAction : IKfiProfileAction, IProfileUserAction
    {
        public KfiProfileActionTypes Type => KfiProfileActionTypes.NextField;
        public PendingFieldValue PendingFieldValue { get; set; }
        public bool OverrideValidation { get; set; }
    }
}

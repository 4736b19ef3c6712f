/*
 * Profile user action of fixed Type ResetField, carrying a PendingFieldValue and the FieldIndex it
 * applies to.
 */
using PriraTor.Kfis.Managers;

namespace PriraTor.Desktop.Jobs.Kfis.Actions
{
    internal class ResetFieldAction : IKfiProfileAction, IProfileUserAction
    {
        public KfiProfileActionTypes Type => KfiProfileActionTypes.ResetField;
        public PendingFieldValue PendingFieldValue { get; set; }
        public int FieldIndex { get; set; }
    }
}

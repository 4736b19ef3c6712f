/*
 * Profile user action of fixed Type ToggleOmrValue, carrying a PendingFieldValue and the
 * FieldIndex it applies to.
 */
using PriraTor.Kfis.Managers;

namespace PriraTor.Desktop.Jobs.Kfis.Actions
{
    internal class ToggleOmrValueAction : IKfiProfileAction, IProfileUserAction
    {
        public KfiProfileActionTypes Type => KfiProfileActionTypes.ToggleOmrValue;
        public PendingFieldValue PendingFieldValue { get; set; }
        public int FieldIndex { get; set; }
    }
}

/*
 * Profile user action of fixed Type SwitchKfi, carrying a PendingFieldValue and a required KfiName
 * set only at construction.
 */
using PriraTor.Kfis.Managers;

namespace PriraTor.Desktop.Jobs.Kfis.Actions
{
    internal class SwitchKfiAction : IKfiProfileAction, IProfileUserAction
    {
        public KfiProfileActionTypes Type => KfiProfileActionTypes.SwitchKfi;
        public PendingFieldValue PendingFieldValue { get; set; }
        public required string KfiName { get; init; }
    }
}

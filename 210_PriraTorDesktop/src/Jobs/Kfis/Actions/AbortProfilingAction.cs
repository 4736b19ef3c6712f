/*
 * Profile user action whose Type is fixed to AbortProfiling; it carries only a PendingFieldValue.
 */
using PriraTor.Kfis.Managers;

namespace PriraTor.Desktop.Jobs.Kfis.Actions
{
    internal class AbortProfilingAction : IKfiProfileAction, IProfileUserAction
    {
        public KfiProfileActionTypes Type => KfiProfileActionTypes.AbortProfiling;
        public PendingFieldValue PendingFieldValue { get; set; }
    }
}

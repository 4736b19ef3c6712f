/*
 * Profile user action of fixed Type MoveToField that carries a PendingFieldValue, a target
 * FieldIndex and a StopOnField flag.
 */
using PriraTor.Kfis.Managers;

namespace PriraTor.Desktop.Jobs.Kfis.Actions
{
    internal class MoveToFieldAction : IKfiProfileAction, IProfileUserAction
    {
        public KfiProfileActionTypes Type => KfiProfileActionTypes.MoveToField;
        public PendingFieldValue PendingFieldValue { get; set; }
        public int FieldIndex { get; set; }                     
        public bool StopOnField { get; set; }
    }
}

/*
 * Profile user action of fixed Type DocumentModified with only a PendingFieldValue; SubmittedState
 * throws NotSupportedException for it.
 */
using PriraTor.Kfis.Managers;

namespace PriraTor.Desktop.Jobs.Kfis.Actions
{
    internal class DocumentModifiedAction : IKfiProfileAction, IProfileUserAction
    {
        public KfiProfileActionTypes Type => KfiProfileActionTypes.DocumentModified;
        public PendingFieldValue PendingFieldValue { get; set; }
    }
}

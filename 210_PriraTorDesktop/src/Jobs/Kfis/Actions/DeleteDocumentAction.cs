/*
 * Profile user action whose Type is fixed to DeleteDocument; it carries only a PendingFieldValue.
 */
using PriraTor.Kfis.Managers;

namespace PriraTor.Desktop.Jobs.Kfis.Actions
{
    internal class DeleteDocumentAction : IKfiProfileAction, IProfileUserAction
    {
        public KfiProfileActionTypes Type => KfiProfileActionTypes.DeleteDocument;
        public PendingFieldValue PendingFieldValue { get; set; }
    }
}

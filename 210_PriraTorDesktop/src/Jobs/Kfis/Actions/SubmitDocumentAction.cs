/*
 * Profile user action whose Type is fixed to SubmitDocument; it carries only a PendingFieldValue.
 */
using PriraTor.Kfis.Managers;

namespace PriraTor.Desktop.Jobs.Kfis.Actions
{
    internal class SubmitDocumentAction : IKfiProfileAction, IProfileUserAction
    {
        public KfiProfileActionTypes Type => KfiProfileActionTypes.SubmitDocument;
        public PendingFieldValue PendingFieldValue { get; set; }
    }
}

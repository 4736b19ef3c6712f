/*
 * Profile user action whose Type is fixed to EmailDocument; it carries only a PendingFieldValue.
 */
using PriraTor.Kfis.Managers;

namespace PriraTor.Desktop.Jobs.Kfis.Actions
{
    internal class EmailDocumentAction : IKfiProfileAction, IProfileUserAction
    {
        public KfiProfileActionTypes Type => KfiProfileActionTypes.EmailDocument;
        public PendingFieldValue PendingFieldValue { get; set; }
    }
}

/*
 * Profile user action whose Type is always RedirectDocument; its only data is a settable
 * PendingFieldValue.
 */
using PriraTor.Kfis.Managers;

namespace PriraTor.Desktop.Jobs.Kfis.Actions
{
    internal class RedirectDocumentAction : IKfiProfileAction, IProfileUserAction
    {
        public KfiProfileActionTypes Type => KfiProfileActionTypes.RedirectDocument;
        public PendingFieldValue PendingFieldValue { get; set; }
    }
}

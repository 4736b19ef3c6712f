/*
 * Holds one output document's tracking data: a fixed Uid and local instance set at construction,
 * plus a settable server copy, row version and state.
 */
using PriraTor.Configuration.Models;

namespace PriraTor.Core.LineItems.Remoting
{
    public class GridOutputDocumentChangeTracker
    {
        public string Uid { get; }

        public GridOutputDocumentConfiguration LocalDocument { get; }

        public GridOutputDocumentConfiguration ServerDocument { get; set; }

        public byte[] RowVersion { get; set; }

        public GridProfileDocumentState State { get; set; }

        public GridOutputDocumentChangeTracker(string uid, GridOutputDocumentConfiguration local_copy)
        {
            // An empty Uid also raises ArgumentNullException, as does a null local copy.
            if (string.IsNullOrEmpty(uid))
            {
                throw new System.ArgumentNullException(nameof(uid));
            }

            Uid = uid;
            LocalDocument = local_copy ?? throw new System.ArgumentNullException(nameof(local_copy));
        }
    }
}

/*
 * Holds a uid and a local GridInputDocumentConfiguration, both required and fixed at construction,
 * together with a settable server copy, row version bytes and a GridProfileDocumentState.
 */
using System;
using PriraTor.Configuration.Models;

namespace PriraTor.Core.LineItems.Remoting
{
    public class GridInputDocumentChangeTracker
    {
        public GridInputDocumentChangeTracker(string uid, GridInputDocumentConfiguration local_copy)
        {
            // An empty uid is rejected just like a null one, both with ArgumentNullException.
            if (string.IsNullOrEmpty(uid)) throw new ArgumentNullException(nameof(uid));
            Uid = uid;
            LocalDocument = local_copy ?? throw new ArgumentNullException(nameof(local_copy));
        }

        public string Uid { get; }

        public GridInputDocumentConfiguration LocalDocument { get; }

        public GridInputDocumentConfiguration ServerDocument { get; set; }

        public byte[] RowVersion { get; set; }

        public GridProfileDocumentState State { get; set; }
    }
}

/*
 * Outcome of choosing import files; Succeeded only checks Exception, so a user cancel still
 * reports true.
 */
using System;

namespace PriraTor.Desktop.Jobs.Managers
{
    class ImportFileSelectionResult
    {
        public ImportFileDetails ImportFileDetails { get; set; }
        public bool UserCancelled { get; set; }

        public Exception Exception { get; set; }

        public bool Succeeded => Exception == null;
    }
}

/*
 * An exception type for a skipped batch import, with the three usual Exception constructors.
 */
using System;

namespace PriraTor.Core.Routing
{
    public class ImportOfBatchSkipped : Exception
    {
        public ImportOfBatchSkipped()
        {
        }

        public ImportOfBatchSkipped(string message)
            : base(message)
        {
        }

        public ImportOfBatchSkipped(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}

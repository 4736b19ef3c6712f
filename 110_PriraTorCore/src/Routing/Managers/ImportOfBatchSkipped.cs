/*
 * An exception type with no members beyond the usual constructors; the protected one rebuilds an
 * instance from serialization data.
 */
using System;
using System.Runtime.Serialization;

namespace PriraTor.Core.Routing.Managers
{
    public class ImportOfBatchSkipped : Exception
    {
        public ImportOfBatchSkipped()
        {
        }

        public ImportOfBatchSkipped(string message) : base(message)
        {
        }

        public ImportOfBatchSkipped(string message, Exception innerException) : base(message, innerException)
        {
        }

        protected ImportOfBatchSkipped(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}

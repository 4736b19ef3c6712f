/*
 * Thrown by SqlDate when none of its probed date expressions runs on a connection; SqlDate
 * rethrows it instead of falling back to GETDATE().
 */
using System;
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Odbc.Data
{
    class SqlDateKeywordException : Exception
    {
        public SqlDateKeywordException()
        {
        }

        public SqlDateKeywordException(string message) : base(message)
        {
        }

        public SqlDateKeywordException(string message, Exception innerException) : base(message, innerException)
        {
        }

        protected SqlDateKeywordException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}

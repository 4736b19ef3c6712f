/*
 * Raised when none of the probed current-date expressions runs on a connection, with the standard
 * exception constructors plus the serialization constructor.
 */
using System;
using System.Runtime.Serialization;

namespace PriraTor.Data
{
	[Serializable]
	public class SqlDateKeywordException : Exception
	{
		public SqlDateKeywordException()
		{ }

		public SqlDateKeywordException(string message)
			: base(message)
		{ }

		public SqlDateKeywordException(string message, Exception innerException)
			: base(message, innerException)
		{ }

		protected SqlDateKeywordException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{ }
	}
}

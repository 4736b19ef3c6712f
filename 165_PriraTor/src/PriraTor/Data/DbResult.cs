/*
 * Immutable outcome of a database call: on success it holds a row count, on failure an error
 * message, and the constructor used decides which.
 */
using System.Diagnostics.CodeAnalysis;

namespace PriraTor.Data
{
	public class DbResult
	{
		public DbResult(int rows_affected )
		{
			RowsAffected = rows_affected;
			Succeeded = true;
		}

		public DbResult(string error_message)
		{
			ErrorMessage = error_message;
			Succeeded = false;
		}
	
		public string ErrorMessage { get; }

		[MemberNotNullWhen(false, nameof( ErrorMessage))]
		public bool Succeeded { get; }

		public virtual int RowsAffected { get; }
	}
}

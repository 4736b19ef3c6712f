using System.Collections.Generic;

namespace PriraTor.WebApps.Connectors.Sdk
{
	public class ActionResult
	{
		public ActionResult()
		{

		}

		/// <summary>
		/// A null or empty message leaves Errors null rather than holding a blank entry, so callers
		/// can treat a null Errors as "no errors".
		/// </summary>
		// Preferred where the message is a null literal (the Xero connector, 138, passes null).
		[System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
		public ActionResult(StatusCodes status_code, string? error_message = null)
			:this(status_code, SingleOrNullErrorMessages(error_message))
		{			
		}

		/// <summary>
		/// Errors keeps the caller's sequence as given, so changes made to it afterwards show
		/// through.
		/// </summary>
		public ActionResult(StatusCodes status_code, IEnumerable<string>? error_messages)
		{
			Status = status_code;
			Errors = error_messages;
		}

		/// <summary>
		/// Wraps a single message in a one-element array, or returns null when there is nothing to
		/// report.
		/// </summary>
		private static string[]? SingleOrNullErrorMessages(string? error_message)
		{
			if (!string.IsNullOrEmpty(error_message))
			{
				return [error_message];
			}
			return null;			
		}		

		/// <summary>
		/// Overall result status
		/// </summary>
		public StatusCodes Status { get; set; }

		/// <summary>
		/// Is interactive authorisation required
		/// </summary>
		public bool InteractiveAuthorisationRequired { get; set; }

		/// <summary>
		/// List of operation error messages.
		/// </summary>
		public IEnumerable<string>? Errors { get; set; }

		/// <summary>A message for the user beside the status (e.g. a connection test's outcome).</summary>
		public string? Message { get; set; }
	}
}

using System.Collections.Generic;

namespace PriraTor.Connectors.Sdk.Service.Actions.Lookup
{
	/// <summary>
	/// Result of fetching lookup values from a connector.
	/// </summary>
	public class LookupValuesResult : ActionResult
	{
		public LookupValuesResult()
		{				
		}

		
		/// <summary>
		/// A single error is always wrapped in a one-element array, and Values is left null.
		/// </summary>
		public LookupValuesResult(StatusCodes status, string? error)
			: this(status, null, [error!])
		{				
		}

		public LookupValuesResult(StatusCodes status, IEnumerable<string>? errors)
			: this(status, null, errors)
		{				
		}

		
		/// <summary>
		/// Success form: Errors stays null.
		/// </summary>
		// An empty collection literal (new LookupValuesResult(status, [])) takes this form: no values, no errors.
		[System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
		public LookupValuesResult(StatusCodes status, IEnumerable<ILookupValue>? values)
			: this(status, values, null)
		{				
		}
		

		public LookupValuesResult(StatusCodes status, IEnumerable<ILookupValue>? values, IEnumerable<string>? errors)
		{
			Status = status;
			Values = values;
			Errors = errors;
		}

		/// <summary>
		/// Lookup value pairs.
		/// </summary>
		public IEnumerable<ILookupValue>? Values { get; set; }
	}
}

namespace PriraTor.Connectors.DocuShare.Flex.Library;

public enum ResultStatus
{
	/// <summary>
	/// Successful operation (HTTP response code is 200-299).
	/// </summary>
	Success,

	/// <summary>
	/// Operation was Cancelled (by the user).
	/// </summary>
	Cancelled,

	/// <summary>
	/// An Error occured during some point of the operation (HTTP response code is not 200-299).
	/// </summary>
	Error,

	/// <summary>
	/// Authentication Error (HTTP response code is 401).
	/// </summary>
	Unauthorised,
}

/*
 * Classes a client result; Success is first, so it is the default zero value.
 */
namespace PriraTor.Connectors.Dropbox.Library {
	public enum ResultStatus {
		Success,
		Cancelled,
		Error,
		Unauthorised
	}
}

/*
 * Result outcomes with implicit values Success 0, Error 1 and Unauthorised 2; an unset value
 * therefore reads as Success.
 */
namespace PriraTor.Connectors.IxmeVex.ApiClients {
	public enum StatusCodes {
		
		Success,
		
		Error,
		
		Unauthorised,
	}
}

/*
 * Carries the outcome of a client call as a status code plus an error message, and a generic
 * subclass adds the returned value. Success is true only when StatusCode is Fine, and the Error
 * overloads that take no status default to RequestError.
 */
using PriraTor.Connectors.Sdk.Service;
using System.Diagnostics;

namespace PriraTor.Connectors.AlraVia.ContentServer.Library;

[DebuggerDisplay("Success={Success} ErrorMessage='{ErrorMessage}'")]
public class ClientResult {
	public StatusCodes StatusCode { get; set; }
	public bool Success => StatusCode == StatusCodes.Fine;
	public string ErrorMessage { get; set; }

	public static ClientResult Ok() {
		return new ClientResult { StatusCode = StatusCodes.Fine };
	}

	public static ClientResult<T> Ok<T>(T value) {
		return new ClientResult<T> { StatusCode = StatusCodes.Fine, Value = value };
	}

	public static ClientResult Error(string error_message) {
		return new ClientResult { StatusCode = StatusCodes.RequestError, ErrorMessage = error_message };
	}

	public static ClientResult Error(StatusCodes result, string error_message) {
		return new ClientResult { StatusCode = result, ErrorMessage = error_message };
	}

	public static ClientResult<T> Error<T>(string error_message) {
		return new ClientResult<T> { StatusCode = StatusCodes.RequestError, ErrorMessage = error_message };
	}

	public static ClientResult<T> Error<T>(StatusCodes result, string error_message) {
		return new ClientResult<T> { StatusCode = result, ErrorMessage = error_message };
	}

	/// <summary>
	/// Re-types a result, usually a failure, for a caller that expects another value type: status
	/// and message are copied and Value is left at default(T).
	/// </summary>
	public ClientResult<T> AsType<T>() {
		return new ClientResult<T> { ErrorMessage = ErrorMessage, StatusCode = StatusCode, Value = default(T) };
	}

	/// <summary>
	/// Drops Value by building a base-class result with the same status and message.
	/// </summary>
	public ClientResult AsTypeless() {
		return new ClientResult { ErrorMessage = ErrorMessage, StatusCode = StatusCode };
	}
}

[DebuggerDisplay("Success={Success} ErrorMessage='{ErrorMessage}'")]
public class ClientResult<T> : ClientResult {
	public T Value { get; set; }
}

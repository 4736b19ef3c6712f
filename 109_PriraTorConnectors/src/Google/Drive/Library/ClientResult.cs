/*
 * Carries the outcome of a Drive client call as a status plus an optional error message. A generic
 * subclass also carries a value on success. Static factories build a result for each status.
 * AsType copies the status and message into a typed result, so a failure can be passed on as a
 * different result type.
 */
namespace PriraTor.Connectors.Google.Drive.Library;

public class ClientResult
{
	public ResultStatus Status { get; init; }

	public bool Success => Status == ResultStatus.Success;

	public bool Cancelled => Status == ResultStatus.Cancelled;

	public string? ErrorMessage { get; init; }

	/// <summary>
	/// The new result's Value stays default(T); only Status and ErrorMessage carry over, so this
	/// suits forwarding a non-success result.
	/// </summary>
	public ClientResult<T> AsType<T>()
	{
		return new ClientResult<T>
		{
			ErrorMessage = ErrorMessage,
			Status = Status,
		};
	}

	public static ClientResult Ok() => new() { Status = ResultStatus.Success };

	public static ClientResult<T> Ok<T>(T value) => ClientResult<T>.Ok(value);

	public static ClientResult Cancel(string error_message) => new() { Status = ResultStatus.Cancelled, ErrorMessage = error_message };

	public static ClientResult<T> Cancel<T>(string error_message) => ClientResult<T>.Cancel(error_message);

	public static ClientResult Error(string error_message) => new() { Status = ResultStatus.Error, ErrorMessage = error_message };

	public static ClientResult Unauthorised(string error_message) => new() { Status = ResultStatus.Unauthorised, ErrorMessage = error_message };
}

public class ClientResult<T> : ClientResult
{
	public T? Value { get; init; }

	/// <summary>
	/// These factories use new to hide the base ones, so calls made through ClientResult&lt;T&gt;
	/// return the typed result instead of the plain one.
	/// </summary>
	public new static ClientResult<T> Ok(T value) => new() { Status = ResultStatus.Success, Value = value };

	public new static ClientResult<T> Cancel(string error_message) => new() { Status = ResultStatus.Cancelled, ErrorMessage = error_message };

	public new static ClientResult<T> Error(string error_message) => new() { Status = ResultStatus.Error, ErrorMessage = error_message };

	public new static ClientResult<T> Unauthorised(string error_message) => new() { Status = ResultStatus.Unauthorised, ErrorMessage = error_message };
}

namespace PriraTor.Connectors.Paydock.Library;

/// <summary>The outcome of a Paydock call: the value on success, else the service's (or the transport's) message.</summary>
public class ClientResult<T>
{
  public bool Success { get; init; }

  public T Value { get; init; } = default!;

  public string ErrorMessage { get; init; } = string.Empty;

  public static ClientResult<T> Ok(T value) => new() { Success = true, Value = value };

  public static ClientResult<T> Error(string error_message) => new() { Success = false, ErrorMessage = error_message };
}

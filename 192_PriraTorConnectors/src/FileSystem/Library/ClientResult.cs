namespace PriraTor.Connectors.FileSystem.Library;

/// <summary>
/// The outcome of a file-system call: the value on success, or the error message.
/// </summary>
internal sealed class ClientResult<T>
{
    private ClientResult(bool success, T? value, string? error_message)
    {
        Success = success;
        Value = value;
        ErrorMessage = error_message;
    }

    public bool Success { get; }

    public T? Value { get; }

    public string? ErrorMessage { get; }

    public static ClientResult<T> Ok(T value) => new(true, value, null);

    public static ClientResult<T> Error(string error_message) => new(false, default, error_message);
}

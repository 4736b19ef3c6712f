/*
 * Result types for SFTP operations: a success flag with an error message, and a generic form that
 * also carries a value. The nullability attributes let callers use ErrorMessage or Value without
 * null checks after testing IsSuccess or IsFailed.
 */
using System.Diagnostics.CodeAnalysis;
using Renci.SshNet.Common;

namespace PriraTor.Connectors.Sftp.Library;

public sealed class SftpClientResult
{
    private readonly bool _success;

    public SftpClientResult(bool success, string error_message)
    {
        this._success = success;
        ErrorMessage = error_message;
    }
	
    [MemberNotNullWhen(false, nameof(ErrorMessage))]
    public bool IsSuccess => _success;

    [MemberNotNullWhen(true, nameof(ErrorMessage))]
    public bool IsFailed => !IsSuccess;

	
    public string? ErrorMessage { get; }
    /// <summary>
    /// Success results carry a null ErrorMessage.
    /// </summary>
    public static SftpClientResult Ok() => new SftpClientResult(true, null );
    public static SftpClientResult Fail(string error_message) => new SftpClientResult(false, error_message );
    /// <summary>
    /// Lets a method whose return type is SftpClientResult return a caught SshException directly,
    /// as a failure holding its message.
    /// </summary>
    public static implicit operator SftpClientResult(SshException ex) => Fail(ex.Message);
}  
    
public sealed class SftpClientResult<T>
{
    private readonly bool _isSuccess;
    private readonly T? _value;

    public SftpClientResult(T value)
    {
        _isSuccess = true;
        _value = value;
        ErrorMessage = null;
    }
    public SftpClientResult(string error_message)
    {
        _isSuccess = false;
        // On failure Value is the default for T, for example null for a list.
        _value = default;
        ErrorMessage = error_message;
    }
	
    [MemberNotNullWhen(false, nameof(ErrorMessage))]
    [MemberNotNullWhen(true, nameof(Value))]
    public bool IsSuccess => _isSuccess;

    [MemberNotNullWhen(true, nameof(ErrorMessage))]   // if IsFailed returns true, then ErrorMessage is not null
    [MemberNotNullWhen(false, nameof(Value))]         // if IsFailed returns false, then Value is not null
    public bool IsFailed => !IsSuccess;

    public T? Value => _value;

    public string? ErrorMessage { get; }
    public static SftpClientResult<T> Ok( T value ) => new SftpClientResult<T>( value );
    public static SftpClientResult<T> Fail(string error_message) => new SftpClientResult<T>(error_message);
}

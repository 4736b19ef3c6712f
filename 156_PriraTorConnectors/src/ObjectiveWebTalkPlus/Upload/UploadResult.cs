using System.ComponentModel;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Upload;

/// <summary>
///     Represents the result of <see cref="ObjectiveWebTalkPlusCrawlerConnector.Upload" />.
/// </summary>
[ImmutableObject(true)]
internal record UploadResult
{
    /// <summary>
    ///     Gets or sets the status.
    /// </summary>
    public UploadStatus Status { get; init; }

    /// <summary>
    ///     Is the operation a success.
    /// </summary>
    public bool Succeeded => Status == UploadStatus.Success;

    /// <summary>
    ///     Gets or sets an error message.
    /// </summary>
    public string? ErrorMessage { get; init; }

    /// <summary>
    ///     Create a success result.
    /// </summary>
    public static UploadResult Success() =>
        new()
        {
            Status = UploadStatus.Success
        };

    /// <summary>
    ///     Create a success result.
    /// </summary>
    /// <typeparam name="T">The value type.</typeparam>
    /// <param name="value">The value.</param>
    public static UploadResult<T> Success<T>(T value) =>
        new()
        {
            Status = UploadStatus.Success,
            Value = value
        };

    /// <summary>
    ///     Create a cancelled result.
    /// </summary>
    /// <param name="error_message">The error message.</param>
    public static UploadResult Cancelled(string error_message) =>
        new()
        {
            Status = UploadStatus.Cancelled,
            ErrorMessage = error_message
        };

    /// <summary>
    ///     Create an unauthorised result.
    /// </summary>
    /// <param name="error_message">The error message.</param>
    public static UploadResult Unauthorised(string error_message) =>
        new()
        {
            Status = UploadStatus.Unauthorised,
            ErrorMessage = error_message
        };

    /// <summary>
    ///     Create an error result.
    /// </summary>
    /// <param name="error_message">The error message.</param>
    public static UploadResult Error(string error_message) =>
        new()
        {
            Status = UploadStatus.Error,
            ErrorMessage = error_message
        };
}

/// <summary>
///     Represents the result of <see cref="ObjectiveWebTalkPlusCrawlerConnector.Upload" />.
/// </summary>
/// <typeparam name="T">The value type of the result.</typeparam>
[ImmutableObject(true)]
internal record UploadResult<T>
{
    /// <summary>
    ///     Gets or sets the status.
    /// </summary>
    public UploadStatus Status { get; init; }

    /// <summary>
    ///     Is the operation a success.
    /// </summary>
    public bool Succeeded => Status == UploadStatus.Success;

    /// <summary>
    ///     Gets or sets an error message.
    /// </summary>
    public string? ErrorMessage { get; init; }

    /// <summary>
    ///     Gets the value.
    /// </summary>
    public T? Value { get; init; }

    /// <summary>
    ///     Convert a <see cref="UploadResult" /> into <see cref="UploadResult{T}" />.
    /// </summary>
    /// <param name="result">The result.</param>
    /// <remarks>The <typeparamref name="T" /> value will be <see langword="null" />.</remarks>
    public static implicit operator UploadResult<T>(UploadResult result) =>
        new()
        {
            Status = result.Status,
            ErrorMessage = result.ErrorMessage
        };

    /// <summary>
    ///     Convert a <see cref="UploadResult{T}" /> into <see cref="UploadResult" />.
    /// </summary>
    /// <param name="result">The result.</param>
    /// <remarks>The <typeparamref name="T" /> value will be lost.</remarks>
    public static implicit operator UploadResult(UploadResult<T> result) =>
        new()
        {
            Status = result.Status,
            ErrorMessage = result.ErrorMessage
        };
}

using System;
using System.Diagnostics;

namespace AlraVia.ContentServer.Rest.Api.Clients
{
    /// <summary>
    /// Wraps the API contract response, optionally providing a resource object.
    /// </summary>
    [DebuggerDisplay("Success={Success} ErrorMessage='{ErrorMessage}'")]
    public class ClientResult : IClientResult
    {
        /// <summary>
        /// Whether the API contract request was successful.
        /// </summary>
        public required ResultStatus Status { get; init; }

        /// <summary>
        /// Whether the API contract request was successful.
        /// </summary>
        public bool Success => Status == ResultStatus.Success;

        /// <summary>
        /// Whether the request status is a cancellation.
        /// </summary>
        public bool Cancelled => Status == ResultStatus.Cancelled;

        /// <summary>
        /// gets any error message.
        /// </summary>
        public string? ErrorMessage { get; init; }

        /// <summary>Create a successful API result object.</summary>
        /// <returns>The client result object.</returns>
        public static ClientResult Ok()
        {
            return new ClientResult {Status = ResultStatus.Success};
        }

        /// <summary>Create a successful API result object.</summary>
        /// <typeparam name="T">The type of the success result value.</typeparam>
        /// <param name="value">The success result value.</param>
        /// <returns>The client result object.</returns>
        public static ClientResult<T> Ok<T>(T value)
        {
            return new ClientResult<T>
            {
                Status = ResultStatus.Success,
                Value = value
            };
        }

        /// <summary>Create a cancellation API result object.</summary>
        /// <param name="error_message">An error message, related to the cancellation..</param>
        /// <returns>The client result object.</returns>
        public static ClientResult Cancel(string? error_message)
        {
            return new ClientResult { Status = ResultStatus.Cancelled, ErrorMessage = error_message };
        }

        /// <summary>Create an error API result object.</summary>
        /// <param name="error_message">An error message..</param>
        /// <returns>The client result object.</returns>
        public static ClientResult Error(string? error_message)
        {
            return new ClientResult { Status = ResultStatus.Error, ErrorMessage = error_message };
        }

        /// <summary>Create an unauthorised API result object.</summary>
        /// <param name="error_message">An error message.</param>
        /// <returns>The client result object.</returns>
        public static ClientResult Unauthorised(string? error_message)
        {
            return new ClientResult { Status = ResultStatus.Unauthorised, ErrorMessage = error_message };
        }
    }

    /// <summary>
    /// Wraps the API contract response, optionally providing a resource object.
    /// </summary>
    /// <typeparam name="T">The type of the resource which may be requested in the API contract.</typeparam>
    [DebuggerDisplay("Success={Success} ErrorMessage='{ErrorMessage}'")]
    public class ClientResult<T> : IClientResult
    {
        /// <summary>
        /// Whether the API contract request was successful.
        /// </summary>
        public required ResultStatus Status { get; init; }

        /// <summary>
        /// Whether the API contract request was successful.
        /// </summary>
        public bool Success => Status == ResultStatus.Success;

        /// <summary>
        /// Whether the request status is a cancellation.
        /// </summary>
        public bool Cancelled => Status == ResultStatus.Cancelled;

        /// <summary>
        /// gets any error message.
        /// </summary>
        public string? ErrorMessage { get; init; }

        /// <summary>
        /// Gets the resource object which can be provided in the result.
        /// </summary>
        public T? Value { get; init; }

        /// <summary>
        /// Convert a normal client result into a typed client result.
        /// </summary>
        /// <typeparam name="TOther">The new client result type to convert to.</typeparam>
        /// <returns>The newly typed result.</returns>
        public ClientResult<TOther> AsType<TOther>()
        {
            return new ClientResult<TOther> { ErrorMessage = ErrorMessage, Status = Status};
        }

        /// <summary>
        /// Convert a generic client result to a typed client result.
        /// </summary>
        /// <param name="result">The untyped client result to convert from.</param>
        /// <returns>The newly typed client result.</returns>
        public static implicit operator ClientResult<T>(ClientResult result)
        {
            return new ClientResult<T>{Status = result.Status, ErrorMessage = result.ErrorMessage}; 
        }

        /// <summary>
        /// Convert a typed client result to a generic client result.
        /// </summary>
        /// <param name="result">The typed client result to convert from.</param>
        /// <returns>The newly typed client result.</returns>
        public static implicit operator ClientResult(ClientResult<T> result)
        {
            return new ClientResult { Status = result.Status, ErrorMessage = result.ErrorMessage }; 
        }
    }
}

/*
 * Wraps an operation's outcome as either a value or error details, so callers test IsSuccess
 * instead of catching exceptions. The static helpers build each form: Success stores the value,
 * and the Error overloads fill ClientErrorInfo from an exception or from a message.
 */
using System;
using System.Runtime.InteropServices;

namespace PriraTor.Connectors.TrimNet.Library
{
    public class ClientResult<T>
    {
        /// <summary>
        /// Success is judged only by Error being null, so a result holding a null Value still
        /// counts as a success.
        /// </summary>
        public bool IsSuccess => this.Error == null;

        public T? Value { get; set; }

        public ClientErrorInfo? Error { get; set; }
    }

    public class ClientErrorInfo
    {
        public string? Message { get; set; }

        public string? TypeName { get; set; }

        public int ErrorCode { get; set; }
    }

    public static class ClientResult
    {
        public static ClientResult<T?> Success<T>(T? value)
        {
            var result = new ClientResult<T?> { Value = value };

            return result;
        }

        public static ClientResult<T?> Error<T>(Exception ex)
        {
            var error = new ClientErrorInfo
            {
                Message = ex.Message,
                TypeName = ex.GetType().FullName,
            };

            // Only COM and SEH exceptions have their HRESULT copied; for every other exception
            // ErrorCode stays 0.
            if (ex is COMException com_exception)
            {
                error.ErrorCode = com_exception.ErrorCode;
            }
            else if (ex is SEHException seh_exception)
            {
                error.ErrorCode = seh_exception.ErrorCode;
            }

            var result = new ClientResult<T?>
            {
                Error = error,
            };

            return result;
        }

        public static ClientResult<T?> Error<T>(string message)
        {
            // A message-only error has a null TypeName and an ErrorCode of 0.
            var result = new ClientResult<T?>
            {
                Error = new ClientErrorInfo { Message = message },
            };

            return result;
        }
    }
}

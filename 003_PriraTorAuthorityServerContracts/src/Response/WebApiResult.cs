/*
 * Defines the reply envelope for API calls: an ok flag, the UTC timestamp at creation, an optional
 * error code and message, and a result. Static factories build success, failure and conflict
 * replies. The non-generic form carries a bool result that mirrors ok, and WebApiResult<T> carries
 * a typed payload instead.
 */
using System;

namespace PriraTor.AuthorityServer.Contracts.Response
{
    public class WebApiResult
    {
        public bool ok { get; set; }
        public DateTime Timestamp { get; set; }
        public string ErrorCode { get; set; }
        public string ErrorMessage { get; set; }
        public bool result { get; set; }

        public static WebApiResult Success() => new WebApiResult
        {
            ok = true, 
            Timestamp = DateTime.UtcNow, 
            result = true
        };

        /// <summary>
        /// ErrorCode stays null here; among these factories only Conflict sets it.
        /// </summary>
        public static WebApiResult Failure(string error_message) => new WebApiResult
        {
            ok = false, 
            Timestamp = DateTime.UtcNow, 
            ErrorMessage = error_message,
            result = false
        };

        /// <summary>
        /// Both ErrorCode and ErrorMessage are set, and result is false to match ok.
        /// </summary>
        public static WebApiResult Conflict(string error_code, string error_message) => new WebApiResult
        {
            ok = false, 
            Timestamp = DateTime.UtcNow,
            ErrorCode = error_code,
            ErrorMessage = error_message,
            result = false
        };
    }

    public class WebApiResult<T>
    {
        public bool ok { get; set; }
        public DateTime Timestamp { get; set; }
        public string ErrorCode { get; set; }
        public string ErrorMessage { get; set; }
        public T result { get; set; }

        /// <summary>
        /// Only this factory sets ok to true; ErrorCode and ErrorMessage stay null.
        /// </summary>
        public static WebApiResult<T> Success(T result) => new WebApiResult<T>
        {
            ok = true, 
            Timestamp = DateTime.UtcNow, 
            result = result
        };

        /// <summary>
        /// result is left at default(T), for example null for a reference type or 0 for an int.
        /// </summary>
        public static WebApiResult<T> Failure(string error_message) => new WebApiResult<T>
        {
            ok = false, 
            Timestamp = DateTime.UtcNow, 
            ErrorMessage = error_message
        };

        /// <summary>
        /// Unlike Failure, this keeps a payload beside the error, so ok is false while result can
        /// still be non-null.
        /// </summary>
        public static WebApiResult<T> Conflict(T result, string error_code, string error_message) => new WebApiResult<T>
        {
            ok = false, 
            Timestamp = DateTime.UtcNow,
            ErrorCode = error_code,
            ErrorMessage = error_message,
            result = result
        };
    }

}

/*
 * Carries the outcome of a WebDavClient call: success with an optional value, or failure with an
 * error message. The static factories fill in the protected setters, and the generic subclass adds
 * a Value for calls that return data.
 */
namespace PriraTor.Connectors.WebDav.Library
{
    public class WebDavClientResult
    {
        public bool Success { get; protected set; }
        public string ErrorMessage { get; protected set; }

        public static WebDavClientResult Ok()
        {
            return new WebDavClientResult()
            {
                Success = true
            };
        }
        
        public static WebDavClientResult Error(string error_message)
        {
            return new WebDavClientResult()
            {
                Success = false,
                ErrorMessage = error_message
            };
        }

        public static WebDavClientResult<T> Ok<T>(T value)
        {
            return new WebDavClientResult<T>(value)
            {
                Success = true
            };
        }

        /// <summary>
        /// Error results carry default(T) as Value, which is null for reference types, so callers
        /// check Success before reading it.
        /// </summary>
        public static WebDavClientResult<T> Error<T>(string error_message)
        {
            return new WebDavClientResult<T>(default)
            {
                Success = false,
                ErrorMessage = error_message
            };
        }
    }

    public class WebDavClientResult<T> : WebDavClientResult
    {
        public T Value { get; private set; }
        public WebDavClientResult(T value = default)
        {
            Value = value;
        }
    }
}

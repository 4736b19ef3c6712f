using System;
using System.Collections.Generic;

namespace FentaZo.Exceptions;

/// <summary>
/// An unsuccessful reply of the FentaZo API (written for the build from HttpClientBase, which throws it, and the
/// extractor, which reports its status code and message).
/// </summary>
public class SwaggerException : Exception
{
    public SwaggerException(string message, int status_code, string response, IReadOnlyDictionary<string, IEnumerable<string>> headers, Exception inner_exception)
        : base(message, inner_exception)
    {
        StatusCode = status_code;
        Response = response;
        Headers = headers;
    }

    public int StatusCode { get; }

    public string Response { get; }

    public IReadOnlyDictionary<string, IEnumerable<string>> Headers { get; }
}

/// <summary>An unsuccessful reply whose body was read as the API's error model.</summary>
public class SwaggerException<TResult> : SwaggerException
{
    public SwaggerException(string message, int status_code, string response, IReadOnlyDictionary<string, IEnumerable<string>> headers, TResult result, Exception inner_exception)
        : base(message, status_code, response, headers, inner_exception)
    {
        Result = result;
    }

    public TResult Result { get; }
}

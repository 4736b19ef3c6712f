using System;
using System.Collections.Generic;

namespace AlraVia.eDocs.RestApi;

/// <summary>A call the API answered with an error status.</summary>
public class SwaggerException(string message, int status_code, string? response, IReadOnlyDictionary<string, IEnumerable<string>> headers, Exception? inner_exception = null)
	: Exception(message + "\n\nStatus: " + status_code + "\nResponse: \n" + response, inner_exception)
{
	public int StatusCode { get; } = status_code;

	public string? Response { get; } = response;

	public IReadOnlyDictionary<string, IEnumerable<string>> Headers { get; } = headers;
}

/// <summary>A call the API answered with an error status and an error body.</summary>
public class SwaggerException<TResult>(string message, int status_code, string? response, IReadOnlyDictionary<string, IEnumerable<string>> headers, TResult result, Exception? inner_exception = null)
	: SwaggerException(message, status_code, response, headers, inner_exception)
{
	public TResult Result { get; } = result;
}

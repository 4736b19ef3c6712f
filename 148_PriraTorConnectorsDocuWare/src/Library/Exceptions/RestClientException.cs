using DocuWare.Services.Http.Client;

namespace PriraTor.Connectors.DocuWare.Library.Exceptions;

/// <summary>
/// A request the DocuWare platform refused.
/// </summary>
internal class RestClientException(HttpClientRequestException inner_exception) : Exception(inner_exception.Message, inner_exception)
{
}

/// <summary>
/// The platform refused the credentials (401).
/// </summary>
internal class UnauthorisedException(HttpClientRequestException inner_exception) : RestClientException(inner_exception)
{
}

/// <summary>
/// The signed-in user may not do this (403).
/// </summary>
internal class ForbiddenException(HttpClientRequestException inner_exception) : RestClientException(inner_exception)
{
}

/*
 * Forwards placeholder replacement for a piece of text to a service, tags the request with the
 * current request's context id, and returns the replaced text.
 */
using PriraTor.Connectors.Sdk.Client;
using System;
using PriraTor.ConnectorHost.Shared.ApplicationServices;
using PriraTor.ConnectorHost.Shared.ApplicationServices.Contracts;
using PriraTor.ConnectorHost.Shared.ConnectorHostServices.Contracts;

namespace PriraTor.ConnectorHost.Client
{
	internal sealed class PlaceholderReplacer
	{
		private readonly RequestContext _requestContext;
		private readonly IReplacePlaceholderService _replacePlaceholderService;

		public PlaceholderReplacer(RequestContext request_context, IReplacePlaceholderService replace_placeholder_service)
		{
			_requestContext = request_context;
			_replacePlaceholderService = replace_placeholder_service;
		}

		public string ReplacePlaceholders(string input_text, ReplacePlaceholderOptions options = null, Func<string, string> value_mutate = null)
		{
			// Any value-mutation callback is refused with ArgumentException before the service is
			// called.
			if (value_mutate != null)
			{
				throw new ArgumentException("Parameter is not supported", nameof(value_mutate));
			}

			// Secure placeholders are included only when options explicitly asks for them; null
			// options counts as false.
			var r = new ReplacePlaceholdersRequest
			{
				ContextId = _requestContext.ContextId,
				IncludeSecurePlaceholders = options?.IncludeSecurePlaceholders ?? false,
				InputText = input_text
			};
			var result = _replacePlaceholderService.ReplacePlaceholders(r);
			// A failed result becomes an exception here, so Value is read only on success.
			result.ThrowIfFailed();
			return result.Value;
		}
	}
}

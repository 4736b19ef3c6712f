/*
 * Resolves NEXTSERVERIDCOUNTERVALUE(name) by asking IdCounterService for the named counter's
 * value. Any other text, an empty name or any exception yields null.
 */
using System;
using PriraTor.Core.AuthorityServer;
using PriraTor.Placeholders;
using JetBrains.Annotations;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Documents.Placeholders;

/// <summary>
/// Provides value replacement for a server ID counter placeholder.
/// </summary>
[UsedImplicitly]
public class ServerIdCounterPlaceholderHandler : IPlaceholderHandler
{
	private readonly IdCounterService _idCounterService;
	private readonly ILogger _logger;

	public ServerIdCounterPlaceholderHandler(IdCounterService id_counter_service, ILogger logger)
	{
		_idCounterService = id_counter_service;
		_logger = logger;
	}

	public ReplaceResult GetValue(string placeholder_text, string uppercase_placeholder_text)
	{
		try
		{
			const string x_prefix = "NEXTSERVERIDCOUNTERVALUE(";
			const string x_suffix = ")";
			if (uppercase_placeholder_text.StartsWith(x_prefix))
			{
				// The name is cut from the original text, so its case is kept. Each call passes a
				// fresh Guid to the service.
				string counter_name = PlaceholderFormatter.ExtractFormat(placeholder_text, x_prefix, x_suffix);
				if (!string.IsNullOrEmpty(counter_name))
					return new() { Value = _idCounterService.GetIDCounterValue(counter_name, Guid.NewGuid()) };

				_logger.LogWarning("A valid ID Counter name is required for placeholder <<NEXTSERVERIDCOUNTERVALUE>>");
			}
		}
		catch (Exception ex)
		{
			// Errors are logged and swallowed, so the caller gets null rather than an exception.
			_logger.LogError("{ex}", ex);
		}
		return null;
	}
}

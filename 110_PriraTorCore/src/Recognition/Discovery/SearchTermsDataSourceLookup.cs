/*
 * Runs a discovery profile's ODBC field lookup and turns the returned rows into newline-separated
 * search strings. Lookup builds settings with placeholder replacement and runs the query
 * synchronously. When the query fails with a message, it raises a warning notification.
 * GetSearchStrings wraps Lookup, disposes the result, and falls back to an empty string.
 */
using static PriraTor.Core.Common.ApplicationInstance;
using PriraTor.Configuration.Models;
using PriraTor.Core.Common.Notifications;
using PriraTor.Core.Data;
using PriraTor.Core.Kfis.Odbc;
using PriraTor.Data;
using PriraTor.Discovery.Abstractions;
using PriraTor.Placeholders;
using Microsoft.Extensions.Logging;
using System;
using System.Linq;
using System.Threading;

namespace PriraTor.Core.Recognition.Discovery;

public class SearchTermsDataSourceLookup(
	IDataSourceLookupHandlerFactory data_source_lookup_handler_factory, 
	PlaceholderReplacer placeholder_replacer, 
	IEventNotifier event_notifier, 
	ILogger logger) : ISearchTermsDataSourceLookup
{
	/// <summary>
	/// Performs an ODBC lookup using the search terms.
	/// </summary>
	/// <param name="discovery_profile">The profile.</param>
	/// <returns>A xml string containing results.</returns>
	public string GetSearchStrings(DiscoveryProfileConfiguration discovery_profile)
	{
		try
		{
			// The result is disposed here; code calling Lookup directly must dispose the result
			// itself.
			using var odbc_result = Lookup(discovery_profile);

			if (odbc_result.Succeeded)
			{
				// Null flattened results join to an empty string, so a successful query with no
				// rows also returns empty.
				var odbc_lines = odbc_result.FlattenedResults ?? [];
				logger.LogInformation("Discovery field ODBC search returned {row_count} rows", odbc_result.RowsAffected);

				return string.Join(System.Environment.NewLine, odbc_lines);
			}
		}
		catch (Exception ex)
		{
			logger.LogError("{ex}", ex);
		}

		// Reached after an unsuccessful lookup or any exception, so both give the same empty
		// result as no matches.
		return string.Empty;
	}


	/// <summary>
	/// Executes ODBC lookup
	/// </summary>
	/// <param name="discovery_profile">The profile.</param>
	/// <returns>The database query result</returns>
	public DbQueryResult Lookup(DiscoveryProfileConfiguration discovery_profile)
	{
		var odbc_settings = KfiOdbc.CreateDiscoveryOdbcSettings(discovery_profile, true, placeholder_replacer);

		// Blocks the calling thread until the asynchronous lookup completes, with no way to cancel
		// it.
		var odbc_result = KfiOdbc.ExecuteFieldOdbcLookupAsync(data_source_lookup_handler_factory, odbc_settings, string.Empty, string.Empty, CancellationToken.None, logger).GetAwaiter().GetResult();

		// Failures without an error message are returned without raising a notification.
		if (!odbc_result.Succeeded && !string.IsNullOrWhiteSpace(odbc_result.ErrorMessage))
		{
			event_notifier.NotifyWarning(new NotificationEvent("ODBC Lookup Failed - " + odbc_result.ErrorMessage, ApplicationInfo.ApplicationName));
		}

		return odbc_result;
	}
}

/*
 * Chooses where document and batch identifiers come from, based on job/route and app
 * configuration. A Local job or route keeps an incrementing, zero-padded suffix string in its
 * settings and saves the app settings after each change. Global sources hand out identifier
 * objects backed by IGlobalCountersService, and other cases yield null. DecrementBatchIdentifiers
 * rolls back only the local suffix and just logs warnings for server or global sources.
 */
using PriraTor.Core.Common;
using PriraTor.Core.Documents.Persistence;
using PriraTor.Core.Settings;
using PriraTor.Documents;

using Microsoft.Extensions.Logging;

using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Core.Documents.Managers;

public static class IdentifiersManager
{
  /// <summary>
  /// Returns a counter-backed identifier only when document identifiers come from the Local source;
  /// otherwise it returns null.
  /// </summary>
  public static IDocumentIdentifier? GetNextDocumentIdentifier(AppContext app_context, IGlobalCountersService global_counters)
  {
    var app_config = app_context.AppConfig;

    if (app_config.DocumentIdentifierSource == PriraTor.Configuration.Models.BatchIdentifierSources.Local)
    {
      return new GlobalDocumentIdentifier(global_counters, app_config.DocumentIdentifierPadding);
    }

    return null;
  }

  /// <summary>
  /// Follows the same rule as GetNextDocumentIdentifier, but uses the daily padding setting.
  /// </summary>
  public static IDocumentIdentifier? GetNextDailyDocumentIdentifier(AppContext app_context, IGlobalCountersService global_counters)
  {
    var app_config = app_context.AppConfig;

    if (app_config.DocumentIdentifierSource == PriraTor.Configuration.Models.BatchIdentifierSources.Local)
    {
      return new GlobalDailyDocumentIdentifier(global_counters, app_config.DailyDocumentIdentifierPadding);
    }

    return null;
  }

  public static IDocumentIdentifier? GetNextBatchIdentifier(JobOrRoute job_or_route, AppContext app_context, IGlobalCountersService global_counters, ILogger logger)
  {
    try
    {
      if (job_or_route.BatchIdentifierSource == PriraTor.Configuration.Models.BatchIdentifierSources.Local)
      {
        // The suffix length fixes the padding width, and an empty suffix disables local batch IDs.
        var batch_id_length = job_or_route.IncrementingBatchSuffix.Length;

        if (batch_id_length == 0)
        {
          return null;
        }

        // An unparsable suffix counts as 0, so 'abc' becomes '001'. The format keeps the width, so
        // '0099' becomes '0100', while '99' becomes '100' and grows past it.
        var next_batch_id = ToInt32(job_or_route.IncrementingBatchSuffix, 0) + 1;
        job_or_route.IncrementingBatchSuffix = next_batch_id.ToString(new string('0', batch_id_length));

        // Settings are saved before returning so the new suffix persists. A save that throws is
        // logged and yields null.
        SettingsUtil.SerialiseAndSaveAppSettings(app_context, logger);

        return new DocumentIdentifierValueOnly(job_or_route.IncrementingBatchSuffix);
      }

      var app_config = app_context.AppConfig;

      // A Global job source uses the shared counter only when the app-wide source is Local and the
      // padding is non-zero.
      if (job_or_route.BatchIdentifierSource == PriraTor.Configuration.Models.BatchIdentifierSources.Global &&
          app_context.AppConfig.BatchIdentifierSource == PriraTor.Configuration.Models.BatchIdentifierSources.Local)
      {
        if (app_config.BatchIdentifierPadding == 0)
        {
          return null;
        }

        return new GlobalBatchIdentifier(global_counters, app_config.BatchIdentifierPadding);
      }
    }
    catch (Exception ex)
    {
      logger.LogError("{ex}", ex);
    }

    return null;
  }

  public static void DecrementBatchIdentifiers(JobOrRoute job_or_route, AppContext app_context, ILogger logger)
  {
    try
    {
      if (job_or_route.BatchIdentifierSource == PriraTor.Configuration.Models.BatchIdentifierSources.Local)
      {
        var batch_id_length = job_or_route.IncrementingBatchSuffix.Length;

        if (batch_id_length > 0)
        {
          // This mirrors the increment, so '0100' becomes '0099'.
          var next_batch_id = ToInt32(job_or_route.IncrementingBatchSuffix, 0) - 1;
          job_or_route.IncrementingBatchSuffix = next_batch_id.ToString(new string('0', batch_id_length));

          SettingsUtil.SerialiseAndSaveAppSettings(app_context, logger);
        }
      }
      else
      {
        // Non-local identifiers are left unchanged; only warnings are logged.
        if (job_or_route.BatchIdentifierSource == PriraTor.Configuration.Models.BatchIdentifierSources.Server ||
            app_context.AppConfig.BatchIdentifierSource == PriraTor.Configuration.Models.BatchIdentifierSources.Server)
        {
          logger.LogWarning("Server-based batch ID's cannot be decremented");
        }
        else if (app_context.AppConfig.BatchIdentifierSource == PriraTor.Configuration.Models.BatchIdentifierSources.Local && app_context.AppConfig.BatchIdentifierPadding > 0)
        {
          logger.LogWarning("Global batch ID's cannot be decremented");
        }
      }
    }
    catch (Exception ex)
    {
      logger.LogError("{ex}", ex);
    }
  }

  private static int ToInt32(string value, int default_value)
  {
    if (!int.TryParse(value, out int parsed_value))
    {
      return default_value;
    }

    return parsed_value;
  }
}

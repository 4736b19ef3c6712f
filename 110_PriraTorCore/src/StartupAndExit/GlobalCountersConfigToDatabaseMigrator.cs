/*
 * Moves three legacy counters from the "Settings" section of the config file into the global
 * counters service and then deletes their keys. The batch, document and daily document counters
 * are processed in that order, each in its own try block, so one failure does not stop the others.
 * A failed counter reports no modification, and because its keys are removed only after the
 * transfer step, they remain for another attempt. The config is saved once, at the end, and only
 * if at least one key was removed.
 */
using AppContext = PriraTor.Core.Common.AppContext;
using Microsoft.Extensions.Logging;
using NodaTime;
using NodaTime.Extensions;
using PriraTor.Core.Documents.Persistence;
using PriraTor.Core.Settings;
using PriraTor.Settings.NodaTime;

#nullable enable

namespace PriraTor.Core.StartupAndExit;

public sealed class GlobalCountersConfigToDatabaseMigrator
{
    private readonly AppContext _appContext;
    private readonly IGlobalCountersService _globalCounters;
    private readonly TimeProvider _timeProvider;
    private readonly ILogger _logger;
    
    public GlobalCountersConfigToDatabaseMigrator(
        AppContext app_context, 
        IGlobalCountersService global_counters, 
        TimeProvider time_provider,
        ILogger logger)
    {
        _appContext = app_context;
        _globalCounters = global_counters;
        _timeProvider = time_provider;
        _logger = logger;
    }

    public async Task MigrateAsync()
    {
        var batch_result = await MigrateBatchCounter().ConfigureAwait(false);
        var document_result = await MigrateDocumentCounter().ConfigureAwait(false);
        var daily_document_result = await MigrateDailyDocumentCounter().ConfigureAwait(false);
        
        // Saving only on removal avoids rewriting an unchanged config file on every start.
        if (batch_result.ConfigWasModified || document_result.ConfigWasModified || daily_document_result.ConfigWasModified)
        {
            this._appContext.SerialiseAndSaveAppSettings(_logger);
        }
    }

    private async Task<MigrateCounterResult> MigrateBatchCounter()
    {
        bool config_was_modified = false;
        
        try
        {
            var counter_val_str = _appContext.ConfigFile.GetSetting("Settings", "IncrementingBatchSuffix", string.Empty);
            // Only integers above 1 are transferred; for example "5" is passed on, while "1", "0",
            // "" or "abc" are not. The key is still removed below in every non-throwing case.
            if (int.TryParse(counter_val_str, out var counter_value) && counter_value > 1)
            {
                _logger.LogInformation("Transferring IncrementingBatchSuffix config value {CounterValue} to global counters", counter_val_str);
                await _globalCounters.CreateBatchCounterIfNotExists(counter_value).ConfigureAwait(false);
            }
            // The value returned here is discarded; only whether the key existed matters.
            var (_, was_removed) = GetAndRemoveSettingOrDefault("IncrementingBatchSuffix", string.Empty);
            config_was_modified = was_removed;
        }
        catch (Exception ex)
        {
            _logger.LogError("Migrate batch counter from config to database failed. Ex={ex}", ex);
        }

        return new MigrateCounterResult(config_was_modified);
    }

    private async Task<MigrateCounterResult> MigrateDocumentCounter()
    {
        bool config_was_modified = false;
        
        try
        {
            var counter_val_str = _appContext.ConfigFile.GetSetting("Settings", "IncrementingDocumentIdentifier", string.Empty);
            if (int.TryParse(counter_val_str, out var counter_value) && counter_value > 1)
            {
                _logger.LogInformation("Transferring IncrementingDocumentIdentifier config value {CounterValue} to global counters", counter_val_str);
                await _globalCounters.CreateDocumentCounterIfNotExists(counter_value).ConfigureAwait(false);
            }
            var (_, was_removed) = GetAndRemoveSettingOrDefault("IncrementingDocumentIdentifier", string.Empty);
            config_was_modified = was_removed;
        }
        catch (Exception ex)
        {
            _logger.LogError("Migrate document counter from config to database failed. Ex={ex}", ex);
        }

        return new MigrateCounterResult(config_was_modified);
    }

    private async Task<MigrateCounterResult> MigrateDailyDocumentCounter()
    {
        bool config_was_modified = false;
        
        try
        {
            // With no stored reset date the default of 1900 is used, which never matches today, so
            // the daily count is not transferred.
            var counter_last_reset_date = _appContext.ConfigFile.GetDateSetting("Settings", "DocumentIdentifierForDayLastResetDate", DEFAULT_RESET_DATE);
            var counter_val_str = _appContext.ConfigFile.GetSetting("Settings", "IncrementingDocumentIdentifierForDay", string.Empty);
            
            var now = _timeProvider.GetLocalNow();
            // The stored Instant is converted to the local time zone before comparing, so the
            // check uses the local calendar day rather than the UTC day, which can differ near
            // midnight.
            var reset_date_local = TimeZoneInfo.ConvertTime(counter_last_reset_date.ToDateTimeOffset(), _timeProvider.LocalTimeZone);
            // A daily counter is carried over only when it was last reset on the current local
            // day; an older day's count is dropped with its keys.
            if (reset_date_local.Date == now.Date && int.TryParse(counter_val_str, out var counter_value) && counter_value > 1)
            {
                _logger.LogInformation("Transferring IncrementingDocumentIdentifierForDay config value {CounterValue} to global counters. LastResetDate={LastResetDate}", counter_val_str, counter_last_reset_date);
                await _globalCounters.CreateDailyDocumentCounterIfNotExists(counter_value).ConfigureAwait(false);
            }
            var (_, removed_1) = GetAndRemoveSettingOrDefault("DocumentIdentifierForDayLastResetDate", DEFAULT_RESET_DATE);
            config_was_modified = removed_1;
            var (_, removed_2) = GetAndRemoveSettingOrDefault("IncrementingDocumentIdentifierForDay", string.Empty);
            // Combined with |= so removing either key marks the config as modified.
            config_was_modified |= removed_2;
        }
        catch (Exception ex)
        {
            _logger.LogError("Migrate daily document counter from config to database failed. Ex={ex}", ex);
        }

        return new MigrateCounterResult(config_was_modified);
    }

    /// <summary>
    /// Reads a string value before deleting the key. It returns that value along with whether the
    /// key existed, and a missing key yields the default and false.
    /// </summary>
    private (string Value, bool Removed) GetAndRemoveSettingOrDefault(string key_name, string default_value)
    {
        string value = _appContext.ConfigFile.GetSetting("Settings", key_name, default_value);
        bool removed = false;
        if (this._appContext.ConfigFile.SettingExists("Settings", key_name))
        {
            this._appContext.ConfigFile.RemoveSetting("Settings", key_name);
            removed = true;
        }
        
        return (value, removed);
    }
    
    /// <summary>
    /// The Instant overload is chosen when the default argument is an Instant, as for the reset
    /// date key.
    /// </summary>
    private (Instant Value, bool Removed) GetAndRemoveSettingOrDefault(string key_name, Instant default_value)
    {
        var value = this._appContext.ConfigFile.GetDateSetting("Settings", key_name, default_value);
        bool removed = false;
        if (this._appContext.ConfigFile.SettingExists("Settings", key_name))
        {
            this._appContext.ConfigFile.RemoveSetting("Settings", key_name);
            removed = true;
        }
        
        return (value, removed);
    }

    /// <summary>
    /// Fallback reset date that can never equal the current local day.
    /// </summary>
    private static readonly Instant DEFAULT_RESET_DATE = Instant.FromUtc(1900, 01, 01, 00, 00, 00);

    private record MigrateCounterResult(bool ConfigWasModified);
}

/*
 * Turns setting reads into placeholder substitution. The default value passed to GetValue becomes
 * the input text, and the replaced text comes back as the setting value. Four keys are handled:
 * one of them also turns on secure placeholders, and the other three run the same non-secure
 * replacement. Any other key returns null, and writes are always refused.
 */
using PriraTor.PluginHost.Shared.ApplicationServices;
using PriraTor.PluginHost.Shared.ApplicationServices.Contracts;
using Microsoft.Extensions.Logging;

namespace PriraTor.PluginHost.SettingHandlers;

internal sealed class PlaceholderReplacerSettingHandler : ISettingHandler
{
    private readonly IReplacePlaceholderService _placeholderReplacerService;
    private readonly ILogger _logger;

    public PlaceholderReplacerSettingHandler(IReplacePlaceholderService replace_placeholder_service, ILogger logger)
    {
        _placeholderReplacerService = replace_placeholder_service;
        _logger = logger;
    }

    public GetSettingValueResult GetValue(SettingKey key, string default_value, bool is_encrypted, bool is_path)
    {
        // Only the secure-placeholder key passes include_secure as true. Both field-placeholder
        // keys and the system key share the default of false.
        return key.LowercasePath switch
        {
            @"system\global\replacesystemplaceholders" => ReplacePlaceholders(default_value),
            @"system\global\replacesecureplaceholders" => ReplacePlaceholders(default_value, include_secure: true),
            @"system\kfi\replacefieldplaceholders" => ReplacePlaceholders(default_value),
            @"system\upload\replacefieldplaceholders" => ReplacePlaceholders(default_value),
            _ => null
        };
    }

    /// <summary>
    /// Hands the text to the service in a request. A failed result throws from ThrowIfFailed, so a
    /// caller only ever receives successfully replaced text and never a partial result.
    /// </summary>
    private GetSettingValueResult ReplacePlaceholders(string input, bool include_secure = false)
    {
        var result = _placeholderReplacerService.ReplacePlaceholders(new ReplacePlaceholdersRequest
        {
            InputText = input,
            IncludeSecurePlaceholders = include_secure
        });

        result.ThrowIfFailed();

        return new GetSettingValueResult(result.Value);
    }

    public bool SetValue(SettingKey key, string new_value, bool is_encrypted, bool is_path)
    {
        return false;
    }
}

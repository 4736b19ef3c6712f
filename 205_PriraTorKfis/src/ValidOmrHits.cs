/*
 * Resolves an OMR group's valid hits setting, where a default marker means the KFI-wide value
 * applies, and parses the result into integers.
 */
using PriraTor.Collections;
using PriraTor.Configuration.Models;
using Microsoft.Extensions.Logging;

namespace PriraTor.Kfis;

public class ValidOmrHits
{
    private readonly KfiConfiguration _kfiConfiguration;
    private readonly KfiOmrGroupConfiguration _omrGroupConfiguration;
    private readonly ILogger _logger;

    public ValidOmrHits(KfiConfiguration kfi_configuration, KfiOmrGroupConfiguration omr_group_configuration, ILogger logger)
    {
        _kfiConfiguration = kfi_configuration;
        _omrGroupConfiguration = omr_group_configuration;
        _logger = logger;
    }

    public string ValueOrDefault()
    {
        return string.Equals(_omrGroupConfiguration.ValidHits, KfiOmrGroupConfiguration.ValidHitsDefault)
            ? _kfiConfiguration.OmrGroupValidHits
            : _omrGroupConfiguration.ValidHits;
    }

    /// <summary>
    /// Storing the default marker when the value equals the KFI-wide one keeps the group following
    /// that value if it later changes.
    /// </summary>
    public void SetValueOrResetIfDefault(string? value)
    {
        _omrGroupConfiguration.ValidHits = string.Equals(value, _kfiConfiguration.OmrGroupValidHits)
            ? KfiOmrGroupConfiguration.ValidHitsDefault
            : value!;
    }

    /// <summary>
    /// A value that fails to parse is logged as a warning and yields an empty sequence instead of
    /// throwing.
    /// </summary>
    public IEnumerable<int> Query()
    {
        var value = ValueOrDefault();

        try
        {
            return Int32Range.Parse(value);
        }
        catch
        {
            _logger.LogWarning("Failed to parse a valid hits range value of '" + value + "'");
            return Enumerable.Empty<int>();
        }
    }
}

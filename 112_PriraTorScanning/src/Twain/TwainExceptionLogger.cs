/*
 * Logs TWAIN exceptions as warnings. SDK control errors are logged with their message and error
 * number, and scanner errors with a readable condition-code description.
 */
using Drarivan.TwainProSdk;
using Microsoft.Extensions.Logging;

namespace PriraTor.Scanning.Twain;

internal sealed class TwainExceptionLogger
{
    private readonly ILogger _logger;

    public TwainExceptionLogger(ILogger logger)
    {
        _logger = logger;
    }

    public void Log(TwainProException ex)
    {
        _logger.LogWarning("Twain Control Error: {Message} [{ErrorNumber}]", ex.Message, ex.ErrorNumber);
    }

    public void Log(TwainException ex)
    {
        // Empty for TWCC_SUCCESS.
        var describe = TwainConditionCodeLookup.GetDescription(ex.ConditionCode);
        _logger.LogWarning("Twain Scanner Error: {Description} [{ConditionCode}]", describe, ex.ConditionCode);
    }
}

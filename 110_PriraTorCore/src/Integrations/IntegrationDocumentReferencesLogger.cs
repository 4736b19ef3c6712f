/*
 * Writes each document reference to the log at information level, with its zero-based index,
 * display name and display value, e.g. "Ref 0 - Name = 'value'".
 */
using PriraTor.Core.Abstractions.Integrations;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Integrations;

internal class IntegrationDocumentReferencesLogger
{
    private ILogger _logger;

    public IntegrationDocumentReferencesLogger(ILogger logger)
    {
        _logger = logger;
    }

    public void Log(IIntegrationDocumentReferences document_references)
    {
        var index = 0;
        foreach (var item in document_references)
        {
            _logger.LogInformation($"Ref {index} - {item.UserDisplayName} = '{item.UserDisplayValue}'");
            index++;
        }
    }
}

/*
 * Holds the result of a connector output: whether it succeeded or was cancelled, any error
 * message, and the returned document references.
 */
using PriraTor.Core.Abstractions.Integrations;

namespace PriraTor.Desktop.Jobs.Output
{
    internal class ConnectorOutputResult
    {
        public bool Success { get; set; }
        public string ErrorMessage { get; set; } = string.Empty;
        public IIntegrationDocumentReferences? DocumentReferences { get; set; }
        public bool UserCancelled { get; set; }
    }
}

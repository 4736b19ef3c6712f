/*
 * Outcome of sending output to a connector: success flag, document references, user-cancel flag
 * and error message.
 */
using PriraTor.Core.Abstractions.Integrations;

namespace PriraTor.Desktop.Jobs.Managers
{
	internal class ConnectorOutputResult
	{
        public bool Success { get; set; }
		public IIntegrationDocumentReferences DocumentReferences { get; set; }
		public bool UserCancelled { get; set; }
		public string ErrorMessage { get; set; }
	}
}

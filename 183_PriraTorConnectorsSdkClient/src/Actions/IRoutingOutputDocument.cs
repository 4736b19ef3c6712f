using PriraTor.Connectors.Sdk.Core;

namespace PriraTor.Connectors.Sdk.Client.Actions
{
    /// <summary>
    /// Provides a standardised interface for storing document into the system.
    /// </summary>
    public interface IRoutingOutputDocument : IActionProvider
    {
        /// <summary>
        /// Stores a document into the system rather than into a Job.
        /// </summary>
        ActionResult OutputDocument( IContext context, ISettings connection_settings, ISettings output_settings, string document_path, IDocumentReferenceCollection document_references, IDocumentInfo document_info );
    }
}

using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using PriraTor.Connectors.Sdk.Core;

namespace PriraTor.Connectors.Sdk.Client.Actions
{
    /// <summary>
    /// Provides a standardised interface for importing documents from a Job folder.
    /// </summary>
    public interface IJobImportDocument : IActionProvider
    {
        /// <summary>
        /// returned_document_path is guaranteed non-null only when the result signals success.
        /// </summary>
        ActionResult ImportDocument( IContext context, ISettings connection_settings, ISettings import_document_settings, IEnumerable<string> files_to_import, IEnumerable<string> files_to_delete, string target_folder, 
                                     [NotNullWhen(true)] out string? returned_document_path, IDocumentReferenceCollection document_references );
    }
}

using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.Sdk.Client.Actions.Upload;
using PriraTor.Connectors.Sdk.Core;

namespace PriraTor.Connectors.Sdk.Client.Actions
{
    /// <summary>
    /// Provides a standardised interface for selecting a target for uploading a document and updating a Custom field set definition.
    /// Custom field names will not be known until this method is invoked.
    /// </summary>
    public interface IAsyncUploadDocument : IActionProvider
    {
        /// <summary>
        /// Stays synchronous because builtin fields need no remote lookup.
        /// </summary>
        ActionResult GetBuiltinUploadFields( IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSetDefinition upload_field_set );

        /// <summary>
        /// Custom fields become known only here, after the current field set is available; they are
        /// added to custom_fields.
        /// </summary>
        Task<ActionResult> GetCustomUploadFieldsAsync( IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet current_field_set, ICustomFields custom_fields, CancellationToken cancellation_token );

        /// <summary>
        /// field_value is passed by ref so a browse can replace the current value.
        /// </summary>
        ActionResult BrowseStaticFieldValue( IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet current_field_set, string field_name, ref string field_value );

        /// <summary>
        /// Async form of UploadDocument, taking the same inputs plus a cancellation token.
        /// </summary>
        Task<ActionResult> UploadDocumentAsync( IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet upload_field_set, string document_path, string index_file_path, IDocumentReferenceCollection document_references, IDocumentInfo document_info, CancellationToken cancellation_token );
    }
}

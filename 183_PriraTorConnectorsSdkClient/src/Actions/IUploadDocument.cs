using PriraTor.Connectors.Sdk.Client.Actions.Upload;
using PriraTor.Connectors.Sdk.Core;

namespace PriraTor.Connectors.Sdk.Client.Actions
{
    /// <summary>
    /// Provides a standardised interface for selecting a target for uploading a document and updating a Custom field set definition.
    /// Custom field names will not be known until this method is invoked.
    /// </summary>
    public interface IUploadDocument : IActionProvider
    {
        /// <summary>
        /// Fills the field set definition with fields known before any target is chosen.
        /// </summary>
        ActionResult GetBuiltinUploadFields( IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSetDefinition upload_field_set );

        /// <summary>
        /// Custom fields become known only here, after the current field set is available, so they
        /// are added to custom_fields rather than returned.
        /// </summary>
        ActionResult GetCustomUploadFields( IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet current_field_set, ICustomFields custom_fields );

        /// <summary>
        /// field_value is passed by ref so a browse can replace the current value.
        /// </summary>
        ActionResult BrowseStaticFieldValue( IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet current_field_set, string field_name, ref string field_value );

        /// <summary>
        /// Receives the completed field set together with the document and index file paths.
        /// </summary>
        ActionResult UploadDocument( IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet upload_field_set, string document_path, string index_file_path, IDocumentReferenceCollection document_references, IDocumentInfo document_info );
    }
}

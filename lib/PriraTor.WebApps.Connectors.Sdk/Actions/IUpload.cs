using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Connectors.Sdk.Actions.StaticValueBrowse;
using PriraTor.WebApps.Connectors.Sdk.Actions.Upload;
using PriraTor.WebApps.Connectors.Sdk.Authorisation;

namespace PriraTor.WebApps.Connectors.Sdk.Actions
{
    /// <summary>
    /// Uploads a document with its field values to the connector's system.
    /// </summary>
    public interface IUpload : IActionProvider
    {
        /// <summary>
        /// Adds the connector's built-in fields to the mutable root field set definition.
        /// </summary>
        Task<ActionResult> GetBuiltinUploadFieldsAsync(IContext context, IFieldSetDefinition uploadFieldSet, CancellationToken cancellationToken);

        /// <summary>
        /// Gets the current field set values and an ICustomFields that user custom fields can be
        /// added to.
        /// </summary>
        Task<ActionResult> GetCustomUploadFieldsAsync(IContext context, ISettings connectionSettings, ClientAuthorisation clientAuthorisation, ISettings uploadSettings, IFieldSet currentFieldSet, ICustomFields customFields, CancellationToken cancellationToken);

        Task<ActionResult> UploadDocumentAsync(IContext context, ISettings connectionSettings, ClientAuthorisation clientAuthorisation, ISettings uploadSettings, IFieldSet uploadFieldSet, UploadFileInfo fileInfo, IDocumentReferenceCollection documentReferences, CancellationToken cancellationToken);

        /// <summary>
        /// A browser over the values one field may take, or null when the field can't be browsed.
        /// </summary>
        // An upload that offers no value lists for its fields (the TalnoRel connector's, 142) has no provider: null.
        IStaticValueBrowseProvider? CreateBrowseProviderForField(IContext context, ISettings connectionSettings, ClientAuthorisation clientAuthorisation, ISettings uploadSettings, ITargetField field, IFieldSet fieldSet) => null;
    }
}

/*
 * A connector plug-in that keeps documents in a local folder. RegisterActions hands the caller
 * factories for an upload and a browse action, and both read the same "Folder" connection setting,
 * defined in SettingDefinitions, as their root. Upload copies the file's stream into that folder
 * under the "FileName" field's value, refuses an existing file unless its "Overwrite" setting is
 * "true", and reports the written path as a document reference. Browse lists the names of the
 * files directly in the folder, or in a node path below it, and looks up no node by id.
 */
using Microsoft.Extensions.DependencyInjection;
using PriraTor.WebApps.Connectors.Sdk;
using PriraTor.WebApps.Connectors.Sdk.Actions;
using PriraTor.WebApps.Connectors.Sdk.Actions.Browse;
using PriraTor.WebApps.Connectors.Sdk.Actions.StaticValueBrowse;
using PriraTor.WebApps.Connectors.Sdk.Actions.Upload;
using PriraTor.WebApps.Connectors.Sdk.Authorisation;

namespace WebApps.Integrations.Tests.Connectors;

/// <summary>
/// The connector plug-in the 038 tests load: the web app loads it from the connectors folder (this
/// test assembly, through its folder) into its own load context. Its upload writes the document
/// into the folder its connection setting names, under the name its "FileName" field holds; its
/// browse lists that folder.
/// </summary>
public class FolderConnector : IConnector
{
    public string Id => "test-folder";
    public string DisplayName => "Folder";
    public string Description => "Writes documents into a folder";

    public void RegisterActions(IContext context, IConnectorActions actions)
    {
        // Each action is registered by its interface with a factory that makes a fresh instance,
        // and an id ("upload", "browse") by which a caller asks for it.
        actions.RegisterType<IUpload, FolderUpload>(() => new FolderUpload(), new ActionDescription("upload", "Upload", "Writes the document"));
        actions.RegisterType<IBrowse, FolderBrowse>(() => new FolderBrowse(), new ActionDescription("browse", "Browse", "Lists the folder"));
    }

    /// <summary>
    /// Load, Heartbeat and Unload hold no state and report success.
    /// </summary>
    public bool Load(IContext context, IServiceCollection services) => true;

    public bool SettingDefinitions(IContext context, ISettings settingDefinitions)
        => settingDefinitions.AddTextSetting("Folder", "Folder", "Where documents go", TextBoxValidations.None, "");

    public bool InteractiveAuthorisationParameters(IContext context, ISettings connectionSettings, InteractiveAuthorisationParameters authorisationParameters) => true;

    /// <summary>
    /// Authorisation always succeeds, whatever the settings or client authorisation.
    /// </summary>
    public Task<ActionResult> CheckUserAuthAsync(IContext context, ISettings connectionSettings, ClientAuthorisation clientAuthorisation, CancellationToken cancellationToken)
        => Task.FromResult(new ActionResult(StatusCodes.Ok));

    public bool Heartbeat(IContext context) => true;

    public bool Unload(IContext context) => true;

    private sealed class FolderUpload : IUpload
    {
        /// <summary>
        /// A checkbox whose stored values are "true" and "false", defaulting to unchecked.
        /// </summary>
        public bool SettingDefinitions(IContext context, ISettings settings)
            => settings.AddCheckBoxSetting("Overwrite", "Overwrite", "Replace a file of the same name", "true", "false", false);

        public Task<ActionResult> GetBuiltinUploadFieldsAsync(IContext context, IFieldSetDefinition uploadFieldSet, CancellationToken cancellationToken)
        {
            // The one built-in field: system-mandatory, at most 260 characters, and its value
            // becomes the written file's name.
            uploadFieldSet.AddField("FileName", "", false, ["Text"], "Text", 260, 260, ValueRequiredTypes.SystemMandatory);
            return Task.FromResult(new ActionResult(StatusCodes.Ok));
        }

        public Task<ActionResult> GetCustomUploadFieldsAsync(IContext context, ISettings connectionSettings, ClientAuthorisation clientAuthorisation, ISettings uploadSettings, IFieldSet currentFieldSet, ICustomFields customFields, CancellationToken cancellationToken)
            => Task.FromResult(new ActionResult(StatusCodes.Ok));

        public async Task<ActionResult> UploadDocumentAsync(IContext context, ISettings connectionSettings, ClientAuthorisation clientAuthorisation, ISettings uploadSettings, IFieldSet uploadFieldSet, UploadFileInfo fileInfo, IDocumentReferenceCollection documentReferences, CancellationToken cancellationToken)
        {
            var path = Path.Combine(connectionSettings["Folder"].Value, uploadFieldSet.Fields["FileName"].Value);
            // An error result, not an exception, is returned for an existing file unless Overwrite
            // is exactly "true". For example, a second upload of invoice.txt with Overwrite
            // "false" returns "'<folder>/invoice.txt' exists".
            if (File.Exists(path) && uploadSettings["Overwrite"].Value != "true")
            {
                return new ActionResult(StatusCodes.Error, $"'{path}' exists");
            }
            // File.Create makes or truncates the file, and the using block closes it before the
            // reference is added.
            await using (var file = File.Create(path))
            {
                await fileInfo.Stream.CopyToAsync(file, cancellationToken);
            }
            // The full path serves both as the reference's internal value and as its display
            // value.
            documentReferences.Add("Path", "Path", path, path, "", DocumentReferenceTypes.DocumentUri);
            return new ActionResult(StatusCodes.Ok);
        }

        public IStaticValueBrowseProvider? CreateBrowseProviderForField(IContext context, ISettings connectionSettings, ClientAuthorisation clientAuthorisation, ISettings uploadSettings, ITargetField field, IFieldSet fieldSet) => null;
    }

    private sealed class FolderBrowse : IBrowse
    {
        /// <summary>
        /// Defaults to "200" and is validated as an integer.
        /// </summary>
        public bool SettingDefinitions(IContext context, ISettings settings)
            => settings.AddTextSetting("MaxResults", "Max Results", "How many files to list", TextBoxValidations.Integer, "200");

        public Task<GetChildrenResult> GetChildrenAsync(IContext context, ISettings connectionSettings, ClientAuthorisation clientAuthorisation, ISettings browseSettings, string nodeId, CancellationToken cancellationToken)
        {
            // An empty nodeId lists the root folder itself. Only files are returned, not
            // subfolders, and each node's id and name are the bare file name.
            var folder = Path.Combine(connectionSettings["Folder"].Value, nodeId);
            var children = Directory.GetFiles(folder).Select(path => (IBrowseNode)new BrowseNode { Id = Path.GetFileName(path), Name = Path.GetFileName(path) });
            return Task.FromResult(new GetChildrenResult(StatusCodes.Ok, children));
        }

        /// <summary>
        /// Nodes are never looked up by id, so every call returns NotFound.
        /// </summary>
        public Task<GetNodeResult> GetNodeAsync(IContext context, ISettings connectionSettings, ClientAuthorisation clientAuthorisation, ISettings browseSettings, string nodeId, CancellationToken cancellationToken)
            => Task.FromResult(new GetNodeResult(StatusCodes.NotFound, "not browsed by id"));
    }
}

using System.Diagnostics;
using System.Linq;
using PriraTor.IntegrationServices.Client;
using PriraTor.WebApps.Connectors.Sdk;
using PriraTor.WebApps.Connectors.Sdk.Actions.Upload;
using PriraTor.WebApps.Connectors.Upload;
using PriraTor.WebApps.Integrations.Abstractions;
using PriraTor.WebApps.Integrations.Upload;
using Microsoft.Extensions.Logging;
using StatusCodes = PriraTor.WebApps.Connectors.Sdk.StatusCodes;
using Task = System.Threading.Tasks.Task;
using UploadTask = PriraTor.IntegrationServices.Client.UploadTask;

namespace PriraTor.WebApps.Connectors.Actions;

/// <summary>
/// Provides an upload actions implementation for the connectors provider
/// </summary>
internal class UploadActionProvider : IIntegrationUploadActionProvider
{
    private readonly ConnectorInstance _instance;
    private readonly ConnectorExecutor _executor;
    private readonly Sdk.Actions.IUpload _uploadProvider;
    private readonly IntegrationOptions? _options;
    private readonly SettingValueMapper _settingValueMapper;

    /// <summary>
    /// Create a new upload action provider
    /// </summary>
    /// <param name="instance">The connector instance</param>
    /// <param name="executor">The connector executor</param>
    /// <param name="uploadProvider">the upload provider</param>
    /// <param name="options">authorisation for interactive operations</param>
    /// <param name="settingValueMapper">the setting value mapper</param>
    public UploadActionProvider(ConnectorInstance instance, 
        ConnectorExecutor executor,
        Sdk.Actions.IUpload uploadProvider,
        IntegrationOptions? options,
        SettingValueMapper settingValueMapper)
    {
        _instance = instance;
        _executor = executor;
        _uploadProvider = uploadProvider;
        _options = options;
        _settingValueMapper = settingValueMapper;
    }
    
    /// <inheritdoc/>
    public async Task<UploadTask> UploadDocument(UploadDefaultPropertiesTemplate configuration, 
        Integrations.Abstractions.UploadFileInfo fileInfo, 
        CancellationToken cancellationToken)
    {
        // ReSharper disable once AccessToModifiedClosure
        return await _executor.ExecuteAsync<UploadTask>(async (connector, context) =>
        {
            // Connection settings are defined by the connector first, so the stored instance
            // values below have definitions to apply to.
            var connectionSettings = new ConnectorSettings(context.Logger);
            connector.ConnectionSettings(context, connectionSettings);

            // connection settings are those configured for the connector
            _settingValueMapper.Apply(connectionSettings, _instance.ConnectionSettings);
            
            // Upload settings are defined before the template values are applied. ToDictionary
            // throws ArgumentException if the template has two settings with the same Id.
            var uploadSettings = new ConnectorSettings(context.Logger);
            _uploadProvider.SettingDefinitions(context, uploadSettings);
           
            // the upload settings come from the template provided
            _settingValueMapper.Apply(uploadSettings, configuration.Settings
                .ToDictionary(
                    x => x.Id,
                    x => x.Value));
            
            // the built-in fields adorn the existing fields so the connector can work out which fields the upload
            // process considers mandatory or wants to turn off
            var uploadFieldSet = new FieldSetDefinition("Root");
            // This must run before the factory. The factory builds the supplied fields against
            // this definition, so it has to hold the built-in fields first.
            await _uploadProvider.GetBuiltinUploadFieldsAsync(context, uploadFieldSet, cancellationToken);

            var factory = new FieldSetFactory(context.Logger);
            var fields = factory.Create(configuration.Fields, uploadFieldSet.AsReadOnly());
            
            // The provider fills this during UploadDocumentAsync. It is only read after the call
            // returns.
            var documentReferences = new DocumentReferences();
            // With no options a default ClientAuthorisation is mapped, so the provider always gets
            // an authorisation object.
            var clientAuthorisation = ClientAuthorisationMapper.Map(
                _options?.ClientAuthorisation ?? new Integrations.Authentication.ClientAuthorisation());
            var uploadFileInfo = new PriraTor.WebApps.Connectors.Sdk.Actions.Upload.UploadFileInfo(
                fileInfo.Name,
                fileInfo.Length,
                fileInfo.Stream);
            
            var result = await _uploadProvider.UploadDocumentAsync(context, 
                connectionSettings, 
                clientAuthorisation,
                uploadSettings,
                fields,
                uploadFileInfo,
                documentReferences,
                cancellationToken);

            // Any status other than Success becomes Error. Only the first error is kept as the
            // message, which is null when Errors is null or empty.
            return new UploadTask
            {
                StatusCode = result.Status == StatusCodes.Success ? UploadTaskStatus.FilesImported : UploadTaskStatus.Error,
                StatusMessage = result.Errors?.FirstOrDefault(),
                DocumentReferences = documentReferences.Select(DocumentReferenceMapper.Map).ToArray()
            };
        });
    }
    
    /// <inheritdoc/>
    public async Task<UploadDefaultPropertiesTemplate> GetUploadDefaultPropertiesTemplate(CancellationToken cancellationToken)
    {
        // ReSharper disable once AccessToModifiedClosure
        return await _executor.ExecuteAsync<UploadDefaultPropertiesTemplate>(async (connector, context) =>
        {
            // connectionSettings are not supplied for this action, but we still need the upload settings defined so
            // the provider can decide what special fields and settings we need to be able to upload
            var uploadSettings = new ConnectorSettings(context.Logger);
            // Only the definitions are needed here. No values are applied, so each setting keeps
            // whatever the definition itself holds.
            _uploadProvider.SettingDefinitions(context, uploadSettings);

            // the built-in fields adorn the existing fields so the connector can work out which fields the upload
            // process considers mandatory or wants to turn off
            var uploadFieldSet = new FieldSetDefinition("Root");
            await _uploadProvider.GetBuiltinUploadFieldsAsync(context, uploadFieldSet, cancellationToken);
            
            // A null AvailableFieldTypes becomes an empty array. Templates that are not
            // ICoreFieldDefinitionObject are dropped.
            return new UploadDefaultPropertiesTemplate
            {
                InstanceId = _instance.Id,
                AllowUserFields = uploadFieldSet.AllowArbitraryFieldNameEntry,
                FieldTypes = uploadFieldSet.AvailableFieldTypes?.ToArray() ?? [],
                Settings = uploadSettings.Select(SettingDefinitionMapper.Map).ToArray(),
                Fields = uploadFieldSet.Items.Select(UploadFieldMapper.MapFieldDefinitionObject).ToArray(),
                Templates = uploadFieldSet.Templates.OfType<ICoreFieldDefinitionObject>().Select(UploadFieldMapper.MapFieldDefinitionObject).ToArray()
            };
        });
    }

    /// <inheritdoc/>
    public async Task<CustomFieldDefaultProperties> PopulateCustomFields(GetCustomUploadFieldsOptions options, CancellationToken cancellationToken)
    {
        return await _executor.ExecuteAsync<CustomFieldDefaultProperties>(async (connector, context) =>
        {
            var connectionSettings = new ConnectorSettings(context.Logger);
            connector.ConnectionSettings(context, connectionSettings);

            // connection settings are those configured for the connector
            _settingValueMapper.Apply(connectionSettings, _instance.ConnectionSettings);

            var uploadSettings = new ConnectorSettings(context.Logger);
            _uploadProvider.SettingDefinitions(context, uploadSettings);

            // the upload settings come from the template provided
            _settingValueMapper.Apply(uploadSettings, options.Settings
                .ToDictionary(
                    x => x.Id,
                    x => x.Value));

            // the built-in fields adorn the existing fields so the connector can work out which fields the upload
            // process considers mandatory or wants to turn off
            var rootFieldSetDefinition = new FieldSetDefinition("Root");
            await _uploadProvider.GetBuiltinUploadFieldsAsync(context, rootFieldSetDefinition, cancellationToken);

            // create the FieldSet containing all the target fields that exist currently
            var factory = new FieldSetFactory(context.Logger);
            // The fields are built against the definition that already holds the built-in fields.
            var rootFieldSet = factory.Create(options.Fields, rootFieldSetDefinition.AsReadOnly());
            
            // now locate the field set underneath the root based on the path provided - this is where the user
            // is viewing, so this is the field set that will be populated with the supplied custom fields result
            // from the plugin provider
            var fieldSetToPopulate = GetFieldSetByPath(rootFieldSet, options.ViewPath);
            
            // extract any custom fields we have (all fields flagged as custom) as a separate set of custom
            // fields - this means the plugin only sees custom fields that we've persisted to the database,
            // not built-ins like doctype/docdate/docsetname.
            var customFieldSet = new CustomFields(
                rootFieldSet.OfType<ICoreFieldObject>().Select(ConvertToCoreFieldDefinitionObject).Where(x => x.IsUserCustom).ToArray(),
                rootFieldSet.Definition.Templates);
            
            // With no options a default ClientAuthorisation is mapped.
            var clientAuthorisation = ClientAuthorisationMapper.Map(
                _options?.ClientAuthorisation ?? new Integrations.Authentication.ClientAuthorisation());

            var result = await _uploadProvider.GetCustomUploadFieldsAsync(context,
                connectionSettings,
                clientAuthorisation,
                uploadSettings,
                fieldSetToPopulate,
                customFieldSet,
                cancellationToken);
            
            // CustomFields is read from customFieldSet after the provider call, so anything the
            // provider put into it is returned.
            return new CustomFieldDefaultProperties
            {
                CustomFields = customFieldSet.Fields.Select(UploadFieldMapper.MapFieldDefinitionObject).ToArray(),
                Errors = result.Errors?.ToArray(),
                InteractiveAuthorisationRequired = result.InteractiveAuthorisationRequired,
                StatusCode = StatusCodeMapper.Map(result.Status)
            };
        });
    }

    /// <inheritdoc/>
    public async Task<BrowseUploadFieldValueResult> BrowseUploadFieldValue(BrowseUploadFieldValueOptions options, CancellationToken cancellationToken)
    {
        return await _executor.ExecuteAsync<BrowseUploadFieldValueResult>(async (connector, context) =>
        {
            var connectionSettings = new ConnectorSettings(context.Logger);
            connector.ConnectionSettings(context, connectionSettings);

            // connection settings are those configured for the connector
            _settingValueMapper.Apply(connectionSettings, _instance.ConnectionSettings);

            var uploadSettings = new ConnectorSettings(context.Logger);
            _uploadProvider.SettingDefinitions(context, uploadSettings);

            // the upload settings come from the template provided
            _settingValueMapper.Apply(uploadSettings, options.Settings
                .ToDictionary(
                    x => x.Id,
                    x => x.Value));

            // the built-in fields adorn the existing fields so the connector can work out which fields the upload
            // process considers mandatory or wants to turn off
            var rootFieldSetDefinition = new FieldSetDefinition("Root");
            await _uploadProvider.GetBuiltinUploadFieldsAsync(context, rootFieldSetDefinition, cancellationToken);

            // create the FieldSet containing all the target fields that exist currently
            var factory = new FieldSetFactory(context.Logger);
            // The fields are built against the definition that already holds the built-in fields.
            var rootFieldSet = factory.Create(options.Fields, rootFieldSetDefinition.AsReadOnly());
            
            // now locate the field set underneath the root based on the path provided - this is where the user
            // is viewing, so the field is contained somewhere within this set
            var fieldSetBeingBrowsed = GetFieldSetByPath(rootFieldSet, options.ViewPath);
            // The field is looked up by name in the viewed set, not in the root.
            var fieldBeingBrowsed = fieldSetBeingBrowsed.Fields[options.TargetFieldName];
             
            var clientAuthorisation = ClientAuthorisationMapper.Map(
                _options?.ClientAuthorisation ?? new Integrations.Authentication.ClientAuthorisation());

            var browseProvider = _uploadProvider.CreateBrowseProviderForField(context,
                connectionSettings,
                clientAuthorisation,
                uploadSettings,
                fieldBeingBrowsed,
                fieldSetBeingBrowsed);

            // An unsupported field returns an Error result instead of throwing.
            if (browseProvider == null)
            {
                return new BrowseUploadFieldValueResult
                {
                    Items = [],
                    HasMorePages = false,
                    TotalPages = null,
                    CurrentPageDescriptor = null,
                    NextPageDescriptor = null,
                    Errors = ["Browsing this field is not supported"],
                    InteractiveAuthorisationRequired = false,
                    StatusCode = StatusCode.Error
                };
            }
            
            // A null PageDescriptor means the first page. Otherwise browsing continues from the
            // descriptor the caller got back last time.
            var result = options.PageDescriptor == null
                ? await browseProvider.GetFirstPageAsync(cancellationToken)
                : await browseProvider.GetNextPageAsync(StaticValueBrowsePageDescriptorMapper.Map(options.PageDescriptor), cancellationToken); 

            // Null Items and Errors from the provider become empty arrays.
            return new BrowseUploadFieldValueResult
            {
                Items = result.Items?.Select(StaticValueBrowseItemMapper.Map).ToArray() ?? [],
                HasMorePages = result.HasMorePages,
                TotalPages = result.TotalPages,
                CurrentPageDescriptor = StaticValueBrowsePageDescriptorMapper.MapOrNull(result.CurrentPageDescriptor),
                NextPageDescriptor = StaticValueBrowsePageDescriptorMapper.MapOrNull(result.NextPageDescriptor),
                Errors = result.Errors?.ToArray() ?? [],
                InteractiveAuthorisationRequired = result.InteractiveAuthorisationRequired,
                StatusCode = StatusCodeMapper.Map(result.Status)
            };
        });
    }
    
    /// <summary>
    /// Only TargetField and FieldSet are handled. Any other field object type throws
    /// ArgumentException.
    /// </summary>
    private static ICoreFieldDefinitionObject ConvertToCoreFieldDefinitionObject(ICoreFieldObject field)
    {
        return field switch {
            TargetField tf => new TargetFieldDefinition(tf.Definition),
            FieldSet fs => new FieldSetDefinition(fs.Definition),
            _ => throw new ArgumentException($"Field object type '{field.GetType().Name}' is invalid")
        };
    }

    /// <summary>
    /// Copy the custom upload metadata items to a target field set
    /// </summary>
    /// <param name="sourceItems">the source items supplied with the call</param>
    /// <param name="targetFieldSet">the target field set to populate</param>
    public static void CopyCustomItemsToFieldSet(IEnumerable<IUploadMetadataItem> sourceItems, FieldSet targetFieldSet)
    {
        // supplied items have to be added recursively to produce final FieldSet
        foreach (var item in sourceItems)
        {
            CopyCustomItemToFieldSet(item, targetFieldSet);
        }
    }

    /// <summary>
    /// Copy the custom upload metadata items to a target field set
    /// </summary>
    /// <param name="sourceItem">the source item supplied with the call</param>
    /// <param name="targetFieldSet">the target field set to populate</param>
    public static void CopyCustomItemToFieldSet(IUploadMetadataItem sourceItem, FieldSet targetFieldSet)
    {
        switch (sourceItem)
        {
            case UploadMetadataField sourceField:
            {
                // An item whose name already exists in the target is left as it is and is not
                // merged.
                if (targetFieldSet.Contains(sourceField.Name))
                {
                    break;
                }
                
                // field - just add to the parent - note we know the target doesn't contain the field
                // from the check above, so we don't need to see if we got back a null
                var targetItemDefinition = ConvertCustomFieldToDefinition(sourceField);
                
                targetFieldSet.Add(new TargetField
                {
                    Definition = targetItemDefinition.AsReadOnly(),
                    IsIgnored = sourceField.IsIgnored,
                    Name = sourceField.Name,
                    SelectedType = sourceField.SelectedType,
                    Value = sourceField.Value
                });
                
                break;
            }
            case UploadMetadataFieldSet sourceFieldSet:
            {
                // set - clone definition and create instance
                // if the field already exists, skip it
                if (targetFieldSet.Contains(sourceFieldSet.Name))
                {
                    // When the set already exists, its nested source items are skipped as well.
                    break;
                }
                
                // at this point the field doesn't exist, so create a new set in the parent
                var targetSetDefinition = ConvertCustomFieldSetToDefinition(sourceFieldSet);
                // Parent and Root link the new set into the same tree as the target.
                var targetFieldSetInstance = new FieldSet
                {
                    Definition = targetSetDefinition.AsReadOnly(),
                    IsIgnored = sourceFieldSet.IsIgnored,
                    Name = sourceFieldSet.Name, 
                    Parent = targetFieldSet,
                    Root = targetFieldSet.Root
                };

                // The set is added before its children are copied into it.
                targetFieldSet.Add(targetFieldSetInstance);
               
                // recurse
                if (sourceFieldSet.Items != null!)
                {
                    CopyCustomItemsToFieldSet(sourceFieldSet.Items, targetFieldSetInstance);
                }

                break;
            }
            default:
                // Only UploadMetadataField and UploadMetadataFieldSet are expected. Any other item
                // type throws.
                throw new UnreachableException();
        }
    }
    
    private static TargetFieldDefinition ConvertCustomFieldToDefinition(UploadMetadataField sourceField)
    {
        // ValueRequired and ValueRequiredDefault come from the same rule, so both start equal.
        return new TargetFieldDefinition(sourceField.Name, true)
        {
            DefaultFieldType = sourceField.SelectedType,
            DefaultToStaticValue = sourceField.DefaultToStaticValue,
            FieldTypes = sourceField.FieldTypes,
            IsUserCustom = sourceField.IsUserCustom,
            StaticValueDefault = sourceField.StaticValueDefault,
            SystemMaxLength = sourceField.SystemMaxLength,
            UserMaxLengthDefault = sourceField.UserMaxLengthDefault,
            ValueRequired = GetValueRequiredDefault(sourceField),
            ValueRequiredDefault = GetValueRequiredDefault(sourceField)
        };
    }
    
    private static FieldSetDefinition ConvertCustomFieldSetToDefinition(UploadMetadataFieldSet sourceFieldSet)
    {
        // Field sets created here are never required, whatever their contents.
        return new FieldSetDefinition(sourceFieldSet.Name, true)
        {
            AllowArbitraryFieldNameEntry = sourceFieldSet.AllowUserDefinedFields,
            AvailableFieldTypes = sourceFieldSet.FieldTypes,
            ValueRequired = ValueRequiredTypes.NotRequired,
            ValueRequiredDefault = ValueRequiredTypes.NotRequired
        };
    }
    
    private static ValueRequiredTypes GetValueRequiredDefault(UploadMetadataField sourceField)
    {
        // The system flag is checked first, so a field flagged both ways gets
        // AlwaysMandatory and not MandatoryByUserSelection.
        if (sourceField.SystemMandatory)
        {
            return ValueRequiredTypes.AlwaysMandatory;
        }

        if (sourceField.UserMandatoryDefault)
        {
            return ValueRequiredTypes.MandatoryByUserSelection;
        }
        
        return ValueRequiredTypes.NotRequired;
    }
    
    private static FieldSet GetFieldSetByPath(FieldSet rootFieldSet, string?[]? path)
    {
        // A null or empty path means the user is viewing the root.
        if (path == null || path.Length == 0)
        {
            return rootFieldSet;
        }

        var fieldSet = rootFieldSet;
        // This builds the path text for the error message. For example ["Invoice", "Lines"] gives
        // " > Invoice > Lines".
        var completedPath = string.Empty;

        // Each name is matched only against the direct child field sets of the set reached so far.
        // The match ignores case using the current culture, and the first match wins. A missing
        // name throws.
        foreach (var itemName in path)
        {
            completedPath += $" > {itemName}";
            fieldSet = fieldSet.OfType<FieldSet>().FirstOrDefault(x => 
                           string.Equals(x.Name, itemName, StringComparison.CurrentCultureIgnoreCase)) ??
                       throw new Exception($"Could not find field set: {completedPath}'");
        }
        
        return fieldSet;
    }
}

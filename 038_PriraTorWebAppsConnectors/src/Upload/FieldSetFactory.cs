using PriraTor.WebApps.Connectors.Sdk.Actions.Upload;
using PriraTor.WebApps.Integrations.Upload;
using Microsoft.Extensions.Logging;

namespace PriraTor.WebApps.Connectors.Upload;

/// <summary>
/// Turns incoming metadata items into a field tree, using the configured definitions and templates
/// where they match and building a definition from the item when they don't.
/// </summary>
internal sealed class FieldSetFactory
{
    private readonly ILogger _logger;

    public FieldSetFactory(ILogger logger)
    {
        _logger = logger;
    }
    
    internal FieldSet Create(IEnumerable<IUploadMetadataItem> sourceItems, ReadOnlyFieldSetDefinition fieldSetDefinition)
    {
        var rootFieldSet = new FieldSet
        {
            Definition = fieldSetDefinition
        };
        // The root points at itself and has no parent. Child sets built below are not given a Root
        // or Parent here.
        rootFieldSet.Root = rootFieldSet;
        rootFieldSet.Parent = null;
        rootFieldSet.Name = "Root";
        rootFieldSet.IsIgnored = false;
        
        // The FieldSet that is passed in is simply a definition of what fields,
        // templates (and thier definition), and rules are available for the selected
        // image level.

        // Now we have to create the actual fields / field sets from the backend available
        // items that we have passed in with the BatchNaming UpdateBatch call
        foreach (var metadataItem in sourceItems)
        {
            // Items that can't be resolved come back null and are skipped, so the root may hold
            // fewer items than the source had, or none at all.
            var newItem = CreateFromMetadataItem(metadataItem, fieldSetDefinition);
            if (newItem != null)
                rootFieldSet.Add(newItem);
        }
        
        return rootFieldSet;
    }
    
    /// <summary>
    /// Lookup order: an explicit definition by item name, then a template by TemplateName, then a
    /// definition built from the item itself. Returns null when no field or set can be made.
    /// </summary>
    private ICoreFieldObject? CreateFromMetadataItem(IUploadMetadataItem sourceItem, ReadOnlyFieldSetDefinition parentDefinition)
    {
        // First, does the parent FieldSet have a definition/template for this source item?
        // If it has we should use that to create this FieldSet
        ICoreReadOnlyFieldDefinitionObject? definition = null;

        // First we try to find it within the explicit definitions of the fieldset
        if (parentDefinition.Contains(sourceItem.Name))
        {
            // An explicit definition wins even when the item also names a template; in that case
            // TemplateName is never read.
            definition = parentDefinition[sourceItem.Name];
        }
        // If we haven't found it, check if we have a template name and look it up as a template 
        else if (!string.IsNullOrEmpty(sourceItem.TemplateName))
        {
            if (parentDefinition.Templates.Contains(sourceItem.TemplateName))
            {
                var templateDefinition = parentDefinition.Templates[sourceItem.TemplateName];

                // We need to create a new definition from the template, so we can set the IsUserCustom property and the name of the custom field
                switch (templateDefinition.ObjectType)
                {
                    case FieldDefinitionObjectTypes.TargetField:
                        // Copies the template under the item's name and keeps the template name,
                        // so one template can back several user custom fields with different
                        // names.
                        definition = new TargetFieldDefinition((ReadOnlyTargetFieldDefinition)templateDefinition)
                        {
                            Name = sourceItem.Name,
                            TemplateName = templateDefinition.Name,
                            IsUserCustom = true
                        }.AsReadOnly();
                        break;

                    case FieldDefinitionObjectTypes.FieldSet:
                        definition = new FieldSetDefinition((ReadOnlyFieldSetDefinition)templateDefinition)
                        {
                            Name = sourceItem.Name,
                            TemplateName = templateDefinition.Name,
                            IsUserCustom = true
                        }.AsReadOnly();
                        break;

                    default:
                        // Leaves definition null, so the code below falls back to building one
                        // from the source item.
                        _logger.LogWarning("Template '{TemplateName}' object type '{ObjectType}' is invalid", templateDefinition.Name, templateDefinition.ObjectType);
                        break;
                }
            }
            else
            {
                _logger.LogWarning("Could not find template '{TemplateName}' for field '{Name}'", sourceItem.TemplateName, sourceItem.Name);
            }
        }

        var objectType = DetermineObjectType(sourceItem);
        
        // If we couldn't find a definition then construct one from the backend information (this will either be
        // a TargetField, or FieldSet)
        if (definition != null)
        {
            // A configured definition decides the object type. For example, a plain field matched
            // to a FieldSet definition is built as a FieldSet with no children, because only
            // UploadMetadataFieldSet items carry child items.
            if (objectType != definition.ObjectType)
            {
                _logger.LogWarning(
                    "Forcing field '{Name}' object type '{ObjectType}' to match definition type '{TargetType}'",
                    sourceItem.Name, objectType, definition.ObjectType);
                
                objectType = definition.ObjectType;
            }
        }
        else
        {
            // Any item type other than these two leaves definition null, and the item is dropped
            // at the end with a warning.
            switch (sourceItem)
            {
                case UploadMetadataField sourceField:
                    // Fields built from the source have no length limits (0) and no required
                    // value, and they accept the types the item reports.
                    definition = new TargetFieldDefinition(sourceField.Name, true)
                    {
                        DefaultToStaticValue = false,
                        StaticValueDefault = string.Empty,
                        FieldTypes = sourceField.FieldTypes,
                        DefaultFieldType = sourceField.SelectedType,
                        SystemMaxLength = 0,
                        UserMaxLengthDefault = 0,
                        ValueRequired = ValueRequiredTypes.False,
                        ValueRequiredDefault = ValueRequiredTypes.False
                    }.AsReadOnly();
                    break;

                case UploadMetadataFieldSet sourceFieldSet:
                    // Sets built from the source accept any field name, so their children can pass
                    // through even when they match no explicit definition.
                    definition = new FieldSetDefinition(sourceFieldSet.Name, true)
                    {
                        AllowArbitraryFieldNameEntry = true
                    }.AsReadOnly();
                    break;
            }
        }

        //Now have we got a definition (either from the FieldSet template or constructed from it's source?
        if (definition != null)
        {
            /////////////////////////////////////////////////////////////////////////////////////////
            // TargetField
            /////////////////////////////////////////////////////////////////////////////////////////
            if (objectType == FieldDefinitionObjectTypes.TargetField)
            {
                var targetFieldDefinition = (ReadOnlyTargetFieldDefinition)definition;
                var newTargetField = new TargetField
                {
                    Name = sourceItem.Name,
                    Definition = targetFieldDefinition,
                    IsIgnored = sourceItem.IsIgnored
                };

                // A FieldSet item forced to the TargetField type has no Value of its own, so it
                // takes the definition's default type and its static default only when one is
                // enabled.
                switch (sourceItem)
                {
                    case UploadMetadataField metadataField:
                        newTargetField.SelectedType = metadataField.SelectedType;
                        newTargetField.Value = metadataField.Value;
                        break;
                    default:
                        newTargetField.SelectedType = targetFieldDefinition.DefaultFieldType;
                        newTargetField.Value = targetFieldDefinition.DefaultToStaticValue ? targetFieldDefinition.StaticValueDefault : string.Empty;
                        break;
                }

                return newTargetField;
            }
            
            /////////////////////////////////////////////////////////////////////////////////////////
            // FieldSet
            /////////////////////////////////////////////////////////////////////////////////////////
            if (objectType == FieldDefinitionObjectTypes.FieldSet)
            {
                var fieldSetDefinition = (ReadOnlyFieldSetDefinition)definition;
                var newFieldSet = new FieldSet
                {
                    Name = sourceItem.Name,
                    Definition = fieldSetDefinition,
                    IsIgnored = sourceItem.IsIgnored
                };

                // Finally, if the source item is a UploadMetadataFieldSet check if it has any items
                // and if so then create them off of it
                if (sourceItem is UploadMetadataFieldSet { Items: not null } fieldSetMetadata)
                {
                    foreach (var childItem in fieldSetMetadata.Items)
                    {
                        // Recurses with the child set's own definition, so nested items are
                        // matched against that set's definitions and templates, not the root's.
                        var newItem = CreateFromMetadataItem(childItem, newFieldSet.Definition);
                        if (newItem != null)
                            newFieldSet.Add(newItem);
                    }
                }
                
                return newFieldSet;
            }
        }
        // This is reached when no definition was found or built, or when the object type is
        // neither TargetField nor FieldSet.
        _logger.LogWarning("Unable to add field '{Name}', object type '{ObjectType}' is not valid", sourceItem.Name, objectType);
        return null;
    }
    
    private FieldDefinitionObjectTypes DetermineObjectType(IUploadMetadataItem sourceItem)
    {
        return sourceItem switch
        {
            UploadMetadataField => FieldDefinitionObjectTypes.TargetField,
            UploadMetadataFieldSet => FieldDefinitionObjectTypes.FieldSet,
            _ => FieldDefinitionObjectTypes.Undefined
        };
    }
}

/*
 * Builds the request pieces the tests send to the connector host: a context, setting values, and
 * flat field sets whose definitions are generated from name and value pairs. FieldSet is the piece
 * most tests use. It makes one String field definition per pair and matches each field to its
 * definition by position under a single root set.
 */
using PriraTor.ConnectorHost.Shared.ConnectorHostServices.Contracts;

namespace Connectors.Tests.ConnectorHost;

/// <summary>Request pieces the parent sends the host.</summary>
internal static class Contracts
{
    /// <summary>
    /// Each call makes a fresh ContextId. There are no previous document references, and
    /// DialogFilter.None admits no dialogs.
    /// </summary>
    public static RequestContext Context() => new()
    {
        ContextId = Guid.NewGuid(),
        PreviousDocumentReferences = [],
        RunningAsService = true,
        RoutingMode = true,
        AcceptableDialogs = DialogFilter.None
    };

    public static ConnectorSettingValue Setting(string id, string value) => new() { Id = id, Value = value };

    /// <summary>
    /// Every generated definition offers String as its only type and its default, with no static
    /// value or template.
    /// </summary>
    public static TargetFieldDefinition FieldDefinition(string name, bool is_user_custom = false) => new()
    {
        Name = name,
        ObjectType = FieldDefinitionObjectTypes.Field,
        IsUserCustom = is_user_custom,
        TemplateName = string.Empty,
        StaticValueDefault = string.Empty,
        DefaultToStaticValue = false,
        FieldTypes = ["String"],
        DefaultFieldType = "String",
        SystemMaxLength = 0,
        UserMaxLengthDefault = 0,
        ValueRequired = default,
        ValueRequiredDefault = default,
        IsCustomLookup = false
    };

    /// <summary>
    /// The field repeats its definition's name, is not ignored, and selects String.
    /// </summary>
    public static TargetField Field(TargetFieldDefinition definition, string value) =>
        new() { Definition = definition, Name = definition.Name, IsIgnored = false, Value = value, SelectedType = "String" };

    /// <summary>
    /// Overload for sets that are not user custom.
    /// </summary>
    public static FieldSetDefinition FieldSetDefinition(string name, List<TargetFieldDefinition> fields, params FieldSetDefinition[] sets) =>
        FieldSetDefinition(name, false, fields, sets);

    /// <summary>
    /// Arbitrary field names are always allowed, String is the only type, and the templates are
    /// empty lists.
    /// </summary>
    public static FieldSetDefinition FieldSetDefinition(string name, bool user_custom, List<TargetFieldDefinition> fields, params FieldSetDefinition[] sets) => new()
    {
        Name = name,
        ObjectType = FieldDefinitionObjectTypes.FieldSet,
        IsUserCustom = user_custom,
        TemplateName = string.Empty,
        Fields = fields,
        FieldSets = sets.ToList(),
        AllowArbitraryFieldNameEntry = true,
        AvailableFieldTypes = ["String"],
        ValueRequired = default,
        ValueRequiredDefault = default,
        Templates = new FieldTemplates { Fields = [], FieldSets = [] }
    };

    public static FieldSet FieldSet(params (string Name, string Value)[] fields) => FieldSet(false, fields);

    /// <summary>
    /// Pairs are matched to definitions by index, so the fields keep the order given and duplicate
    /// names give two separate fields. For ("Name", "quarterly") the result is a set named Root
    /// holding one field Name with the value quarterly.
    /// </summary>
    public static FieldSet FieldSet(bool user_custom, params (string Name, string Value)[] fields)
    {
        // user_custom marks every generated field at once.
        var definitions = fields.Select(field => FieldDefinition(field.Name, user_custom)).ToList();

        return new FieldSet
        {
            Name = "Root",
            IsIgnored = false,
            Definition = FieldSetDefinition("Root", definitions),
            Fields = definitions.Select((definition, index) => Field(definition, fields[index].Value)).ToList(),
            FieldSets = []
        };
    }
}

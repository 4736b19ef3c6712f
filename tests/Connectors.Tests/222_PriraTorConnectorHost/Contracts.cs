using PriraTor.ConnectorHost.Shared.ConnectorHostServices.Contracts;

namespace Connectors.Tests.ConnectorHost;

/// <summary>Request pieces the parent sends the host.</summary>
internal static class Contracts
{
    public static RequestContext Context() => new()
    {
        ContextId = Guid.NewGuid(),
        PreviousDocumentReferences = [],
        RunningAsService = true,
        RoutingMode = true,
        AcceptableDialogs = DialogFilter.None
    };

    public static ConnectorSettingValue Setting(string id, string value) => new() { Id = id, Value = value };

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

    public static FieldSet FieldSet(params (string Name, string Value)[] fields) => FieldSet(false, fields);

    public static FieldSet FieldSet(bool user_custom, params (string Name, string Value)[] fields)
    {
        var definitions = fields.Select(field => FieldDefinition(field.Name, user_custom)).ToList();

        return new FieldSet
        {
            Name = "Root",
            IsIgnored = false,
            Definition = new FieldSetDefinition
            {
                Name = "Root",
                ObjectType = FieldDefinitionObjectTypes.FieldSet,
                IsUserCustom = false,
                TemplateName = string.Empty,
                Fields = definitions,
                FieldSets = [],
                AllowArbitraryFieldNameEntry = true,
                AvailableFieldTypes = ["String"],
                ValueRequired = default,
                ValueRequiredDefault = default,
                Templates = new FieldTemplates { Fields = [], FieldSets = [] }
            },
            Fields = fields.Select((field, index) => new TargetField
            {
                Definition = definitions[index],
                Name = field.Name,
                IsIgnored = false,
                Value = field.Value,
                SelectedType = "String"
            }).ToList(),
            FieldSets = []
        };
    }
}

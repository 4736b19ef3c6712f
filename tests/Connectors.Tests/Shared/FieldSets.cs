/*
 * Builds client-side upload field sets and custom field lists by passing contract objects through
 * FieldSetMapper and CustomFieldsMapper, so a test gets the mapped types rather than hand-made
 * ones. EmptyCustomFields maps a contract in which fields, field sets and both template lists are
 * all empty.
 */
using PriraTor.ConnectorHost.Client.Mappers;
using PriraTor.ConnectorHost.Client.Upload;
using PriraTor.Connectors.Sdk.Client.Actions.Upload;
using Contracts = Connectors.Tests.ConnectorHost.Contracts;

namespace Connectors.Tests.Shared;

/// <summary>Upload field sets and custom field lists as the host builds them from the parent's request.</summary>
internal static class FieldSets
{
    public static IFieldSet Of(bool user_custom, params (string Name, string Value)[] fields) =>
        FieldSetMapper.Map(Contracts.FieldSet(user_custom, fields));

    public static ICustomFields EmptyCustomFields() =>
        CustomFieldsMapper.Map(new PriraTor.ConnectorHost.Shared.ConnectorHostServices.Contracts.CustomFields
        {
            Fields = [],
            FieldSets = [],
            Templates = new PriraTor.ConnectorHost.Shared.ConnectorHostServices.Contracts.FieldTemplates { Fields = [], FieldSets = [] }
        }, new ReadOnlyFieldTemplates(new FieldTemplates()));
}

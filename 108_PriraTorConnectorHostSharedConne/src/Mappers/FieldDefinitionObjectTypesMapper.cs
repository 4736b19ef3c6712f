/*
 * Converts field definition object types in both directions by casting the enum value. A cast
 * never fails, so a number missing from one enum passes through unnamed.
 */
using PriraTor.ConnectorHost.Shared.ConnectorHostServices.Contracts;

namespace PriraTor.ConnectorHost.Shared.ConnectorHostServices.Mappers;

public static class FieldDefinitionObjectTypesMapper
{
    public static FieldDefinitionObjectTypes Map(PriraTor.Connectors.Sdk.Client.Actions.Upload.FieldDefinitionObjectTypes input)
    {
        return (FieldDefinitionObjectTypes)input;
    }

    public static PriraTor.Connectors.Sdk.Client.Actions.Upload.FieldDefinitionObjectTypes Map(FieldDefinitionObjectTypes input)
    {
        return (PriraTor.Connectors.Sdk.Client.Actions.Upload.FieldDefinitionObjectTypes)input;
    }
}

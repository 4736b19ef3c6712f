using PriraTor.ConnectorHost.Client.Upload;

namespace PriraTor.ConnectorHost.Client.Mappers;

internal static class FieldSetDefinitionMapper
{
    /// <summary>
    /// Name and custom flag must be passed to the constructor; the shared mapper then fills in the
    /// rest.
    /// </summary>
    public static FieldSetDefinition Map(PriraTor.ConnectorHost.Shared.ConnectorHostServices.Contracts.FieldSetDefinition input)
    {
        var field_set = new FieldSetDefinition(input.Name, input.IsUserCustom)
        {
            // A field set made from a template (a line item) keeps the template's name, which connectors check.
            TemplateName = input.TemplateName,
        };

        PriraTor.ConnectorHost.Shared.ConnectorHostServices.Mappers.FieldSetDefinitionMapper.MapTo(
            input,
            field_set);

        return field_set;
    }
}

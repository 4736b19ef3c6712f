/*
 * Copy constructor for record with-expressions copying Id and Value, plus a parameterless
 * constructor for object initializers.
 */
#nullable enable

namespace PriraTor.WebApps.Connectors;

partial record ConnectorInstanceSetting
{
    [global::System.Diagnostics.CodeAnalysis.SetsRequiredMembers]
    protected ConnectorInstanceSetting(ConnectorInstanceSetting original)
    {
        this.Id = original.Id;
        this.Value = original.Value;
    }

    public ConnectorInstanceSetting()
    {
    }
}

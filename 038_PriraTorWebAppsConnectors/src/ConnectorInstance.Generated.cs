/*
 * Copy constructor used by record with-expressions, copying all five properties while sharing the
 * same settings list; the empty constructor serves object initializers.
 */
#nullable enable

namespace PriraTor.WebApps.Connectors;

partial record ConnectorInstance
{
    [global::System.Diagnostics.CodeAnalysis.SetsRequiredMembers]
    protected ConnectorInstance(ConnectorInstance original)
    {
        this.Id = original.Id;
        this.ConnectorId = original.ConnectorId;
        this.Name = original.Name;
        this.Description = original.Description;
        this.ConnectionSettings = original.ConnectionSettings;
    }

    public ConnectorInstance()
    {
    }
}

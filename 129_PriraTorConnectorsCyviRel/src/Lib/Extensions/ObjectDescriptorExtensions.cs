namespace PriraTor.Connectors.CyviRel.Lib.Extensions
{
    /// <summary>
    /// Reads an object descriptor ("id - name", split into its type id and name) the way the lookup names it (written for
    /// the build from its caller: VaultObjectLookup searches by the descriptor's ObjectType).
    /// </summary>
    internal static class ObjectDescriptorExtensions
    {
        extension((int type, string? name) descriptor)
        {
            public int ObjectType => descriptor.type;
        }
    }
}

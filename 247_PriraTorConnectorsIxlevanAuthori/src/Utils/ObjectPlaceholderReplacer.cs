namespace PriraTor.Connectors.IxlevanAuthority.Utils
{
    /// <summary>
    /// Written for the build: the purchases actions name the placeholder replacer under this namespace; it is the
    /// Authority Altitude connector's (202's Utils/ObjectPlaceholderReplacer.cs, linked into this project).
    /// </summary>
    internal class ObjectPlaceholderReplacer : PriraTor.Connectors.AuthorityAltitude.Utils.ObjectPlaceholderReplacer
    {
    }
}

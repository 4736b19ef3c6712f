/*
 * Contract for objects that carry a settable name plus shared metadata settings.
 */
namespace PriraTor.AuthorityServer.Contracts.LineItems
{
    public interface IPrimaryObject
    {
        string Name { get; set; }

        PrimaryMetaSettings Meta { get; set; }
    }
}

/*
 * Describes a session attachment by its identifier, name and length.
 */
namespace PriraTor.WebApps.Forms.Sessions
{
    public interface ISessionAttachment
    {
        Guid Id { get; }
        string Name { get; }
        long Length { get; }
    }
}

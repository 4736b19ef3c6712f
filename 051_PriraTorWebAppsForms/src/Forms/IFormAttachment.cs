/*
 * An attachment's id, file name and length.
 */
namespace PriraTor.WebApps.Forms.Forms;

public interface IFormAttachment
{
    Guid Id { get; }

    string Name { get; }

    long Length { get; }
}

/*
 * Holds an image field's Guid identifier and MIME type for the administration image-details
 * contract.
 */
namespace PriraTor.WebApps.Administration.Infrastructure.Fields;

public class ImageFieldDetails : Administration.Fields.IImageDetails
{
    public Guid Id { get; set; }
    public string Mime { get; set; }
}

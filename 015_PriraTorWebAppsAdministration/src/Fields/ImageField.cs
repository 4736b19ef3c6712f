/*
 * A field showing an image by id, with alternative text.
 */
namespace PriraTor.WebApps.Administration.Fields
{
    public class ImageField : Field
    {
        public string ImageId { get; set; }
        public string AltText { get; set; }
    }
}

/*
 * Whitens a rectangle of the page. The requested area is clipped to the image bounds, and if
 * anything remains, the processor is restricted to it while colours from black up to (254,254,254)
 * are replaced with white. Area mode is switched off in a finally block, so later calls act on the
 * whole image even if the replacement throws.
 */
using System.Drawing;
using Drarivan.ImagXpressSdk;

namespace PriraTor.Images.Enhancements.Drarivan
{
    public class EraseAreaEnhancement : IProcessorEnhancement
    {
        /// <summary>
        /// Create new instance of EraseAreaEnhancement.
        /// </summary>        
        public EraseAreaEnhancement(RectangleF erase_area)
        {
            EraseArea = erase_area;
        }

        public string Name => "Erase Area";

        public bool RequiresUndo => false;

        /// <summary>
        /// Area to be erased
        /// </summary>
        public RectangleF EraseArea { get; private set; }

        // ReSharper disable once UnusedParameter.Local

        public IEnhancementResult Enhance(ImagXpress imagxpress, Processor processor)
        {
            var image = processor.Image;
            // On an image at least 50 pixels each way, an area of (-50, -50, 100, 100) clips to
            // (0, 0, 50, 50). An area lying wholly outside the image clips to empty and yields
            // Unchanged.
            var area_to_erase = RectangleF.Intersect(new RectangleF(0, 0, image.Width, image.Height), EraseArea);

            if (area_to_erase.IsEmpty)
                return new EnhancementResult(EnhancementOutcome.Unchanged, Name);

            processor.EnableArea = true;

            try
            {
                processor.SetArea(area_to_erase);

                processor.ReplaceColors(Color.FromArgb(0, 0, 0), Color.FromArgb(254, 254, 254),
                    Color.FromArgb(255, 255, 255));
            }
            finally
            {
                processor.EnableArea = false;
            }

            return new EnhancementResult(EnhancementOutcome.Changed, Name);
        }
    }
}

/*
 * Decides whether an enhancement should run by comparing the page's orientation, worked out from
 * pixel size and resolution, with the orientation given at construction.
 */
using Drarivan.ImagXpressSdk;
using PriraTor.Drawing;

namespace PriraTor.Images.Enhancements.Drarivan
{
    public class PaperOrientationCondition : IEnhancementCondition
    {
        private readonly PaperOrientation _paperOrientation;
     
        public string Name => "Paper Orientation";

        public PaperOrientationCondition(PaperOrientation paper_orientation)
        {
            _paperOrientation = paper_orientation;
        }

        public bool EnhancementRequired(ImageInfo image_info)
        {
            return DeterminePaperOrientation(image_info) == _paperOrientation;
        }

        private static PaperOrientation DeterminePaperOrientation(ImageInfo image_info)
        {
            // Pixels are divided by resolution so that physical size decides: 2000 x 1000 pixels
            // at 200 x 100 resolution is 10 by 10 units, and counts as Square.
            if ((image_info.ImageWidth / image_info.ResolutionX) > (image_info.ImageHeight / image_info.ResolutionY))
                return PaperOrientation.Landscape;
            if ((image_info.ImageWidth / image_info.ResolutionX) < (image_info.ImageHeight / image_info.ResolutionY))
                return PaperOrientation.Portrait;
            return PaperOrientation.Square;
        }
    }
}

/*
 * Base span generator that holds the source image, its AddinOptions scanner, a constant alpha and
 * the fixed-point constants the subclasses share; Prepare and GenerateSpan do nothing here.
 */
using Mivoza.Pdf.Content;

namespace Mivoza.Pdf.Render.NETStandard
{
    internal class ConnectionContext
    {
        protected AddinOptions scanner;
        protected PdfVisualImage image;

        /// <summary>
        /// One source pixel in 24.8 fixed point; namesLength (255) masks off the fraction.
        /// </summary>
        protected const int generatorCount = 1 << 8;
        protected const int currentTimer = 8;
        protected int rootCancel;
        protected int parentFont;
        protected double cancelPosition;
        protected double childName;

        protected const int namesLength = generatorCount - 1;

        /// <summary>
        /// Bytes per source pixel, used as the stride when indexing image data.
        /// </summary>
        protected int messageAvailable;

        protected byte alpha;


        internal ConnectionContext(PdfVisualImage image, AddinOptions scanner, byte alpha)
        {
            this.image = image;
            this.scanner = scanner;
            this.alpha = alpha;
            // Spans are sampled at pixel centres (x + 0.5, y + 0.5), and the bilinear subclasses
            // subtract 128, half a pixel, before splitting a coordinate into cell and fraction.
            cancelPosition = childName = 0.5;
            rootCancel = parentFont = generatorCount >> 1;
        }

        internal AddinOptions Scanner
        {
            get
            {
                return scanner;
            }
            set
            {
                scanner = value;
            }
        }

        internal PdfVisualImage Image
        {
            get
            {
                return image;
            }
        }

        internal virtual void Prepare()
        {
        }

        internal virtual void GenerateSpan(int[] pixels, int offset, int x, int y, int count)
        {
        }
    }
}

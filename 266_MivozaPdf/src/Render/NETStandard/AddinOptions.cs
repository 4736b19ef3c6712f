/*
 * Maps a horizontal run of destination pixels through a PdfMatrix and tracks source coordinates
 * along it in fixed point with eight fraction bits. Begin transforms the run's start and the point
 * count pixels to its right, and builds one ToolboxType per axis from them. GetCoordinates reads
 * both current values, and Next passes both through ToolboxType.DisconnectDomain and returns the
 * same object. Span generators therefore call Begin once, then GetCoordinates and Next for each
 * pixel.
 */
using System.Runtime.CompilerServices;
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.Render.NETStandard
{
    internal class AddinOptions
    {
        private PdfMatrix matrix;
        private ToolboxType stepperX;
        private ToolboxType stepperY;
        private const int fixedShift = 8;
        /// <summary>
        /// fixedScale is 256, so a coordinate of 10.3 becomes (int)(2636.8 + 0.5) = 2637, which is
        /// pixel 2637 &gt;&gt; 8 = 10 plus 77/256.
        /// </summary>
        private const int fixedScale = 1 << fixedShift;

        internal AddinOptions(PdfMatrix matrix)
        {
            this.matrix = matrix;
        }

        private AddinOptions(PdfMatrix matrix, double x, double y, int count)
            : this(matrix)
        {
            Begin(x, y, count);
        }

        internal PdfMatrix Matrix
        {
            get
            {
                return matrix;
            }
        }

        internal void Begin(double x, double y, int count)
        {
            double tx = x;
            double ty = y;
            this.matrix.TransformPoint(ref tx, ref ty);
            // Adding 0.5 rounds non-negative values to the nearest 256th, because the cast itself
            // truncates toward zero.
            int startX = (int)((tx * fixedScale) + 0.5);
            int startY = (int)((ty * fixedScale) + 0.5);
            tx = x + count;
            ty = y;
            this.matrix.TransformPoint(ref tx, ref ty);
            int endX = (int)((tx * fixedScale) + 0.5);
            int endY = (int)((ty * fixedScale) + 0.5);
            this.stepperX = new ToolboxType(startX, endX, count);
            this.stepperY = new ToolboxType(startY, endY, count);
        }

        internal void Resynchronize(double x, double y, int count)
        {
            this.matrix.TransformPoint(ref x, ref y);
            stepperX = new ToolboxType(stepperX.EnableBookmark, (int)((x * fixedScale) + 0.5), count);
            stepperY = new ToolboxType(stepperY.EnableBookmark, (int)((y * fixedScale) + 0.5), count);
        }

        [SpecialName]
        public static AddinOptions Next(AddinOptions options)
        {
            options.stepperX = ToolboxType.DisconnectDomain(options.stepperX);
            options.stepperY = ToolboxType.DisconnectDomain(options.stepperY);
            return options;
        }

        internal void GetCoordinates(ref int x, ref int y)
        {
            x = stepperX.EnableBookmark;
            y = stepperY.EnableBookmark;
        }
    }
}

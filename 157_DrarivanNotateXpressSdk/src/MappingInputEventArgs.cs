using System;

namespace Drarivan.NotateXpressSdk
{
    /// <summary>
    /// Class MappingInputEventArgs.
    /// </summary>
    public class MappingInputEventArgs : EventArgs
    {
        /// <summary>
        /// Input mapping takes double coordinates and yields integer ones, the reverse of
        /// MappingOutputEventArgs.
        /// </summary>
        private double lclX;
        private double lclY;
        /// <summary>
        /// Handlers fill these with the mapped result; they stay 0 if no handler sets them.
        /// </summary>
        private int lclNewX;
        private int lclNewY;

        /// <summary>
        ///  Gets and Sets the unmapped x-coordinate.
        /// </summary>
        public double X
        {
            get { return lclX; }
            set { lclX = value; }
        }

        /// <summary>
        ///  Gets and Sets the unmapped y-coordinate.
        /// </summary>
        public double Y
        {
            get { return lclY; }
            set { lclY = value; }
        }

        /// <summary>
        ///  Gets and Sets the mapped x-coordinate.
        /// </summary>
        public int NewX
        {
            get { return lclNewX; }
            set { lclNewX = value; }
        }

        /// <summary>
        ///  Gets and Sets the mapped y-coordinate.
        /// </summary>
        public int NewY
        {
            get { return lclNewY; }
            set { lclNewY = value; }
        }
    }
}

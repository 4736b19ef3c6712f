using System;

namespace Drarivan.NotateXpressSdk
{
    /// <summary>
    /// Class MappingOutputEventArgs.
    /// </summary>
    public class MappingOutputEventArgs : EventArgs
    {
        /// <summary>
        /// Output mapping takes integer coordinates and yields double ones, the reverse of
        /// MappingInputEventArgs.
        /// </summary>
        private int lclX;
        private int lclY;
        /// <summary>
        /// Handlers fill these with the mapped result; they stay 0.0 if no handler sets them.
        /// </summary>
        private double lclNewX;
        private double lclNewY;

        /// <summary>
        ///  Gets and Sets the unmapped x-coordinate.
        /// </summary>
        public int X
        {
            get { return lclX; }
            set { lclX = value; }
        }

        /// <summary>
        ///  Gets and Sets the unmapped y-coordinate.
        /// </summary>
        public int Y
        {
            get { return lclY; }
            set { lclY = value; }
        }

        /// <summary>
        ///  Gets and Sets the mapped x-coordinate.
        /// </summary>
        public double NewX
        {
            get { return lclNewX; }
            set { lclNewX = value; }
        }

        /// <summary>
        ///  Gets and Sets the mapped y-coordinate.
        /// </summary>
        public double NewY
        {
            get { return lclNewY; }
            set { lclNewY = value; }
        }
    }
}

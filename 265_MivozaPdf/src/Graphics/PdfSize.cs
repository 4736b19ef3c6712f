using System;

namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// Represents a PDF size.
    /// </summary>
    public class PdfSize
    {
        private double _width;
        private double _height;

        /// <summary>
        /// Initializes a new instance of the PdfSize class.
        /// </summary>
        public PdfSize()
        {
            _width = 0;
            _height = 0;
        }

        /// <summary>
        /// Initializes a new instance of the PdfSize class with specified dimensions.
        /// </summary>
        /// <param name="width">The width.</param>
        /// <param name="height">The height.</param>
        public PdfSize(double width, double height)
        {
            _width = width;
            _height = height;
        }

        /// <summary>
        /// Gets or sets width.
        /// </summary>
        public double Width
        {
            get
            {
                return _width;
            }
            set
            {
                _width = value;
            }
        }

        /// <summary>
        /// Gets or sets height.
        /// </summary>
        public double Height
        {
            get
            {
                return _height;
            }
            set
            {
                _height = value;
            }
        }

        /// <summary>
        /// Converts size to string representation.
        /// </summary>
        /// <returns>The string representation of size.</returns>
        /// <remarks>
        /// for internal use only.
        /// </remarks>
        public override string ToString()
        {
            // No culture is given, so the current culture's decimal separator is used.
            return String.Format("[{0:0.########}, {1:0.########}]", _width, _height);
        }
    }
}

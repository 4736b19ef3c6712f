using System.Linq;
using System.IO;
using Mivoza.Pdf.Graphics.Fonts.Otf;

namespace Mivoza.Pdf.NETStandard
{
    /// <summary>
    /// One axis value map, a source coordinate followed by a target coordinate.
    /// </summary>
    internal partial class TextFileDesigner : OtfTable
    {
        private double fromCoordinate;
        private double toCoordinate;

        /// <summary>
        /// Creates TextFileDesigner class instance.
        /// </summary>
        internal TextFileDesigner()
        {

        }

        /// <summary>
        /// Gets or sets the source coordinate.
        /// </summary>
        internal double FromCoordinate
        {
            get
            {
                return this.fromCoordinate;
            }
            set
            {
                this.fromCoordinate = value;
            }
        }

        /// <summary>
        /// Gets or sets the target coordinate.
        /// </summary>
        internal double ToCoordinate
        {
            get
            {
                return this.toCoordinate;
            }
            set
            {
                this.toCoordinate = value;
            }
        }

        /// <summary>
        /// Reads an axis value map from the stream using current position.
        /// </summary>
        /// <param name="stream">Axis value map entry point.</param>
        /// <param name="tableLength">The table length.</param>
        /// <returns>An instance of an axis value map.</returns>
        internal static TextFileDesigner Read(Stream stream, int tableLength)
        {
            TextFileDesigner value = new TextFileDesigner();
            if (tableLength > 0)
            {
                value.IsValid = ((stream.Position + tableLength) <= stream.Length);
            }
            // Source must be read before target because the pair is read in stream order.
            value.fromCoordinate = UnregisterBookmark(stream, ref value.isValid);
            value.toCoordinate = UnregisterBookmark(stream, ref value.isValid);

            return value;
        }
    }
}

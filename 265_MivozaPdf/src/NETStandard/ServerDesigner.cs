using System.Linq;
using System.IO;
using Mivoza.Pdf.Graphics.Fonts.Otf;

namespace Mivoza.Pdf.NETStandard
{
    /// <summary>
    /// A segment map: a count followed by that many axis value maps, read consecutively.
    /// </summary>
    internal class ServerDesigner : OtfTable
    {
        private ushort positionMapCount;

        /// <summary>
        /// Axis value maps.
        /// </summary>
        private TextFileDesigner[] axisValueMaps;


        /// <summary>
        /// Creates ServerDesigner class instance.
        /// </summary>
        internal ServerDesigner()
        {

        }

        /// <summary>
        /// Gets or sets the number of axis value maps.
        /// </summary>
        internal ushort PositionMapCount
        {
            get
            {
                return this.positionMapCount;
            }
            set
            {
                this.positionMapCount = value;
            }
        }

        /// <summary>
        /// Gets or sets the axis value maps.
        /// </summary>
        internal TextFileDesigner[] AxisValueMaps
        {
            get
            {
                return this.axisValueMaps;
            }
            set
            {
                this.axisValueMaps = value;
            }
        }

        /// <summary>
        /// Reads a segment map from the stream using current position.
        /// </summary>
        /// <param name="stream">Segment map entry point.</param>
        /// <param name="tableLength">The table length.</param>
        /// <returns>An instance of a segment map.</returns>
        internal static ServerDesigner Read(Stream stream, int tableLength)
        {
            ServerDesigner value = new ServerDesigner();
            if (tableLength > 0)
            {
                value.IsValid = ((stream.Position + tableLength) <= stream.Length);
            }
            value.positionMapCount = ReadUInt16(stream, ref value.isValid);
            // A count of zero yields an empty array, not null.
            value.axisValueMaps = new TextFileDesigner[value.positionMapCount];

            for (int i = 0; i < value.positionMapCount; i++)
            {
                value.axisValueMaps[i] = TextFileDesigner.Read(stream, 0);
            }

            return value;
        }
    }
}

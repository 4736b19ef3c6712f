using System.Linq;
using System.IO;
using Mivoza.Pdf.Graphics.Fonts.Otf;
using System.Runtime.CompilerServices;

namespace Mivoza.Pdf.NETStandard
{
    /// <summary>
    /// Reads the axis variations table: a header followed by one segment map per axis, read in
    /// sequence.
    /// </summary>
    internal class ControlConverter : OtfTable
    {
        /// <summary>
        /// 	Major version of the axis variations table.
        /// </summary>
        private ushort majorVersion;

        /// <summary>
        /// 	Minor version of the axis variations table.
        /// </summary>
        private ushort minorVersion;

        /// <summary>
        /// 	Reserved value.
        /// </summary>
        private ushort reserved;

        /// <summary>
        /// 	Number of variation axes.
        /// </summary>
        private ushort axisCount;

        /// <summary>
        /// Segment maps, one per axis.
        /// </summary>
        private ServerDesigner[] segmentMaps;


        /// <summary>
        /// Creates ControlConverter class instance.
        /// </summary>
        internal ControlConverter()
        {
            this.tag = 0x61766172; // 'avar'
        }

        /// <summary>
        /// Gets or sets the major version.
        /// </summary>
        internal ushort MajorVersion
        {
            get
            {
                return this.majorVersion;
            }
            set
            {
                this.majorVersion = value;
            }
        }

        /// <summary>
        /// Gets or sets the minor version.
        /// </summary>
        internal ushort MinorVersion
        {
            get
            {
                return this.minorVersion;
            }
            set
            {
                this.minorVersion = value;
            }
        }

        /// <summary>
        /// Gets or sets the reserved value.
        /// </summary>
        internal ushort Reserved
        {
            get
            {
                return this.reserved;
            }
            set
            {
                this.reserved = value;
            }
        }

        /// <summary>
        /// Gets or sets the number of axes.
        /// </summary>
        internal ushort AxisCount
        {
            get
            {
                return this.axisCount;
            }
            set
            {
                this.axisCount = value;
            }
        }

        /// <summary>
        /// Gets or sets the segment maps.
        /// </summary>
        internal ServerDesigner[] SegmentMaps
        {
            get
            {
                return this.segmentMaps;
            }
            set
            {
                this.segmentMaps = value;
            }
        }

        /// <summary>
        /// Reads the axis variations table from the stream using current position.
        /// </summary>
        /// <param name="stream">Table entry point.</param>
        /// <param name="tableLength">The table length.</param>
        /// <returns>An instance of the axis variations table.</returns>
        internal static ControlConverter Read(Stream stream, uint tableLength)
        {
            ControlConverter value = new ControlConverter();
            // A length of zero skips the bounds check and leaves validity as set by the reader
            // helpers.
            if (tableLength > 0)
            {
                value.IsValid = ((stream.Position + tableLength) <= stream.Length);
            }
            value.majorVersion = ReadUInt16(stream, ref value.isValid);
            value.minorVersion = ReadUInt16(stream, ref value.isValid);
            value.reserved = ReadUInt16(stream, ref value.isValid);
            value.axisCount = ReadUInt16(stream, ref value.isValid);
            // The axis count from the font sizes the array; segment maps are read back to back
            // from the current position, so the stream must sit just after the header.
            value.segmentMaps = new ServerDesigner[value.axisCount];

            for (int i = 0; i < value.axisCount; i++)
            {
                value.segmentMaps[i] = ServerDesigner.Read(stream, 0);
            }

            return value;
        }
    }
}

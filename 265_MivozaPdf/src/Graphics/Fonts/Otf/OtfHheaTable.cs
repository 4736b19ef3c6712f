/*
 * Holds the horizontal header fields read one after another from a stream, and derives integer
 * values scaled to a 1000-unit basis from them. The units-per-em divisor is not read from this
 * table. The caller passes it to Read, which hands it to the constructor, and every Scaled
 * property divides by it on each access. Raw fields have setters, but the Scaled properties do
 * not, so they always follow the current raw values.
 */
using System.IO;
using Mivoza.Pdf.Graphics.Fonts.Otf;

namespace Mivoza.Pdf.Graphics.Fonts.Otf
{
    // Horizontal header table
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public class OtfHheaTable : OtfTable
    {
        /// <summary>
        /// Divisor for every Scaled property. It has no property of its own, so only the
        /// constructor sets it.
        /// </summary>
        private int unitsPerEm;

        private ushort majorVersion;

        private ushort minorVersion;

        private short ascender;

        private short descender;

        private short lineGap;

        private ushort advanceWidthMax;

        private short minLeftSideBearing;

        private short minRightSideBearing;

        private short xMaxExtent;

        private short caretSlopeRise;

        private short caretSlopeRun;

        private short caretOffset;

        private short reserved1;

        private short reserved2;

        private short reserved3;

        private short reserved4;

        private short metricDataFormat;

        private ushort numberOfHMetrics;

        /// <summary>
        /// Sets the tag and stores the caller's units-per-em value as given, with no check for
        /// zero.
        /// </summary>
        internal OtfHheaTable(int addressPosition)
        {
            tag = 0x68686561;
            unitsPerEm = addressPosition;
        }

        internal ushort MajorVersion
        {
            get
            {
                return majorVersion;
            }

            set
            {
                majorVersion = value;
            }
        }

        internal ushort MinorVersion
        {
            get
            {
                return minorVersion;
            }

            set
            {
                minorVersion = value;
            }
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public short Ascender
        {
            get
            {
                return ascender;
            }

            set
            {
                ascender = value;
            }
        }

        /// <summary>
        /// Integer arithmetic truncates toward zero: ascender 1854 with unitsPerEm 2048 gives
        /// 1854000 / 2048 = 905. A unitsPerEm of zero throws DivideByZeroException. The product
        /// cannot overflow, because 32767 * 1000 fits in an int.
        /// </summary>
        internal int ScaledAscender
        {
            get
            {
                return ascender * 1000 / unitsPerEm;
            }
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public short Descender
        {
            get
            {
                return descender;
            }

            set
            {
                descender = value;
            }
        }

        /// <summary>
        /// Truncation toward zero applies to negative values too: descender -434 with unitsPerEm
        /// 2048 gives -211, not -212.
        /// </summary>
        internal int ScaledDescender
        {
            get
            {
                return descender * 1000 / unitsPerEm;
            }
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public short LineGap
        {
            get
            {
                return lineGap;
            }

            set
            {
                lineGap = value;
            }
        }

        internal int ScaledLineGap
        {
            get
            {
                // Same truncating scale as ScaledAscender.
                return lineGap * 1000 / unitsPerEm;
            }
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public ushort AdvanceWidthMax
        {
            get
            {
                return advanceWidthMax;
            }

            set
            {
                advanceWidthMax = value;
            }
        }

        /// <summary>
        /// Even the largest ushort, 65535, times 1000 gives 65,535,000, which still fits in an int,
        /// so nothing overflows before the division.
        /// </summary>
        internal int ScaledAdvanceWidthMax
        {
            get
            {
                return advanceWidthMax * 1000 / unitsPerEm;
            }
        }

        internal short MinLeftSideBearing
        {
            get
            {
                return minLeftSideBearing;
            }

            set
            {
                minLeftSideBearing = value;
            }
        }

        internal int ScaledMinLeftSideBearing
        {
            get
            {
                // A negative bearing is scaled like the descender, rounding toward zero.
                return minLeftSideBearing * 1000 / unitsPerEm;
            }
        }

        internal short MinRightSideBearing
        {
            get
            {
                return minRightSideBearing;
            }

            set
            {
                minRightSideBearing = value;
            }
        }

        internal int ScaledMinRightSideBearing
        {
            get
            {
                return minRightSideBearing * 1000 / unitsPerEm;
            }
        }

        internal short XMaxExtent
        {
            get
            {
                return xMaxExtent;
            }

            set
            {
                xMaxExtent = value;
            }
        }

        internal int ScaledXMaxExtent
        {
            get
            {
                return xMaxExtent * 1000 / unitsPerEm;
            }
        }

        /// <summary>
        /// The caret slope and offset have no scaled form here; only their raw values are exposed.
        /// </summary>
        internal short CaretSlopeRise
        {
            get
            {
                return caretSlopeRise;
            }

            set
            {
                caretSlopeRise = value;
            }
        }

        internal short CaretSlopeRun
        {
            get
            {
                return caretSlopeRun;
            }

            set
            {
                caretSlopeRun = value;
            }
        }

        internal short CaretOffset
        {
            get
            {
                return caretOffset;
            }

            set
            {
                caretOffset = value;
            }
        }

        /// <summary>
        /// The four reserved values are stored and exposed, though nothing here interprets them.
        /// </summary>
        internal short Reserved1
        {
            get
            {
                return reserved1;
            }

            set
            {
                reserved1 = value;
            }
        }

        internal short Reserved2
        {
            get
            {
                return reserved2;
            }

            set
            {
                reserved2 = value;
            }
        }

        internal short Reserved3
        {
            get
            {
                return reserved3;
            }

            set
            {
                reserved3 = value;
            }
        }

        internal short Reserved4
        {
            get
            {
                return reserved4;
            }

            set
            {
                reserved4 = value;
            }
        }

        internal short MetricDataFormat
        {
            get
            {
                return metricDataFormat;
            }

            set
            {
                metricDataFormat = value;
            }
        }

        internal ushort NumberOfHMetrics
        {
            get
            {
                return numberOfHMetrics;
            }

            set
            {
                numberOfHMetrics = value;
            }
        }

        /// <summary>
        /// Reads the fields in stored order from the current position. activeSyncObject becomes the
        /// divisor for every Scaled property. A positive activeWrapper records whether the declared
        /// length fits in the stream; zero leaves IsValid as it was.
        /// </summary>
        internal static OtfHheaTable Read(Stream addressPosition, uint activeWrapper, int activeSyncObject)
        {
            long offsetBeforeRead = addressPosition.Position;
            OtfHheaTable result = new OtfHheaTable(activeSyncObject);
            if (activeWrapper > 0)
            {
                result.IsValid = offsetBeforeRead + activeWrapper <= addressPosition.Length;
            }
            result.majorVersion = ReadUInt16(addressPosition, ref result.isValid);
            result.minorVersion = ReadUInt16(addressPosition, ref result.isValid);
            result.ascender = ReadInt16(addressPosition, ref result.isValid);
            result.descender = ReadInt16(addressPosition, ref result.isValid);
            result.lineGap = ReadInt16(addressPosition, ref result.isValid);
            result.advanceWidthMax = ReadUInt16(addressPosition, ref result.isValid);
            result.minLeftSideBearing = ReadInt16(addressPosition, ref result.isValid);
            result.minRightSideBearing = ReadInt16(addressPosition, ref result.isValid);
            result.xMaxExtent = ReadInt16(addressPosition, ref result.isValid);
            result.caretSlopeRise = ReadInt16(addressPosition, ref result.isValid);
            result.caretSlopeRun = ReadInt16(addressPosition, ref result.isValid);
            result.caretOffset = ReadInt16(addressPosition, ref result.isValid);
            // The four reserved values must still be read so that metricDataFormat and
            // numberOfHMetrics come from the right position.
            result.reserved1 = ReadInt16(addressPosition, ref result.isValid);
            result.reserved2 = ReadInt16(addressPosition, ref result.isValid);
            result.reserved3 = ReadInt16(addressPosition, ref result.isValid);
            result.reserved4 = ReadInt16(addressPosition, ref result.isValid);
            result.metricDataFormat = ReadInt16(addressPosition, ref result.isValid);
            result.numberOfHMetrics = ReadUInt16(addressPosition, ref result.isValid);
            return result;
        }
    }
}

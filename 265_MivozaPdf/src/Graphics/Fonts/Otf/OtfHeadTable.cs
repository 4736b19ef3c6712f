/*
 * Holds the fields of a fixed-layout font header, read one after another from a stream in the
 * order they are stored. Each value sits in a private field behind a get/set property. Read is the
 * only code here that fills the fields from data. It passes one validity flag by reference to
 * every base-class reader, so each reader sees and may update the same flag for the whole table.
 * Units per em and the four bounding-box values are public; the other properties are internal.
 */
using System.IO;
using Mivoza.Pdf.Graphics.Fonts.Otf;

namespace Mivoza.Pdf.Graphics.Fonts.Otf
{
    // Font header table
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public class OtfHeadTable : OtfTable
    {
        private ushort majorVersion;

        private ushort minorVersion;

        /// <summary>
        /// Filled by ReadFixed, so it holds the fixed-point value converted to a double rather than
        /// the raw stored integer.
        /// </summary>
        private double fontRevision;

        private uint checksumAdjustment;

        private uint magicNumber;

        private ushort flags;

        private ushort unitsPerEm;

        private double created;

        private double modified;

        /// <summary>
        /// Signed 16-bit bounding-box values, read in the order xMin, yMin, xMax, yMax.
        /// </summary>
        private short xMin;

        private short yMin;

        private short xMax;

        private short yMax;

        private ushort macStyle;

        private ushort lowestRecPPEM;

        private short fontDirectionHint;

        private short indexToLocFormat;

        private short glyphDataFormat;

        internal OtfHeadTable()
        {
            // Fixed tag value that identifies this table kind to the OtfTable base.
            tag = 0x68656164;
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

        internal double FontRevision
        {
            get
            {
                return fontRevision;
            }

            set
            {
                fontRevision = value;
            }
        }

        internal uint ChecksumAdjustment
        {
            get
            {
                return checksumAdjustment;
            }

            set
            {
                checksumAdjustment = value;
            }
        }

        internal uint MagicNumber
        {
            get
            {
                return magicNumber;
            }

            set
            {
                magicNumber = value;
            }
        }

        internal ushort Flags
        {
            get
            {
                return flags;
            }

            set
            {
                flags = value;
            }
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public ushort UnitsPerEm
        {
            get
            {
                return unitsPerEm;
            }

            set
            {
                unitsPerEm = value;
            }
        }

        internal double Created
        {
            get
            {
                return created;
            }

            set
            {
                created = value;
            }
        }

        internal double Modified
        {
            get
            {
                return modified;
            }

            set
            {
                modified = value;
            }
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public short XMin
        {
            get
            {
                return xMin;
            }

            set
            {
                xMin = value;
            }
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public short YMin
        {
            get
            {
                return yMin;
            }

            set
            {
                yMin = value;
            }
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public short XMax
        {
            get
            {
                return xMax;
            }

            set
            {
                xMax = value;
            }
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public short YMax
        {
            get
            {
                return yMax;
            }

            set
            {
                yMax = value;
            }
        }

        internal ushort MacStyle
        {
            get
            {
                return macStyle;
            }

            set
            {
                macStyle = value;
            }
        }

        internal ushort LowestRecPPEM
        {
            get
            {
                return lowestRecPPEM;
            }

            set
            {
                lowestRecPPEM = value;
            }
        }

        internal short FontDirectionHint
        {
            get
            {
                return fontDirectionHint;
            }

            set
            {
                fontDirectionHint = value;
            }
        }

        internal short IndexToLocFormat
        {
            get
            {
                return indexToLocFormat;
            }

            set
            {
                indexToLocFormat = value;
            }
        }

        internal short GlyphDataFormat
        {
            get
            {
                return glyphDataFormat;
            }

            set
            {
                glyphDataFormat = value;
            }
        }

        /// <summary>
        /// Parses the header from the current stream position. A positive activeWrapper sets
        /// IsValid to whether the declared length fits in the stream; zero leaves IsValid as it
        /// was. The reads are strictly sequential with no seeks, so the order of statements must
        /// match the stored field order exactly. Moving or removing any read shifts every later
        /// field.
        /// </summary>
        internal static OtfHeadTable Read(Stream addressPosition, uint activeWrapper)
        {
            // Captured before any read so the bounds check measures from the table start rather
            // than from a point partway through.
            long offsetBeforeRead = addressPosition.Position;
            OtfHeadTable result = new OtfHeadTable();
            if (activeWrapper > 0)
            {
                result.IsValid = offsetBeforeRead + activeWrapper <= addressPosition.Length;
            }
            // Each reader gets the isValid field by reference, and reading continues through every
            // field regardless of the flag.
            result.majorVersion = ReadUInt16(addressPosition, ref result.isValid);
            result.minorVersion = ReadUInt16(addressPosition, ref result.isValid);
            result.fontRevision = ReadFixed(addressPosition, ref result.isValid);
            result.checksumAdjustment = ReadUInt32(addressPosition, ref result.isValid);
            result.magicNumber = ReadUInt32(addressPosition, ref result.isValid);
            result.flags = ReadUInt16(addressPosition, ref result.isValid);
            result.unitsPerEm = ReadUInt16(addressPosition, ref result.isValid);
            // Created and modified take two 32-bit words each. All four reads are needed to keep
            // the stream aligned, so that xMin and the later fields come from the right offsets.
            uint createdHigh = ReadUInt32(addressPosition, ref result.isValid);
            uint createdLow = ReadUInt32(addressPosition, ref result.isValid);
            uint modifiedHigh = ReadUInt32(addressPosition, ref result.isValid);
            uint modifiedLow = ReadUInt32(addressPosition, ref result.isValid);
            result.xMin = ReadInt16(addressPosition, ref result.isValid);
            result.yMin = ReadInt16(addressPosition, ref result.isValid);
            result.xMax = ReadInt16(addressPosition, ref result.isValid);
            result.yMax = ReadInt16(addressPosition, ref result.isValid);
            result.macStyle = ReadUInt16(addressPosition, ref result.isValid);
            result.lowestRecPPEM = ReadUInt16(addressPosition, ref result.isValid);
            result.fontDirectionHint = ReadInt16(addressPosition, ref result.isValid);
            result.indexToLocFormat = ReadInt16(addressPosition, ref result.isValid);
            // Last field read, so the stream is left just after it.
            result.glyphDataFormat = ReadInt16(addressPosition, ref result.isValid);
            return result;
        }
    }
}

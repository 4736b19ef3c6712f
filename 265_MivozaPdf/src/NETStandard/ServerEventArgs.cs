/*
 * Builds a DriveHelper from a binary font metrics stream rather than AFM text. It reads a fixed
 * header, then seeks to three offsets taken from that header to read the extended metrics, the
 * font name and a width table. The offsets are absolute positions in the base stream, so the
 * stream must be seekable. The header must be read first, because the later reads move the
 * position. Values this format lacks, such as the bounding box and StdVW, are synthesized from
 * what was read, and the stored file path supplies a fallback font name.
 */
using PageTree = Mivoza.Pdf.NETStandard.PageTree;
using System;
using System.IO;

namespace Mivoza.Pdf.NetStandard
{
    internal class ServerEventArgs
    {
        #region Non-public Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ServerEventArgs"/> class.</summary>
        internal ServerEventArgs(string filePath)
        {
            this.filePath = filePath;
        }
        #endregion

        #region Non-public Methods

        /// <summary>Returns initialized instance of  TrueTypeMDL.</summary>
        /// <param name="stream">Font stream to parse.</param>
        /// <returns>TrueTypeMDL.</returns>
        internal DriveHelper LoadMetrics(Stream stream)
        {
            // The header is read from the stream's current position before any Seek, so the caller
            // must position the stream at the header start.
            TreeNodeInfo reader = new TreeNodeInfo(stream);
            PcitureLayout header = this.ReadFontHeader(reader);
            StubLayout os2Table = this.ReadExtendedMetrics(reader, (long)header.currentUrl);
            string fontName = this.ReadFontName(reader, (long)header.nextMessage);

            // When the name block yields no text, the name comes from the file path: the part
            // after the last backslash and before the last dot. So C:\Fonts\Sample.pfm gives
            // Sample, and a path with no dot keeps everything after the backslash.
            if (fontName == string.Empty)
            {
                int dotIdx, startIdx;
                startIdx = this.filePath.LastIndexOf("\\");
                startIdx = startIdx == -1 ? 0 : startIdx + 1;

                dotIdx = this.filePath.LastIndexOf(".");
                dotIdx = dotIdx == -1 ? this.filePath.Length : dotIdx;
                fontName = this.filePath.Substring(startIdx, dotIdx - startIdx);
            }

            int[] postTableWidths = this.ReadCharWidths(reader, (long)header.lineToken, header.addressList, header.nodeMap);

            DriveHelper mdl = new DriveHelper();
            mdl.FontName = fontName;
            // The ?: operator binds more loosely than &&, so the font counts as fixed pitch unless
            // bit 0 of the pitch flags is clear and the two width fields differ. For example,
            // flags 0 with widths 500 and 500 still gives true.
            mdl.IsFixedPitch = (header.nextUserData & 0x1) != 0x1 && header.childCaption != header.captionInstance ? false : true;
            mdl.Ascender = header.syncObjectMap;
            mdl.CapHeight = os2Table.filterSet;
            mdl.Descender = os2Table.childWindow;
            // The bounding box is estimated rather than read. Left is -20 for fixed pitch or -100
            // otherwise, bottom is minus (descent plus 5), right is captionInstance plus 10, and
            // top is ascent plus 5. For example, descent 200 gives a bottom of -205.
            mdl.FontBBox = new double[] { (mdl.IsFixedPitch ? -20 : -100), -(os2Table.childWindow + 5), header.captionInstance + 10, header.syncObjectMap + 5 };
            // The stored slant is in tenths of a degree, and the float cast keeps the fraction:
            // -120 becomes -12 and 75 becomes 7.5.
            mdl.ItalicAngle = (float)os2Table.lineDisposed / 10;
            mdl.StdVW = 80;
            mdl.XHeight = os2Table.userDataCollection;
            mdl.MinCode = header.addressList;
            mdl.MaxCode = header.nodeMap;
            double spaceWidth = 0;
            // Widths are copied for each code from the first code to the last, inclusive, and the
            // table index is the code minus the first code. With a range of 32 to 255, index 0
            // holds code 32, which also sets the space width; a range that does not contain 32
            // leaves SpaceWidth at 0.
            for (int i = header.addressList; i <= header.nodeMap; i++)
            {
                mdl.CharWidths[i] = postTableWidths[i - header.addressList];
                if (i == 32)
                {
                    spaceWidth = postTableWidths[i - header.addressList];
                }
            }

            mdl.SpaceWidth = spaceWidth;

            return mdl;
        }
        #endregion

        #region Non-public Methods

        /// <summary>
        /// Reads font header and returns result as PcitureLayout.
        /// </summary>
        /// <param name="reader">Reader to use.</param>
        private PcitureLayout ReadFontHeader(GroupContext reader)
        {
            // Fields are read one after another with no seeking, and object initializers run in
            // written order, so this list is the stream layout. Moving one line shifts every field
            // after it.
            PcitureLayout header = new PcitureLayout
            {
                captionHandle = reader.ReadUInt16(),
                lastColor = reader.ReadUInt32(),
                filterSet = reader.ReadBytes(60),
                userDataCollection = reader.ReadUInt16(),
                line = reader.ReadUInt16(),
                childWindow = reader.ReadUInt16(),
                lineDisposed = reader.ReadUInt16(),
                syncObjectMap = reader.ReadUInt16(),
                childFilter = reader.ReadUInt16(),
                windowSet = reader.ReadUInt16(),
                firstFilter = (byte)reader.ReadByte(),
                currentCategory = (byte)reader.ReadByte(),
                filterLength = (byte)reader.ReadByte(),
                firstManager = reader.ReadUInt16(),
                idList = (byte)reader.ReadByte(),
                previousLock = reader.ReadUInt16(),
                generatorID = reader.ReadUInt16(),
                nextUserData = (byte)reader.ReadByte(),
                childCaption = reader.ReadUInt16(),
                captionInstance = reader.ReadUInt16(),
                addressList = (byte)reader.ReadByte(),
                nodeMap = (byte)reader.ReadByte(),
                pathAvailable = (byte)reader.ReadByte(),
                childCancel = (byte)reader.ReadByte(),
                uriToken = reader.ReadUInt16(),
                messageLength = reader.ReadUInt32(),
                queryPosition = reader.ReadUInt32(),
                syncObjectToken = reader.ReadUInt32(),
                pathToken = reader.ReadUInt32(),
                logMap = reader.ReadUInt16(),
                currentUrl = reader.ReadUInt32(),
                lineToken = reader.ReadUInt32(),
                parentOutput = reader.ReadUInt32(),
                currentNode = reader.ReadUInt32(),
                valuesPosition = reader.ReadUInt32(),
                nextMessage = reader.ReadUInt32(),
            };

            return header;
        }

        /// <summary>
        /// Reads extended font metrics at specified position and returns result as StubLayout.
        /// </summary>
        /// <param name="reader">Reader to use.</param>
        /// <param name="position">Position of the extended metrics.</param>
        private StubLayout ReadExtendedMetrics(GroupContext reader, long position)
        {
            // The seek is on the base stream, so position is an absolute offset from its start,
            // not relative to the header.
            long a = reader.BaseStream.Seek(position, SeekOrigin.Begin);

            StubLayout os2Table = new StubLayout
            {
                captionHandle = reader.ReadUInt16(),
                lastColor = reader.ReadBytes(12),
                filterSet = reader.ReadUInt16(),
                userDataCollection = reader.ReadUInt16(),
                line = reader.ReadUInt16(),
                childWindow = reader.ReadUInt16(),
                lineDisposed = reader.ReadInt16(),
                syncObjectMap = reader.ReadInt16(),
                childFilter = reader.ReadInt16(),
                windowSet = reader.ReadInt16(),
                firstFilter = reader.ReadInt16(),
                currentCategory = reader.ReadInt16(),
                filterLength = reader.ReadInt16(),
            };

            return os2Table;
        }

        /// <summary>
        /// Reads the font name at specified position.
        /// </summary>
        /// <param name="reader">Reader to use.</param>
        /// <param name="position">Position of the font name.</param>
        /// <returns>String as font name.</returns>
        private string ReadFontName(GroupContext reader, long position)
        {
            long a = reader.BaseStream.Seek(position, SeekOrigin.Begin);

            // The name is stored in a block of up to 256 bytes and ends at the first zero byte; if
            // there is no zero byte, all 256 bytes are passed on.
            byte[] chars = reader.ReadBytes(256);
            int nameLength = 0;

            for (; nameLength < 256; nameLength++)
            {
                if (chars[nameLength] == 0)
                {
                    break;
                }
            }

            return PageTree.QuoteOutline.ConnectGroup(chars, 0, nameLength);
        }

        /// <summary>
        /// Reads character widths at specified position.
        /// </summary>
        /// <param name="reader">Reader to use.</param>
        /// <param name="position">Position of the width table.</param>
        /// <param name="minGlyphCode">First character code.</param>
        /// <param name="maxGlyphCode">Last character code.</param>
        /// <returns>Character widths.</returns>
        private int[] ReadCharWidths(GroupContext reader, long position, int minGlyphCode, int maxGlyphCode)
        {
            // The array holds one entry per code from minGlyphCode to maxGlyphCode inclusive, so
            // 32 to 255 gives 224 widths. A last code below the first makes the length negative,
            // and the allocation throws.
            int[] widths = new int[maxGlyphCode - minGlyphCode + 1];

            long a = reader.BaseStream.Seek(position, SeekOrigin.Begin);

            for (int i = 0; i < widths.Length; i++)
            {
                // Widths are read in sequence with no gaps, so entry i belongs to code
                // minGlyphCode + i.
                widths[i] = reader.ReadUInt16();
            }

            return widths;
        }
        #endregion

        #region Global Variables

        /// <summary>
        /// Specifies font file path.
        /// </summary>
        protected string filePath;
        #endregion
    }
}

using System.IO;
using Mivoza.Pdf.Graphics.Fonts.Otf;

namespace Mivoza.Pdf.Graphics.Fonts.Otf
{
    // Horizontal header table
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public class OtfHheaTable : OtfTable
    {
        private int fontSet;

        private ushort addressPosition;

        private ushort activeWrapper;

        private short activeFilter;

        private short logCache;

        private short sessionCount;

        private ushort rootUrl;

        private short nodeSet;

        private short messageDisposed;

        private short pathInitialized;

        private short captionEnabled;

        private short activeData;

        private short keywordsCollection;

        private short lineList;

        private short parentUrl;

        private short parentContainer;

        private short fontDisposed;

        private short variableCount;

        private ushort nextQuery;

        /// <summary>
        /// The argument is the divisor for every 1000-unit conversion property below. A value of 0
        /// makes those getters throw DivideByZeroException.
        /// </summary>
        internal OtfHheaTable(int addressPosition)
        {
            tag = 0x68686561;
            fontSet = addressPosition;
        }

        internal ushort CopyMenu
        {
            get
            {
                return addressPosition;
            }

            set
            {
                addressPosition = value;
            }
        }

        internal ushort ExtractToolbar
        {
            get
            {
                return activeWrapper;
            }

            set
            {
                activeWrapper = value;
            }
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public short Ascender
        {
            get
            {
                return activeFilter;
            }

            set
            {
                activeFilter = value;
            }
        }

        /// <summary>
        /// Integer division truncates toward zero. Example: 1854 * 1000 / 2048 = 905 (905.27
        /// truncated); a negative descender such as -434 gives -211.
        /// </summary>
        internal int JoinFile
        {
            get
            {
                return activeFilter * 1000 / fontSet;
            }
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public short Descender
        {
            get
            {
                return logCache;
            }

            set
            {
                logCache = value;
            }
        }

        internal int CloneClient
        {
            get
            {
                return logCache * 1000 / fontSet;
            }
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public short LineGap
        {
            get
            {
                return sessionCount;
            }

            set
            {
                sessionCount = value;
            }
        }

        internal int EnableMenu
        {
            get
            {
                return sessionCount * 1000 / fontSet;
            }
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public ushort AdvanceWidthMax
        {
            get
            {
                return rootUrl;
            }

            set
            {
                rootUrl = value;
            }
        }

        internal int RegisterActivity
        {
            get
            {
                return rootUrl * 1000 / fontSet;
            }
        }

        internal short FormatIcon
        {
            get
            {
                return nodeSet;
            }

            set
            {
                nodeSet = value;
            }
        }

        internal int EditStub
        {
            get
            {
                return nodeSet * 1000 / fontSet;
            }
        }

        internal short RemoveOptions
        {
            get
            {
                return messageDisposed;
            }

            set
            {
                messageDisposed = value;
            }
        }

        internal int IncreaseReference
        {
            get
            {
                return messageDisposed * 1000 / fontSet;
            }
        }

        internal short UpdatePciture
        {
            get
            {
                return pathInitialized;
            }

            set
            {
                pathInitialized = value;
            }
        }

        internal int ConnectServer
        {
            get
            {
                return pathInitialized * 1000 / fontSet;
            }
        }

        internal short SplitPane
        {
            get
            {
                return captionEnabled;
            }

            set
            {
                captionEnabled = value;
            }
        }

        internal short FindPackage
        {
            get
            {
                return activeData;
            }

            set
            {
                activeData = value;
            }
        }

        internal short RebuildAction
        {
            get
            {
                return keywordsCollection;
            }

            set
            {
                keywordsCollection = value;
            }
        }

        internal short EnableBuilder
        {
            get
            {
                return lineList;
            }

            set
            {
                lineList = value;
            }
        }

        internal short OpenDialog
        {
            get
            {
                return parentUrl;
            }

            set
            {
                parentUrl = value;
            }
        }

        internal short ResolveFile
        {
            get
            {
                return parentContainer;
            }

            set
            {
                parentContainer = value;
            }
        }

        internal short ViewStream
        {
            get
            {
                return fontDisposed;
            }

            set
            {
                fontDisposed = value;
            }
        }

        internal short SplitPackage
        {
            get
            {
                return variableCount;
            }

            set
            {
                variableCount = value;
            }
        }

        internal ushort SplitOutline
        {
            get
            {
                return nextQuery;
            }

            set
            {
                nextQuery = value;
            }
        }

        /// <summary>
        /// The int argument becomes the scaling divisor. The header fields are read in fixed order,
        /// including the reserved shorts, which keep the last field aligned.
        /// </summary>
        internal static OtfHheaTable SelectNode(Stream addressPosition, uint activeWrapper, int activeSyncObject)
        {
            long offsetBeforeRead = addressPosition.Position;
            OtfHheaTable result = new OtfHheaTable(activeSyncObject);
            if (activeWrapper > 0)
            {
                result.IsValid = offsetBeforeRead + activeWrapper <= addressPosition.Length;
            }
            result.addressPosition = ReadUInt16(addressPosition, ref result.isValid);
            result.activeWrapper = ReadUInt16(addressPosition, ref result.isValid);
            result.activeFilter = ReadInt16(addressPosition, ref result.isValid);
            result.logCache = ReadInt16(addressPosition, ref result.isValid);
            result.sessionCount = ReadInt16(addressPosition, ref result.isValid);
            result.rootUrl = ReadUInt16(addressPosition, ref result.isValid);
            result.nodeSet = ReadInt16(addressPosition, ref result.isValid);
            result.messageDisposed = ReadInt16(addressPosition, ref result.isValid);
            result.pathInitialized = ReadInt16(addressPosition, ref result.isValid);
            result.captionEnabled = ReadInt16(addressPosition, ref result.isValid);
            result.activeData = ReadInt16(addressPosition, ref result.isValid);
            result.keywordsCollection = ReadInt16(addressPosition, ref result.isValid);
            result.lineList = ReadInt16(addressPosition, ref result.isValid);
            result.parentUrl = ReadInt16(addressPosition, ref result.isValid);
            result.parentContainer = ReadInt16(addressPosition, ref result.isValid);
            result.fontDisposed = ReadInt16(addressPosition, ref result.isValid);
            result.variableCount = ReadInt16(addressPosition, ref result.isValid);
            // The final field is read last. Several other parsers in the program take a count from
            // this table as input.
            result.nextQuery = ReadUInt16(addressPosition, ref result.isValid);
            return result;
        }
    }
}

using System.IO;
using Mivoza.Pdf.Graphics.Fonts.Otf;

namespace Mivoza.Pdf.Graphics.Fonts.Otf
{
    // Font header table
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public class OtfHeadTable : OtfTable
    {
        private ushort addressPosition;

        private ushort activeWrapper;

        private double messageHandle;

        private uint optionsEnabled;

        private uint childSession;

        private ushort parentCategory;

        private ushort fontSet;

        private double lastContainer;

        private double currentNode;

        private short lastAddress;

        private short lockInitialized;

        private short namesInitialized;

        private short managerSet;

        private ushort handlerHandle;

        private ushort pathCache;

        private short nextSession;

        private short childQuery;

        private short userDataHeader;

        internal OtfHeadTable()
        {
            tag = 0x68656164;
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

        internal double BatchBuildMemory
        {
            get
            {
                return messageHandle;
            }

            set
            {
                messageHandle = value;
            }
        }

        internal uint LoadAssembly
        {
            get
            {
                return optionsEnabled;
            }

            set
            {
                optionsEnabled = value;
            }
        }

        internal uint ClonePartition
        {
            get
            {
                return childSession;
            }

            set
            {
                childSession = value;
            }
        }

        internal ushort ProcessMethod
        {
            get
            {
                return parentCategory;
            }

            set
            {
                parentCategory = value;
            }
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public ushort UnitsPerEm
        {
            get
            {
                return fontSet;
            }

            set
            {
                fontSet = value;
            }
        }

        internal double DisposeDomain
        {
            get
            {
                return lastContainer;
            }

            set
            {
                lastContainer = value;
            }
        }

        internal double SelectToolbar
        {
            get
            {
                return currentNode;
            }

            set
            {
                currentNode = value;
            }
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public short XMin
        {
            get
            {
                return lastAddress;
            }

            set
            {
                lastAddress = value;
            }
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public short YMin
        {
            get
            {
                return lockInitialized;
            }

            set
            {
                lockInitialized = value;
            }
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public short XMax
        {
            get
            {
                return namesInitialized;
            }

            set
            {
                namesInitialized = value;
            }
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public short YMax
        {
            get
            {
                return managerSet;
            }

            set
            {
                managerSet = value;
            }
        }

        internal ushort SaveGroup
        {
            get
            {
                return handlerHandle;
            }

            set
            {
                handlerHandle = value;
            }
        }

        internal ushort HideBitmap
        {
            get
            {
                return pathCache;
            }

            set
            {
                pathCache = value;
            }
        }

        internal short CloneDatabase
        {
            get
            {
                return nextSession;
            }

            set
            {
                nextSession = value;
            }
        }

        internal short ReduceIcon
        {
            get
            {
                return childQuery;
            }

            set
            {
                childQuery = value;
            }
        }

        internal short ExitNode
        {
            get
            {
                return userDataHeader;
            }

            set
            {
                userDataHeader = value;
            }
        }

        /// <summary>
        /// Fields are read in fixed on-disk order. Every reader takes isValid by ref, so a short
        /// read during parsing can clear it.
        /// </summary>
        internal static OtfHeadTable SelectNode(Stream addressPosition, uint activeWrapper)
        {
            long offsetBeforeRead = addressPosition.Position;
            OtfHeadTable result = new OtfHeadTable();
            if (activeWrapper > 0)
            {
                result.IsValid = offsetBeforeRead + activeWrapper <= addressPosition.Length;
            }
            result.addressPosition = ReadUInt16(addressPosition, ref result.isValid);
            result.activeWrapper = ReadUInt16(addressPosition, ref result.isValid);
            // The reader result goes into a double field, unlike the integer fields around it.
            result.messageHandle = ReadFixed(addressPosition, ref result.isValid);
            result.optionsEnabled = ReadUInt32(addressPosition, ref result.isValid);
            result.childSession = ReadUInt32(addressPosition, ref result.isValid);
            result.parentCategory = ReadUInt16(addressPosition, ref result.isValid);
            result.fontSet = ReadUInt16(addressPosition, ref result.isValid);
            // The two 8-byte timestamps are read as four 32-bit halves only to advance the stream.
            // They are not stored, yet removing these reads would misalign every field after them.
            uint createdHigh = ReadUInt32(addressPosition, ref result.isValid);
            uint createdLow = ReadUInt32(addressPosition, ref result.isValid);
            uint modifiedHigh = ReadUInt32(addressPosition, ref result.isValid);
            uint modifiedLow = ReadUInt32(addressPosition, ref result.isValid);
            // The four bounding-box values are signed and in font units; scaling is left to
            // callers.
            result.lastAddress = ReadInt16(addressPosition, ref result.isValid);
            result.lockInitialized = ReadInt16(addressPosition, ref result.isValid);
            result.namesInitialized = ReadInt16(addressPosition, ref result.isValid);
            result.managerSet = ReadInt16(addressPosition, ref result.isValid);
            result.handlerHandle = ReadUInt16(addressPosition, ref result.isValid);
            result.pathCache = ReadUInt16(addressPosition, ref result.isValid);
            result.nextSession = ReadInt16(addressPosition, ref result.isValid);
            result.childQuery = ReadInt16(addressPosition, ref result.isValid);
            result.userDataHeader = ReadInt16(addressPosition, ref result.isValid);
            return result;
        }
    }
}

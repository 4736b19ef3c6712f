/*
 * Parses a DSIG-tagged OpenType table into three nested objects. DirectoryScope holds the table
 * header and an array of OptionsStream records. Each OptionsStream holds three uint fields and
 * seeks to a block parsed as DockingPaneTree, which holds two ushorts, a byte count and that many
 * raw bytes. Every Read method creates a fresh object and checks the declared length against the
 * stream when one is given. It then fills its fields in file order through OtfTable helpers,
 * passing the shared isValid flag by ref. Block offsets in each record are added to the position
 * where DirectoryScope.Read began.
 */
using System.IO;
using Mivoza.Pdf.Graphics.Fonts.Otf;


namespace Mivoza.Pdf.NetStandard
{
    /// <summary>
    /// Read is the only method that fills this object; the setters allow any field to be replaced
    /// after parsing.
    /// </summary>
    internal class DirectoryScope : OtfTable
    {
        private uint windowSet;
        private ushort versionCollection;
        private ushort filterDisposed;
        /// <summary>
        /// One entry per record, sized from versionCollection; the array is empty when that count
        /// is zero.
        /// </summary>
        private OptionsStream[] wrapperInitialized;
        internal DirectoryScope()
        {
            this.tag = OtfTableTag.Dsig;
        }

        internal uint ExtractStream
        {
            get
            {
                return this.windowSet;
            }

            set
            {
                this.windowSet = value;
            }
        }

        internal ushort ExitDialog
        {
            get
            {
                return this.versionCollection;
            }

            set
            {
                this.versionCollection = value;
            }
        }

        internal ushort QuoteEmulator
        {
            get
            {
                return this.filterDisposed;
            }

            set
            {
                this.filterDisposed = value;
            }
        }

        internal OptionsStream[] QuoteAddin
        {
            get
            {
                return this.wrapperInitialized;
            }

            set
            {
                this.wrapperInitialized = value;
            }
        }

        /// <summary>
        /// lastColor is the declared table length, and 0 skips the bounds check. Example: Position
        /// 100, lastColor 60 and Length 150 give 160 &gt; 150, so IsValid is false, but parsing
        /// still continues.
        /// </summary>
        internal static DirectoryScope Read(Stream captionHandle, uint lastColor)
        {
            DirectoryScope table = new DirectoryScope();
            if (lastColor > 0)
            {
                table.IsValid = captionHandle.Position + lastColor <= captionHandle.Length;
            }

            // The start is captured before any field is read so that record offsets can be added
            // to it; the fields then follow in the fixed order uint, ushort, ushort.
            long start = captionHandle.Position;
            table.windowSet = OtfTable.PrintDirectory(captionHandle, ref table.isValid);
            table.versionCollection = OtfTable.AttachDeployment(captionHandle, ref table.isValid);
            table.filterDisposed = OtfTable.AttachDeployment(captionHandle, ref table.isValid);
            // versionCollection is a ushort, so at most 65535 records are allocated.
            table.wrapperInitialized = new OptionsStream[table.versionCollection];
            for (int i = 0; i < table.versionCollection; i++)
            {
                // Records get 0 so they skip their own length check. They also get start, so their
                // block offsets resolve against the table start rather than against their own
                // position.
                table.wrapperInitialized[i] = OptionsStream.Read(captionHandle, 0, start);
            }

            return table;
        }
    }

    internal class OptionsStream : OtfTable
    {
        private uint previousLock;
        private uint firstPath;
        private uint windowLength;
        private DockingPaneTree versionInstance;

        internal OptionsStream()
        {
        }

        internal uint GenerateActivator
        {
            get
            {
                return this.previousLock;
            }

            set
            {
                this.previousLock = value;
            }
        }

        internal uint BatchBuildCondition
        {
            get
            {
                return this.firstPath;
            }

            set
            {
                this.firstPath = value;
            }
        }

        internal uint PrintStore
        {
            get
            {
                return this.windowLength;
            }

            set
            {
                this.windowLength = value;
            }
        }

        internal DockingPaneTree AddAction
        {
            get
            {
                return this.versionInstance;
            }

            set
            {
                this.versionInstance = value;
            }
        }

        /// <summary>
        /// filterSet is the base position that windowLength is added to. Because of the seek, the
        /// stream sits after the parsed block on return, not after the three record fields.
        /// </summary>
        internal static OptionsStream Read(Stream captionHandle, int lastColor, long filterSet)
        {
            OptionsStream table = new OptionsStream();
            if (lastColor > 0)
            {
                table.IsValid = captionHandle.Position + lastColor <= captionHandle.Length;
            }

            table.previousLock = OtfTable.PrintDirectory(captionHandle, ref table.isValid);
            table.firstPath = OtfTable.PrintDirectory(captionHandle, ref table.isValid);
            table.windowLength = OtfTable.PrintDirectory(captionHandle, ref table.isValid);
            // Example: a base of 1000 and a windowLength of 40 seek to absolute position 1040
            // before the block is read.
            captionHandle.Seek(filterSet + table.windowLength, SeekOrigin.Begin);
            table.versionInstance = DockingPaneTree.Read(captionHandle, 0);
            return table;
        }
    }

    internal class DockingPaneTree : OtfTable
    {
        private ushort lastReason;
        private ushort previousFilter;
        private uint colorHandle;
        private byte[] nextLine;
        internal DockingPaneTree()
        {
        }

        internal ushort FormatProject
        {
            get
            {
                return this.lastReason;
            }

            set
            {
                this.lastReason = value;
            }
        }

        internal ushort SearchStream
        {
            get
            {
                return this.previousFilter;
            }

            set
            {
                this.previousFilter = value;
            }
        }

        internal uint CheckServer
        {
            get
            {
                return this.colorHandle;
            }

            set
            {
                this.colorHandle = value;
            }
        }

        internal byte[] ClearBuilder
        {
            get
            {
                return this.nextLine;
            }

            set
            {
                this.nextLine = value;
            }
        }

        /// <summary>
        /// Reads the block header and then the payload; lastColor has the same length-check meaning
        /// as in the other Read methods.
        /// </summary>
        internal static DockingPaneTree Read(Stream captionHandle, int lastColor)
        {
            DockingPaneTree table = new DockingPaneTree();
            if (lastColor > 0)
            {
                table.IsValid = captionHandle.Position + lastColor <= captionHandle.Length;
            }

            table.lastReason = OtfTable.AttachDeployment(captionHandle, ref table.isValid);
            table.previousFilter = OtfTable.AttachDeployment(captionHandle, ref table.isValid);
            table.colorHandle = OtfTable.PrintDirectory(captionHandle, ref table.isValid);
            // The count is checked against the bytes left before the array is sized. Example:
            // Length 1000, Position 990 and a count of 20 exceed the 10 remaining bytes, so the
            // block is marked invalid and gets an empty payload instead of an allocation sized
            // from an unchecked count.
            if (table.colorHandle > captionHandle.Length - captionHandle.Position)
            {
                table.isValid = false;
                table.nextLine = new byte[0];
                return table;
            }

            table.nextLine = new byte[table.colorHandle];
            OtfTable.ReadBytes(captionHandle, table.nextLine, ref table.isValid);
            return table;
        }
    }
}

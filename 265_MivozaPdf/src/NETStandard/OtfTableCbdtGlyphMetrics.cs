/*
 * Parses two fixed-size records of single-byte fields from a stream, each into a table object
 * tagged Cblc. ViewList consumes eight bytes and PageQueue five, in a fixed order, with some bytes
 * reinterpreted as signed. Each Read can first check that a declared length fits in the stream. It
 * then passes one validity flag through every byte read, so a short stream is recorded on the
 * table rather than checked by each caller. The getters only expose the parsed bytes and nothing
 * is written back.
 */
using System.IO;
using Mivoza.Pdf.Graphics.Fonts.Otf;


namespace Mivoza.Pdf.NetStandard
{
    internal partial class ViewList : OtfTable
    {
        /// <summary>
        /// Field order here follows the byte order in Read; byte fields hold 0 to 255 and sbyte
        /// fields -128 to 127.
        /// </summary>
        private byte wrapperMap;
        private byte previousCancel;
        private sbyte variableCache;
        private sbyte propStoreEnabled;
        private byte rootOutput;
        private sbyte parentTimer;
        private sbyte lockList;
        private byte windowPosition;
        internal ViewList()
        {
            this.tag = OtfTableTag.Cblc;
        }

        internal byte AttachActivator
        {
            get
            {
                return this.wrapperMap;
            }
        }

        internal byte ReplaceAssistant
        {
            get
            {
                return this.previousCancel;
            }
        }

        internal sbyte InsertServer
        {
            get
            {
                return this.variableCache;
            }
        }

        internal sbyte CloseDomain
        {
            get
            {
                return this.propStoreEnabled;
            }
        }

        internal byte DisposeResource
        {
            get
            {
                return this.rootOutput;
            }
        }

        internal sbyte DeleteMethod
        {
            get
            {
                return this.parentTimer;
            }
        }

        internal sbyte NavigateMethod
        {
            get
            {
                return this.lockList;
            }
        }

        internal byte ExitPackage
        {
            get
            {
                return this.windowPosition;
            }
        }

        /// <summary>
        /// The length argument only drives the upfront bounds check, and the read always consumes
        /// exactly eight bytes. Passing 0, as ComponentProvider and ContextService do, skips that
        /// check entirely.
        /// </summary>
        internal static ViewList Read(Stream captionHandle, uint lastColor)
        {
            long start = captionHandle.Position;
            ViewList table = new ViewList();
            if (lastColor > 0)
            {
                // Example: a record starting at position 100 with length 8 in a 104-byte stream
                // gives 108 <= 104, which is false.
                table.IsValid = start + lastColor <= captionHandle.Length;
            }
            // Every read passes the same isValid field by reference, so the order of these lines
            // is the byte order of the record.
            table.wrapperMap = OtfTable.ReadUInt8(captionHandle, ref table.isValid);
            table.previousCancel = OtfTable.ReadUInt8(captionHandle, ref table.isValid);
            // The cast reinterprets the raw byte as two's complement, so 250 becomes -6 while 127
            // stays 127.
            table.variableCache = (sbyte)OtfTable.ReadUInt8(captionHandle, ref table.isValid);
            table.propStoreEnabled = (sbyte)OtfTable.ReadUInt8(captionHandle, ref table.isValid);
            table.rootOutput = OtfTable.ReadUInt8(captionHandle, ref table.isValid);
            table.parentTimer = (sbyte)OtfTable.ReadUInt8(captionHandle, ref table.isValid);
            table.lockList = (sbyte)OtfTable.ReadUInt8(captionHandle, ref table.isValid);
            table.windowPosition = OtfTable.ReadUInt8(captionHandle, ref table.isValid);
            return table;
        }
    }

    internal class PageQueue : OtfTable
    {
        private byte wrapperMap;
        private byte previousCancel;
        private sbyte nodeCollection;
        private sbyte namesID;
        private byte filterHandle;
        internal PageQueue()
        {
            this.tag = OtfTableTag.Cblc;
        }

        internal byte AttachActivator
        {
            get
            {
                return this.wrapperMap;
            }
        }

        internal byte ReplaceAssistant
        {
            get
            {
                return this.previousCancel;
            }
        }

        internal sbyte CheckQueue
        {
            get
            {
                return this.nodeCollection;
            }
        }

        internal sbyte OrderPciture
        {
            get
            {
                return this.namesID;
            }
        }

        internal byte OpenDockingPane
        {
            get
            {
                return this.filterHandle;
            }
        }

        /// <summary>
        /// Same scheme as ViewList.Read but five bytes: two unsigned, two signed, then one
        /// unsigned.
        /// </summary>
        internal static PageQueue Read(Stream captionHandle, uint lastColor)
        {
            long start = captionHandle.Position;
            PageQueue table = new PageQueue();
            if (lastColor > 0)
            {
                table.IsValid = start + lastColor <= captionHandle.Length;
            }
            table.wrapperMap = OtfTable.ReadUInt8(captionHandle, ref table.isValid);
            table.previousCancel = OtfTable.ReadUInt8(captionHandle, ref table.isValid);
            table.nodeCollection = (sbyte)OtfTable.ReadUInt8(captionHandle, ref table.isValid);
            table.namesID = (sbyte)OtfTable.ReadUInt8(captionHandle, ref table.isValid);
            table.filterHandle = OtfTable.ReadUInt8(captionHandle, ref table.isValid);
            return table;
        }
    }
}

/*
 * Parses two OpenType font tables. ClientConverter reads a GSUB-tagged header of five ushort
 * fields, three of which are offsets from the table start. It seeks to each offset in turn to hand
 * the stream to the NodeSet, DialogLayout and MethodAttribute parsers, and it passes itself to the
 * last one. MenuItemAttribute reads a kern-tagged header and a subtable count, and each subtable
 * is parsed by LineService. LineService decodes the coverage flags and, for format 0, collects
 * scaled pair adjustments into a dictionary keyed by both glyph ids. Each Read checks the declared
 * length when one is given and passes isValid by ref to the OtfTable helpers.
 */
using System.Collections.Generic;
using System.IO;
using Mivoza.Pdf.Graphics.Fonts.Otf;


namespace Mivoza.Pdf.NetStandard
{
    internal partial class ClientConverter : OtfTable
    {
        private ushort captionHandle;
        private ushort lastColor;
        /// <summary>
        /// managerSet, captionAvailable and cancelAvailable are offsets measured from the table
        /// start, not from the stream origin.
        /// </summary>
        private ushort managerSet;
        private ushort captionAvailable;
        private ushort cancelAvailable;
        private NodeSet uriCache;
        private DialogLayout reasonDisposed;
        private MethodAttribute managerEnabled;
        internal ClientConverter()
        {
            this.tag = OtfTableTag.Gsub;
        }

        internal ushort IncreaseTreeNode
        {
            get
            {
                return this.captionHandle;
            }

            set
            {
                this.captionHandle = value;
            }
        }

        internal ushort EnableTemplate
        {
            get
            {
                return this.lastColor;
            }

            set
            {
                this.lastColor = value;
            }
        }

        internal ushort CloneDialog
        {
            get
            {
                return this.managerSet;
            }

            set
            {
                this.managerSet = value;
            }
        }

        internal ushort RegisterFunction
        {
            get
            {
                return this.captionAvailable;
            }

            set
            {
                this.captionAvailable = value;
            }
        }

        internal ushort ConnectForm
        {
            get
            {
                return this.cancelAvailable;
            }

            set
            {
                this.cancelAvailable = value;
            }
        }

        internal NodeSet EnableAssistant
        {
            get
            {
                return this.uriCache;
            }

            set
            {
                this.uriCache = value;
            }
        }

        internal DialogLayout AttachEmulator
        {
            get
            {
                return this.reasonDisposed;
            }

            set
            {
                this.reasonDisposed = value;
            }
        }

        internal MethodAttribute GenerateNetwork
        {
            get
            {
                return this.managerEnabled;
            }

            set
            {
                this.managerEnabled = value;
            }
        }

        /// <summary>
        /// lastColor is the declared length, and 0 skips the check. filterSet is only forwarded to
        /// DialogLayout.RegisterPage.
        /// </summary>
        internal static ClientConverter Read(Stream captionHandle, uint lastColor, PathStack filterSet)
        {
            long start = captionHandle.Position;
            ClientConverter table = new ClientConverter();
            if (lastColor > 0)
            {
                table.IsValid = start + lastColor <= captionHandle.Length;
            }

            table.captionHandle = OtfTable.AttachDeployment(captionHandle, ref table.isValid);
            table.lastColor = OtfTable.AttachDeployment(captionHandle, ref table.isValid);
            table.managerSet = OtfTable.AttachDeployment(captionHandle, ref table.isValid);
            table.captionAvailable = OtfTable.AttachDeployment(captionHandle, ref table.isValid);
            table.cancelAvailable = OtfTable.AttachDeployment(captionHandle, ref table.isValid);
            // Each sub-parser is reached by an absolute seek, so the three offsets may point
            // anywhere in the table in any order. Example: start 5000 with managerSet 10 seeks to
            // 5010. An offset of 0 lands back on the header itself.
            captionHandle.Seek(start + table.managerSet, SeekOrigin.Begin);
            table.uriCache = NodeSet.RegisterPage(captionHandle, 0);
            captionHandle.Seek(start + table.captionAvailable, SeekOrigin.Begin);
            table.reasonDisposed = DialogLayout.RegisterPage(captionHandle, 0, filterSet);
            captionHandle.Seek(start + table.cancelAvailable, SeekOrigin.Begin);
            // Receives null and the table itself, so MethodAttribute.RegisterPage gets a partly
            // built ClientConverter whose header fields and first two sub-objects are already set.
            table.managerEnabled = MethodAttribute.RegisterPage(captionHandle, 0, null, table);
            return table;
        }
    }

    internal partial class MenuItemAttribute : OtfTable
    {
        private ushort windowSet;
        private LineService[] lastTimer;
        internal MenuItemAttribute()
        {
            this.tag = OtfTableTag.Kern;
        }

        internal LineService[] PublishWindow
        {
            get
            {
                return this.lastTimer;
            }
        }

        /// <summary>
        /// filterSet is handed to every subtable, where it divides each kerning value; lastColor
        /// has the same length-check meaning as elsewhere.
        /// </summary>
        internal static MenuItemAttribute Read(Stream captionHandle, uint lastColor, ushort filterSet)
        {
            long start = captionHandle.Position;
            MenuItemAttribute table = new MenuItemAttribute();
            if (lastColor > 0)
            {
                table.IsValid = start + lastColor <= captionHandle.Length;
            }

            table.windowSet = OtfTable.AttachDeployment(captionHandle, ref table.isValid);
            // The count is used only to size the array. Subtables are read back to back, with no
            // seek between them.
            ushort count = OtfTable.AttachDeployment(captionHandle, ref table.isValid);
            table.lastTimer = new LineService[count];
            for (int i = 0; i < count; i++)
            {
                table.lastTimer[i] = LineService.Read(captionHandle, 0, filterSet);
            }

            return table;
        }
    }

    /// <summary>
    /// One kern subtable. Only format 0 fills the pair dictionary; other formats return with it
    /// empty.
    /// </summary>
    internal class LineService : OtfTable
    {
        private ushort windowSet;
        private ushort firstPath;
        private bool valuesInitialized;
        private bool queryToken;
        private bool rootVariable;
        private bool previousUrl;
        private byte previousLock;
        /// <summary>
        /// Maps (left &lt;&lt; 16) + right to the scaled adjustment. Example: left 3 and right 5
        /// give key 196613. A repeated pair overwrites the earlier value.
        /// </summary>
        private Dictionary<uint, short> userDataID;
        internal LineService()
        {
            this.userDataID = new Dictionary<uint, short>();
        }

        internal Dictionary<uint, short> UpdateSymbol
        {
            get
            {
                return this.userDataID;
            }

            set
            {
                this.userDataID = value;
            }
        }

        /// <summary>
        /// lastColor 0, as MenuItemAttribute passes it, skips the length check.
        /// </summary>
        internal static LineService Read(Stream captionHandle, uint lastColor, ushort filterSet)
        {
            long start = captionHandle.Position;
            LineService table = new LineService();
            if (lastColor > 0)
            {
                table.IsValid = start + lastColor <= captionHandle.Length;
            }

            table.windowSet = OtfTable.AttachDeployment(captionHandle, ref table.isValid);
            table.firstPath = OtfTable.AttachDeployment(captionHandle, ref table.isValid);
            ushort flags = OtfTable.AttachDeployment(captionHandle, ref table.isValid);
            // Coverage bits follow the kern table: bit 0 horizontal, bit 1 minimum, bit 2
            // cross-stream, bit 3 override. The high byte is the subtable format.
            table.valuesInitialized = (flags & 1) == 1;
            table.queryToken = (flags & 2) == 2;
            table.rootVariable = (flags & 4) == 4;
            table.previousUrl = (flags & 8) == 8;
            table.previousLock = (byte)(flags >> 8);
            if (table.previousLock == 0)
            {
                // Caps the pair count at what the declared subtable length can hold: 6 bytes of
                // subtable header, 8 of format 0 header, then 6 bytes per pair. Example: a length
                // of 614 allows (614 - 14) / 6 = 100 pairs, so a pairCount of 120 is cut to 100.
                ushort maxPairs = (ushort)((table.firstPath - 6 - 8) / 6);
                ushort pairCount = OtfTable.AttachDeployment(captionHandle, ref table.isValid);
                if (pairCount > maxPairs)
                {
                    pairCount = maxPairs;
                }

                // Skips the three ushort search fields that follow the pair count, because the
                // pairs are read linearly here.
                captionHandle.Seek(6, SeekOrigin.Current);
                for (int i = 0; i < pairCount; i++)
                {
                    ushort left = OtfTable.AttachDeployment(captionHandle, ref table.isValid);
                    ushort right = OtfTable.AttachDeployment(captionHandle, ref table.isValid);
                    short value = OtfTable.DetachStore(captionHandle, ref table.isValid);
                    // Scales to a 1000-unit basis and adds a rounding bias before the cast, which
                    // truncates toward zero. Example: -100 with filterSet 2048 gives -48.83 + 0.5
                    // = -48.33, stored as -48.
                    value = (short)((value * 1000.0 / filterSet) + 0.5);
                    table.UpdateSymbol[((uint)left << 16) + right] = value;
                }
            }

            return table;
        }
    }
}

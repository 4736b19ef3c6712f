using System.IO;
using Mivoza.Pdf.Graphics.Fonts.Otf;

namespace Mivoza.Pdf.NETStandard
{
    /// <summary>
    /// Cursive attachment lookup - format 1
    /// </summary>
    internal class ActionStream : DriveEditor
    {
        /// <summary>
        /// Defines the rootLine
        /// </summary>
        protected ushort rootLine; //substFormat=1

        /// <summary>
        /// Defines the handlerSet
        /// </summary>
        protected ReferenceQueue handlerSet; //coverage

        /// <summary>
        /// Defines the query
        /// </summary>
        protected MemoryEditor[] query; // [GlypheCount * 2] //dependent on EntryExitCount


        public ActionStream()
        {

        }

        /// <summary>
        /// Gets or sets the DisposePartition
        /// </summary>
        internal ushort DisposePartition
        {
            get { return rootLine; }
            set { rootLine = value; }
        }

        /// <summary>
        /// The Read
        /// </summary>
        /// <param name="addressPosition">The addressPosition<see cref="Stream"/></param>
        /// <returns>The <see cref="ActionStream"/></returns>
        internal static ActionStream Read(Stream addressPosition)
        {
            /// <summary>
            /// Defines the Current
            /// </summary>
            long Current = addressPosition.Position;
            /// <summary>
            /// Defines the timerLength
            /// </summary>
            ActionStream timerLength = new ActionStream();
            /// <summary>
            /// Defines the handlerTimer
            /// </summary>
            long handlerTimer = 0;
            // The fields are read as format, coverage offset, then count, and the count is
            // followed by two offsets per entry.
            timerLength.rootLine = OtfTable.ReadUInt16(addressPosition, ref timerLength.isValid);
            /// <summary>
            /// Defines the timerLine
            /// </summary>
            ushort timerLine = OtfTable.ReadUInt16(addressPosition, ref timerLength.isValid);
            /// <summary>
            /// Defines the mask
            /// </summary>
            ushort mask = OtfTable.ReadUInt16(addressPosition, ref timerLength.isValid);
            // Entry and exit slots are interleaved, so index 2n is the entry and 2n+1 is the exit.
            // A count of 5 gives 10 slots.
            timerLength.query = new MemoryEditor[mask * 2];
            /// <summary>
            /// Defines the handleToken
            /// </summary>
            ushort[] handleToken = new ushort[mask * 2];
            OtfTable.ReplaceAssistant(addressPosition, handleToken, ref timerLength.isValid);

            if (timerLine > 0)
            {
                handlerTimer = addressPosition.Seek(Current + timerLine, SeekOrigin.Begin);
                timerLength.handlerSet = ReferenceQueue.Read(addressPosition);
            }

            for (int activeProcess = 0; activeProcess < handleToken.Length; activeProcess++)
            {
                // A zero offset means no anchor, so that slot stays null.
                if (handleToken[activeProcess] != 0)
                {
                    // Anchor offsets are relative to the subtable start.
                    handlerTimer = addressPosition.Seek(Current + handleToken[activeProcess], SeekOrigin.Begin);
                    timerLength.query[activeProcess] = MemoryEditor.SelectNode(addressPosition);
                }
            }

            return timerLength;
        }

        /// <summary>
        /// The GetLookupDescription
        /// </summary>
        /// <returns>The <see cref="string"/></returns>
        public virtual string GetLookupDescription()
        {
            return "Cursive attachment lookup - format 1";
        }
    }
}

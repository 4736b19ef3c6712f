using System.IO;
using Mivoza.Pdf.Graphics.Fonts.Otf;

namespace Mivoza.Pdf.NETStandard
{
    /// <summary>
    /// Context lookup - format 3
    /// </summary>
    internal class BuilderEditor : DomainProvider
    {
        /// <summary>
        /// Defines the queryHandle
        /// </summary>
        private ReferenceQueue[] queryHandle;

        /// <summary>
        /// Defines the previousQuery
        /// </summary>
        private ushort[] previousQuery;

        /// <summary>
        /// Initializes a new instance of the <see cref="BuilderEditor"/> class.
        /// </summary>
        internal BuilderEditor()
        {

        }

        /// <summary>
        /// The Read
        /// </summary>
        /// <param name="addressPosition">The addressPosition<see cref="Stream"/></param>
        /// <returns>The <see cref="BuilderEditor"/></returns>
        internal static BuilderEditor Read(Stream addressPosition)
        {
            /// <summary>
            /// Defines the Current
            /// </summary>
            long Current = addressPosition.Position;
            /// <summary>
            /// Defines the handleList
            /// </summary>
            BuilderEditor handleList = new BuilderEditor();
            /// <summary>
            /// Defines the handlerTimer
            /// </summary>
            long handlerTimer = 0;
            // Here the count before the offsets is the coverage count, and the second count gives
            // the records, which follow the offsets directly.
            handleList.rootLine = OtfTable.ReadUInt16(addressPosition, ref handleList.isValid);
            /// <summary>
            /// Defines the nodeCode
            /// </summary>
            ushort nodeCode = OtfTable.ReadUInt16(addressPosition, ref handleList.isValid);
            /// <summary>
            /// Defines the mask
            /// </summary>
            ushort mask = OtfTable.ReadUInt16(addressPosition, ref handleList.isValid);
            /// <summary>
            /// Defines the handleToken
            /// </summary>
            ushort[] handleToken = new ushort[nodeCode];
            OtfTable.ReplaceAssistant(addressPosition, handleToken, ref handleList.isValid);

            handleList.queryHandle = new ReferenceQueue[nodeCode];
            // Records are two ushorts each, so 4 records need 8 values.
            handleList.previousQuery = new ushort[mask * 2];
            // The records must be read before the coverage seeks, because they come straight after
            // the offsets in the stream.
            OtfTable.ReplaceAssistant(addressPosition, handleList.previousQuery, ref handleList.isValid);

            for (int activeProcess = 0; activeProcess < handleToken.Length; activeProcess++)
            {
                // Coverage entries with a zero offset stay null.
                if (handleToken[activeProcess] > 0)
                {
                    handlerTimer = addressPosition.Seek(Current + handleToken[activeProcess], SeekOrigin.Begin);
                    handleList.queryHandle[activeProcess] = ReferenceQueue.Read(addressPosition);
                }
            }

            return handleList;
        }

        /// <summary>
        /// The GetLookupDescription
        /// </summary>
        /// <returns>The <see cref="string"/></returns>
        public override string GetLookupDescription()
        {
            return "Context lookup - format 3";
        }
    }
}

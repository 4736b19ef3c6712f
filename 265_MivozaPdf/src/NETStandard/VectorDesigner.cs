using System.IO;
using Mivoza.Pdf.Graphics.Fonts.Otf;

namespace Mivoza.Pdf.NETStandard
{
    /// <summary>
    /// Context lookup - format 1
    /// </summary>
    internal class VectorDesigner : DomainProvider
    {
        /// <summary>
        /// Defines the handlerSet
        /// </summary>
        private ReferenceQueue handlerSet;

        /// <summary>
        /// Defines the idHeader
        /// </summary>
        private SolutionSite[][] idHeader;

        /// <summary>
        /// Initializes a new instance of the <see cref="VectorDesigner"/> class.
        /// </summary>
        internal VectorDesigner()
        {

        }

        /// <summary>
        /// The Read
        /// </summary>
        /// <param name="addressPosition">The addressPosition<see cref="Stream"/></param>
        /// <returns>The <see cref="VectorDesigner"/></returns>
        internal static VectorDesigner Read(Stream addressPosition)
        {
            /// <summary>
            /// Defines the Current
            /// </summary>
            long Current = addressPosition.Position;
            /// <summary>
            /// Defines the handleList
            /// </summary>
            VectorDesigner handleList = new VectorDesigner();
            /// <summary>
            /// Defines the handlerTimer
            /// </summary>
            long handlerTimer = 0;
            // The fields are read in order: format, coverage offset, rule set count, then that
            // many rule set offsets.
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
            ushort[] handleToken = new ushort[mask];
            OtfTable.ReplaceAssistant(addressPosition, handleToken, ref handleList.isValid);

            // When the coverage offset is zero, handlerSet stays null.
            if (nodeCode > 0)
            {
                handlerTimer = addressPosition.Seek(Current + nodeCode, SeekOrigin.Begin);
                handleList.handlerSet = ReferenceQueue.Read(addressPosition);
            }

            // There is one slot per rule set offset, and a slot stays null where its offset is
            // zero.
            handleList.idHeader = new SolutionSite[mask][];

            for (int activeProcess = 0; activeProcess < mask; activeProcess++)
            {
                if (handleToken[activeProcess] != 0)
                {
                    handlerTimer = addressPosition.Seek(Current + handleToken[activeProcess], SeekOrigin.Begin);
                    /// <summary>
                    /// Defines the eventToken
                    /// </summary>
                    ushort eventToken = OtfTable.ReadUInt16(addressPosition, ref handleList.isValid);
                    /// <summary>
                    /// Defines the eventValue
                    /// </summary>
                    ushort[] eventValue = new ushort[eventToken];
                    OtfTable.ReplaceAssistant(addressPosition, eventValue, ref handleList.isValid);
                    handleList.idHeader[activeProcess] = new SolutionSite[eventToken];

                    for (int logFlag = 0; logFlag < eventToken; logFlag++)
                    {
                        // The rule offset is relative to its rule set, so the sum is Current plus
                        // the set offset plus the rule offset. For example, 500 + 20 + 4 gives
                        // 524.
                        handlerTimer = addressPosition.Seek(Current + handleToken[activeProcess] + eventValue[logFlag], SeekOrigin.Begin);
                        handleList.idHeader[activeProcess][logFlag] = SolutionSite.Read(addressPosition);
                    }
                }
            }

            // The stream position is left at the end of the last rule read, or wherever the last
            // seek went.
            return handleList;
        }

        /// <summary>
        /// The GetLookupDescription
        /// </summary>
        /// <returns>The <see cref="string"/></returns>
        public override string GetLookupDescription()
        {
            return "Context lookup - format 1";
        }
    }
}

using System.IO;
using Mivoza.Pdf.Graphics.Fonts.Otf;

namespace Mivoza.Pdf.NETStandard
{
    /// <summary>
    /// Context lookup - format 2
    /// </summary>
    internal partial class BookmarkSet : DomainProvider
    {
        /// <summary>
        /// Defines the handlerSet
        /// </summary>
        private ReferenceQueue handlerSet;

        /// <summary>
        /// Defines the logID
        /// </summary>
        private EditorManager logID;

        /// <summary>
        /// Defines the idHeader
        /// </summary>
        private SolutionSite[][] idHeader;

        /// <summary>
        /// Initializes a new instance of the <see cref="BookmarkSet"/> class.
        /// </summary>
        internal BookmarkSet()
        {

        }

        /// <summary>
        /// The Read
        /// </summary>
        /// <param name="addressPosition">The addressPosition<see cref="Stream"/></param>
        /// <returns>The <see cref="BookmarkSet"/></returns>
        internal static BookmarkSet Read(Stream addressPosition)
        {
            /// <summary>
            /// Defines the Current
            /// </summary>
            long Current = addressPosition.Position;
            /// <summary>
            /// Defines the handleList
            /// </summary>
            BookmarkSet handleList = new BookmarkSet();
            /// <summary>
            /// Defines the handlerTimer
            /// </summary>
            long handlerTimer = 0;
            // Unlike format 1, a class definition offset sits between the coverage offset and the
            // set count, so this read order must be kept.
            handleList.rootLine = OtfTable.ReadUInt16(addressPosition, ref handleList.isValid);
            /// <summary>
            /// Defines the nodeCode
            /// </summary>
            ushort nodeCode = OtfTable.ReadUInt16(addressPosition, ref handleList.isValid);
            /// <summary>
            /// Defines the settingField
            /// </summary>
            ushort settingField = OtfTable.ReadUInt16(addressPosition, ref handleList.isValid);
            /// <summary>
            /// Defines the mask
            /// </summary>
            ushort mask = OtfTable.ReadUInt16(addressPosition, ref handleList.isValid);
            /// <summary>
            /// Defines the handleToken
            /// </summary>
            ushort[] handleToken = new ushort[mask];
            OtfTable.ReplaceAssistant(addressPosition, handleToken, ref handleList.isValid);

            // Zero offsets mean absent, so handlerSet and logID can both stay null.
            if (nodeCode > 0)
            {
                handlerTimer = addressPosition.Seek(Current + nodeCode, SeekOrigin.Begin);
                handleList.handlerSet = ReferenceQueue.Read(addressPosition);
            }

            if (settingField > 0)
            {
                handlerTimer = addressPosition.Seek(Current + settingField, SeekOrigin.Begin);
                handleList.logID = EditorManager.SelectNode(addressPosition);
            }

            // The outer array length equals the set count, and slots with a zero offset remain
            // null.
            handleList.idHeader = new SolutionSite[mask][];

            for (int activeProcess = 0; activeProcess < mask; activeProcess++)
            {
                if (handleToken[activeProcess] != 0)
                {
                    // Counts and rule offsets are read at the rule set itself, and the rule
                    // offsets below are relative to this position.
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
                        // Nested offsets add up. For example, Current 2000 plus a set offset of 30
                        // plus a rule offset of 8 gives 2038.
                        handlerTimer = addressPosition.Seek(Current + handleToken[activeProcess] + eventValue[logFlag], SeekOrigin.Begin);
                        handleList.idHeader[activeProcess][logFlag] = SolutionSite.Read(addressPosition);
                    }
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
            return "Context lookup - format 2";
        }
    }
}

using System;
using System.IO;
using Mivoza.Pdf.Graphics.Fonts.Otf;

namespace Mivoza.Pdf.NETStandard
{
    /// <summary>
    /// Chaining context lookup - format 2
    /// </summary>
    internal partial class ContextService : ComponentLayout
    {
        /// <summary>
        /// Defines the handlerSet
        /// </summary>
        private ReferenceQueue handlerSet;

        /// <summary>
        /// Defines the nameCount
        /// </summary>
        private EditorManager nameCount;

        /// <summary>
        /// Defines the propStoreDisposed
        /// </summary>
        private EditorManager propStoreDisposed;

        /// <summary>
        /// Defines the lineEnabled
        /// </summary>
        private EditorManager lineEnabled;

        /// <summary>
        /// Defines the timerMap
        /// </summary>
        private MemoryEventArgs[][] timerMap; // [classes]

        /// <summary>
        /// Initializes a new instance of the <see cref="ContextService"/> class.
        /// </summary>
        internal ContextService()
        {

        }

        /// <summary>
        /// The Read
        /// </summary>
        /// <param name="addressPosition">The addressPosition<see cref="Stream"/></param>
        /// <returns>The <see cref="ContextService"/></returns>
        internal static ContextService Read(Stream addressPosition)
        {
            /// <summary>
            /// Defines the Current
            /// </summary>
            long Current = addressPosition.Position;
            /// <summary>
            /// Defines the handleList
            /// </summary>
            ContextService handleList = new ContextService();
            /// <summary>
            /// Defines the handlerTimer
            /// </summary>
            long handlerTimer = 0;
            // Each format-specific parse starts with the stream at the start of its subtable, and
            // Current holds that position because every offset read below is relative to it.
            handleList.rootLine = OtfTable.ReadUInt16(addressPosition, ref handleList.isValid);
            /// <summary>
            /// Defines the optionsHeader
            /// </summary>
            ushort optionsHeader = OtfTable.ReadUInt16(addressPosition, ref handleList.isValid);
            /// <summary>
            /// Defines the rootSet
            /// </summary>
            ushort rootSet = OtfTable.ReadUInt16(addressPosition, ref handleList.isValid);
            /// <summary>
            /// Defines the nodeCode
            /// </summary>
            ushort nodeCode = OtfTable.ReadUInt16(addressPosition, ref handleList.isValid);
            /// <summary>
            /// Defines the logData
            /// </summary>
            ushort logData = OtfTable.ReadUInt16(addressPosition, ref handleList.isValid);
            /// <summary>
            /// Defines the disposeHeader
            /// </summary>
            ushort disposeHeader = OtfTable.ReadUInt16(addressPosition, ref handleList.isValid);
            // Array of offsets to sequence rule set tables
            /// <summary>
            /// Defines the handleToken
            /// </summary>
            ushort[] handleToken = new ushort[disposeHeader];
            // Offsets are read before any seek so the header is consumed in one forward pass,
            // since the seeks below move the stream away from it.
            OtfTable.ReplaceAssistant(addressPosition, handleToken, ref handleList.isValid);

            // A zero offset is taken to mean the subtable is absent, so the field stays null
            // rather than being parsed from the subtable start.
            if (optionsHeader > 0)
            {
                handlerTimer = addressPosition.Seek(Current + optionsHeader, SeekOrigin.Begin);
                handleList.handlerSet = ReferenceQueue.Read(addressPosition);
            }

            if (rootSet > 0)
            {
                handlerTimer = addressPosition.Seek(Current + rootSet, SeekOrigin.Begin);
                handleList.nameCount = EditorManager.SelectNode(addressPosition);
            }

            if (nodeCode > 0)
            {
                handlerTimer = addressPosition.Seek(Current + nodeCode, SeekOrigin.Begin);
                handleList.propStoreDisposed = EditorManager.SelectNode(addressPosition);
            }

            if (logData > 0)
            {
                handlerTimer = addressPosition.Seek(Current + logData, SeekOrigin.Begin);
                handleList.lineEnabled = EditorManager.SelectNode(addressPosition);
            }

            // The outer array always has one slot per rule set offset, and a slot stays null where
            // the offset is zero.
            handleList.timerMap = new MemoryEventArgs[disposeHeader][];
            for (int activeProcess = 0; activeProcess < disposeHeader; activeProcess++)
            {
                if (handleToken[activeProcess] != 0)
                {
                    // After this seek the stream is at the rule set, and its count and rule
                    // offsets are read from there.
                    handlerTimer = addressPosition.Seek(Current + handleToken[activeProcess], SeekOrigin.Begin);
                    /// <summary>
                    /// Defines the eventToken
                    /// </summary>
                    ushort eventToken = OtfTable.ReadUInt16(addressPosition, ref handleList.isValid);
                    /// <summary>
                    /// Defines the frequencyInModel
                    /// </summary>
                    ushort[] frequencyInModel = new ushort[eventToken];
                    OtfTable.ReplaceAssistant(addressPosition, frequencyInModel, ref handleList.isValid);
                    handleList.timerMap[activeProcess] = new MemoryEventArgs[eventToken];

                    for (int logFlag = 0; logFlag < eventToken; logFlag++)
                    {
                        // Rule offsets are relative to their rule set, not to the subtable, so
                        // both offsets are added to Current. For example, a subtable at 1000, a
                        // set offset of 40 and a rule offset of 6 give 1046.
                        handlerTimer = addressPosition.Seek(Current + handleToken[activeProcess] + frequencyInModel[logFlag], SeekOrigin.Begin);
                        handleList.timerMap[activeProcess][logFlag] = MemoryEventArgs.Read(addressPosition);
                    }
                }
            }


            // The stream is left wherever the last seek put it, so callers must reposition it
            // themselves before reading anything else.
            return handleList;
        }

        /// <summary>
        /// The GetLookupDescription
        /// </summary>
        /// <returns>The <see cref="string"/></returns>
        public override string GetLookupDescription()
        {
            return "Chaining context lookup - format 2";
        }
    }
}

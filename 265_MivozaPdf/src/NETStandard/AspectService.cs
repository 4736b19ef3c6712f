using System.IO;
using Mivoza.Pdf.Graphics.Fonts.Otf;

namespace Mivoza.Pdf.NETStandard
{
    /// <summary>
    /// Chaining context lookup - format 3
    /// </summary>
    internal partial class AspectService : ComponentLayout
    {
        /// <summary>
        /// Defines the queryCount
        /// </summary>
        private ReferenceQueue[] queryCount; // [records]

        /// <summary>
        /// Defines the addressLength
        /// </summary>
        private ReferenceQueue[] addressLength; // [records]

        /// <summary>
        /// Defines the parentId
        /// </summary>
        private ReferenceQueue[] parentId; // [records]

        /// <summary>
        /// Defines the previousQuery
        /// </summary>
        private ushort[] previousQuery; // [glyphcount]

        /// <summary>
        /// Initializes a new instance of the <see cref="AspectService"/> class.
        /// </summary>
        internal AspectService()
        {

        }

        /// <summary>
        /// The Read
        /// </summary>
        /// <param name="addressPosition">The addressPosition<see cref="Stream"/></param>
        /// <returns>The <see cref="AspectService"/></returns>
        internal static AspectService Read(Stream addressPosition)
        {
            /// <summary>
            /// Defines the Current
            /// </summary>
            long Current = addressPosition.Position;
            /// <summary>
            /// Defines the handleList
            /// </summary>
            AspectService handleList = new AspectService();
            /// <summary>
            /// Defines the handlerTimer
            /// </summary>
            long handlerTimer = 0;
            // The three offset arrays each follow their own count, so they must be read in this
            // order: backtrack, then input, then lookahead, then the records.
            handleList.rootLine = OtfTable.ReadUInt16(addressPosition, ref handleList.isValid);
            /// <summary>
            /// Defines the nodeCode
            /// </summary>
            ushort nodeCode = OtfTable.ReadUInt16(addressPosition, ref handleList.isValid);
            // Array of offsets to backtrack coverage tables
            /// <summary>
            /// Defines the handleToken
            /// </summary>
            ushort[] handleToken = new ushort[nodeCode];
            OtfTable.ReplaceAssistant(addressPosition, handleToken, ref handleList.isValid);
            handleList.queryCount = new ReferenceQueue[nodeCode];
            // Array of offsets to input coverage tables
            /// <summary>
            /// Defines the stateId
            /// </summary>
            ushort stateId = OtfTable.ReadUInt16(addressPosition, ref handleList.isValid);
            /// <summary>
            /// Defines the frequencyInModel
            /// </summary>
            ushort[] frequencyInModel = new ushort[stateId];
            OtfTable.ReplaceAssistant(addressPosition, frequencyInModel, ref handleList.isValid);
            handleList.addressLength = new ReferenceQueue[stateId];
            // Array of offsets to lookahead coverage tables
            /// <summary>
            /// Defines the dataCount
            /// </summary>
            ushort dataCount = OtfTable.ReadUInt16(addressPosition, ref handleList.isValid);
            /// <summary>
            /// Defines the flagSet
            /// </summary>
            ushort[] flagSet = new ushort[dataCount];
            OtfTable.ReplaceAssistant(addressPosition, flagSet, ref handleList.isValid);
            handleList.parentId = new ReferenceQueue[dataCount];
            /// <summary>
            /// Defines the arraySet
            /// </summary>
            ushort arraySet = OtfTable.ReadUInt16(addressPosition, ref handleList.isValid);
            // Each record is two ushorts, so the array length is twice the count. For example, 3
            // records read 6 values.
            handleList.previousQuery = new ushort[arraySet * 2];
            // The records are read before the coverage tables because the seeks below leave the
            // header.
            OtfTable.ReplaceAssistant(addressPosition, handleList.previousQuery, ref handleList.isValid);


            // Coverage slots whose offset is zero stay null, so consumers must handle null entries
            // in all three arrays.
            for (int backtrackIndex = 0; backtrackIndex < nodeCode; backtrackIndex++)
            {
                if (handleToken[backtrackIndex] > 0)
                {
                    handlerTimer = addressPosition.Seek(Current + handleToken[backtrackIndex], SeekOrigin.Begin);
                    handleList.queryCount[backtrackIndex] = ReferenceQueue.Read(addressPosition);
                }
            }

            for (int inputIndex = 0; inputIndex < stateId; inputIndex++)
            {
                if (frequencyInModel[inputIndex] > 0)
                {
                    handlerTimer = addressPosition.Seek(Current + frequencyInModel[inputIndex], SeekOrigin.Begin);
                    handleList.addressLength[inputIndex] = ReferenceQueue.Read(addressPosition);
                }
            }

            for (int lookaheadIndex = 0; lookaheadIndex < dataCount; lookaheadIndex++)
            {
                if (flagSet[lookaheadIndex] > 0)
                {
                    handlerTimer = addressPosition.Seek(Current + flagSet[lookaheadIndex], SeekOrigin.Begin);
                    handleList.parentId[lookaheadIndex] = ReferenceQueue.Read(addressPosition);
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
            return "Chaining context lookup - format 3";
        }
    }
}

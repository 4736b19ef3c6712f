using Mivoza.Pdf.Graphics.Fonts.Otf;
using System.IO;

namespace Mivoza.Pdf.NETStandard
{
    /// <summary>
    /// Mark-to-Ligature attachment lookup - format 1
    /// </summary>
    internal class ReferenceStream : DriveEditor
    {
        /// <summary>
        /// Defines the rootLine
        /// </summary>
        protected ushort rootLine; //substFormat=1

        /// <summary>
        /// Defines the childOptions
        /// </summary>
        private ReferenceQueue childOptions;

        /// <summary>
        /// Defines the rootCaption
        /// </summary>
        private ReferenceQueue rootCaption;

        /// <summary>
        /// Defines the lastNode
        /// </summary>
        private MemoryProvider[] lastNode;

        /// <summary>
        /// Defines the childTimer
        /// </summary>
        private MemoryEditor[][][] childTimer;


        public ReferenceStream()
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
        /// <returns>The <see cref="ReferenceStream"/></returns>
        internal static ReferenceStream Read(Stream addressPosition)
        {
            /// <summary>
            /// Defines the Current
            /// </summary>
            long Current = addressPosition.Position;
            /// <summary>
            /// Defines the parentIndex
            /// </summary>
            ReferenceStream parentIndex = new ReferenceStream();
            /// <summary>
            /// Defines the handlerTimer
            /// </summary>
            long handlerTimer = 0;
            parentIndex.rootLine = OtfTable.ReadUInt16(addressPosition, ref parentIndex.isValid);
            /// <summary>
            /// Defines the settingField
            /// </summary>
            ushort settingField = OtfTable.ReadUInt16(addressPosition, ref parentIndex.isValid);
            /// <summary>
            /// Defines the nextMap
            /// </summary>
            ushort nextMap = OtfTable.ReadUInt16(addressPosition, ref parentIndex.isValid);
            /// <summary>
            /// Defines the classData
            /// </summary>
            ushort classData = OtfTable.ReadUInt16(addressPosition, ref parentIndex.isValid);
            /// <summary>
            /// Defines the activeFlag
            /// </summary>
            ushort activeFlag = OtfTable.ReadUInt16(addressPosition, ref parentIndex.isValid);
            /// <summary>
            /// Defines the handleLogic
            /// </summary>
            ushort handleLogic = OtfTable.ReadUInt16(addressPosition, ref parentIndex.isValid);

            if (settingField > 0)
            {
                handlerTimer = addressPosition.Seek(Current + settingField, SeekOrigin.Begin);
                parentIndex.childOptions = ReferenceQueue.Read(addressPosition);
            }

            if (nextMap > 0)
            {
                handlerTimer = addressPosition.Seek(Current + nextMap, SeekOrigin.Begin);
                parentIndex.rootCaption = ReferenceQueue.Read(addressPosition);
            }

            if (activeFlag > 0)
            {
                handlerTimer = addressPosition.Seek(Current + activeFlag, SeekOrigin.Begin);
                parentIndex.lastNode = VectorSettings.Read(addressPosition);
            }

            // A ligature array that is absent leaves childTimer null.
            if (handleLogic > 0)
            {
                handlerTimer = addressPosition.Seek(Current + handleLogic, SeekOrigin.Begin);
                /// <summary>
                /// Defines the limitCount
                /// </summary>
                ushort limitCount = OtfTable.ReadUInt16(addressPosition, ref parentIndex.isValid);
                /// <summary>
                /// Defines the eventValue
                /// </summary>
                ushort[] eventValue = new ushort[limitCount];
                OtfTable.ReplaceAssistant(addressPosition, eventValue, ref parentIndex.isValid);
                parentIndex.childTimer = new MemoryEditor[limitCount][][];

                for (int nCount = 0; nCount < limitCount; nCount++)
                {
                    // Each ligature attach table is relative to the ligature array start.
                    handlerTimer = addressPosition.Seek(Current + handleLogic + eventValue[nCount], SeekOrigin.Begin);
                    /// <summary>
                    /// Defines the settingDisposed
                    /// </summary>
                    ushort settingDisposed = OtfTable.ReadUInt16(addressPosition, ref parentIndex.isValid);
                    // The component count varies per ligature, so each ligature gets its own
                    // jagged array.
                    parentIndex.childTimer[nCount] = new MemoryEditor[settingDisposed][];
                    /// <summary>
                    /// Defines the logFlag
                    /// </summary>
                    ushort[] logFlag = new ushort[settingDisposed * classData];
                    OtfTable.ReplaceAssistant(addressPosition, logFlag, ref parentIndex.isValid);

                    for (int nLigature = 0; nLigature < settingDisposed; nLigature++)
                    {
                        parentIndex.childTimer[nCount][nLigature] = new MemoryEditor[classData];
                        for (int nMark = 0; nMark < classData; nMark++)
                        {
                            if (logFlag[nLigature * classData + nMark] != 0)
                            {
                                // An anchor offset is relative to its ligature attach table, so
                                // three offsets add up. For example, 100 + 10 + 20 + 4 gives 134.
                                handlerTimer = addressPosition.Seek(Current + handleLogic + eventValue[nCount] + logFlag[nLigature * classData + nMark], SeekOrigin.Begin);
                                parentIndex.childTimer[nCount][nLigature][nMark] = MemoryEditor.SelectNode(addressPosition);
                            }
                        }
                    }
                }
            }

            return parentIndex;
        }

        /// <summary>
        /// The GetLookupDescription
        /// </summary>
        /// <returns>The <see cref="string"/></returns>
        public virtual string GetLookupDescription()
        {
            return "Mark-to-Ligature attachment lookup - format 1";
        }
    }
}

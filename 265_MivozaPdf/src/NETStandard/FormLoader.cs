using Mivoza.Pdf.Graphics.Fonts.Otf;
using System.IO;

namespace Mivoza.Pdf.NETStandard
{
    /// <summary>
    /// Mark-to-Mark attachment lookup - format 1
    /// </summary>
    internal class FormLoader : DriveEditor
    {
        /// <summary>
        /// Defines the rootLine
        /// </summary>
        protected ushort rootLine; //substFormat=1

        /// <summary>
        /// Defines the nodeInstance
        /// </summary>
        private ReferenceQueue nodeInstance;

        /// <summary>
        /// Defines the lockToken
        /// </summary>
        private ReferenceQueue lockToken;

        /// <summary>
        /// Defines the logMap
        /// </summary>
        private MemoryProvider[] logMap; // [markClassCount]

        /// <summary>
        /// Defines the filterLength
        /// </summary>
        private MemoryEditor[][] filterLength; // [MarkCount][MarkClassCount]


        public FormLoader()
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
        /// <returns>The <see cref="FormLoader"/></returns>
        internal static FormLoader Read(Stream addressPosition)
        {
            /// <summary>
            /// Defines the Current
            /// </summary>
            long Current = addressPosition.Position;
            /// <summary>
            /// Defines the parentIndex
            /// </summary>
            FormLoader parentIndex = new FormLoader();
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
            /// Defines the outputOptions
            /// </summary>
            ushort outputOptions = OtfTable.ReadUInt16(addressPosition, ref parentIndex.isValid);
            /// <summary>
            /// Defines the activeFlag
            /// </summary>
            ushort activeFlag = OtfTable.ReadUInt16(addressPosition, ref parentIndex.isValid);
            /// <summary>
            /// Defines the handleLogic
            /// </summary>
            ushort handleLogic = OtfTable.ReadUInt16(addressPosition, ref parentIndex.isValid);

            // Zero offsets leave the two coverages, the mark array or the second mark array null.
            if (settingField > 0)
            {
                handlerTimer = addressPosition.Seek(Current + settingField, SeekOrigin.Begin);
                parentIndex.nodeInstance = ReferenceQueue.Read(addressPosition);
            }

            if (nextMap > 0)
            {
                handlerTimer = addressPosition.Seek(Current + nextMap, SeekOrigin.Begin);
                parentIndex.lockToken = ReferenceQueue.Read(addressPosition);
            }

            if (activeFlag > 0)
            {
                handlerTimer = addressPosition.Seek(Current + activeFlag, SeekOrigin.Begin);
                parentIndex.logMap = VectorSettings.Read(addressPosition);
            }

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
                ushort[] eventValue = new ushort[limitCount * outputOptions];
                OtfTable.ReplaceAssistant(addressPosition, eventValue, ref parentIndex.isValid);
                parentIndex.filterLength = new MemoryEditor[limitCount][];

                for (int nCount = 0; nCount < limitCount; nCount++)
                {
                    parentIndex.filterLength[nCount] = new MemoryEditor[outputOptions];
                    for (int nHandle = 0; nHandle < outputOptions; nHandle++)
                    {
                        if (eventValue[nCount * outputOptions + nHandle] != 0)
                        {
                            // Anchor offsets are relative to the second mark array start.
                            handlerTimer = addressPosition.Seek(Current + handleLogic + eventValue[nCount * outputOptions + nHandle], SeekOrigin.Begin);
                            parentIndex.filterLength[nCount][nHandle] = MemoryEditor.SelectNode(addressPosition);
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
            return "Mark-to-Mark attachment lookup - format 1";
        }
    }
}

using Mivoza.Pdf.Graphics.Fonts.Otf;
using System.IO;

namespace Mivoza.Pdf.NETStandard
{
    /// <summary>
    /// Defines the <see cref="ViewCollection" />
    /// </summary>
    internal class ViewCollection : DriveEditor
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
        /// Defines the nameHeader
        /// </summary>
        private ReferenceQueue nameHeader;

        /// <summary>
        /// Defines the lastNode
        /// </summary>
        private MemoryProvider[] lastNode; //dependant on the markClassCount

        /// <summary>
        /// Defines the namesSet
        /// </summary>
        private MemoryEditor[][] namesSet; //[markCount][markClassCount]


        public ViewCollection()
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
        /// <returns>The <see cref="ViewCollection"/></returns>
        internal static ViewCollection Read(Stream addressPosition)
        {
            /// <summary>
            /// Defines the Current
            /// </summary>
            long Current = addressPosition.Position;
            /// <summary>
            /// Defines the parentIndex
            /// </summary>
            ViewCollection parentIndex = new ViewCollection();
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

            // Zero offsets leave the coverages, the mark array or the base array null.
            if (settingField > 0)
            {
                handlerTimer = addressPosition.Seek(Current + settingField, SeekOrigin.Begin);
                parentIndex.childOptions = ReferenceQueue.Read(addressPosition);
            }

            if (nextMap > 0)
            {
                handlerTimer = addressPosition.Seek(Current + nextMap, SeekOrigin.Begin);
                parentIndex.nameHeader = ReferenceQueue.Read(addressPosition);
            }

            if (activeFlag > 0)
            {
                handlerTimer = addressPosition.Seek(Current + activeFlag, SeekOrigin.Begin);
                parentIndex.lastNode = VectorSettings.Read(addressPosition);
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
                parentIndex.namesSet = new MemoryEditor[limitCount][];

                for (int nCount = 0; nCount < limitCount; nCount++)
                {
                    parentIndex.namesSet[nCount] = new MemoryEditor[outputOptions];
                    for (int nHandle = 0; nHandle < outputOptions; nHandle++)
                    {
                        // A zero offset means that base has no anchor for this class, so the slot
                        // stays null.
                        if (eventValue[nCount * outputOptions + nHandle] != 0)
                        {
                            // Anchor offsets are relative to the base array, not to the subtable.
                            handlerTimer = addressPosition.Seek(Current + handleLogic + eventValue[nCount * outputOptions + nHandle], SeekOrigin.Begin);
                            parentIndex.namesSet[nCount][nHandle] = MemoryEditor.SelectNode(addressPosition);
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
            return "Mark-to-Base attachment lookup - format 1";
        }
    }
}

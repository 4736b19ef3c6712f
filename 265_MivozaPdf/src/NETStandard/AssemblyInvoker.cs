using Mivoza.Pdf.Graphics.Fonts.Otf;
using System.IO;

namespace Mivoza.Pdf.NETStandard
{
    /// <summary>
    /// Defines the <see cref="AssemblyInvoker" />
    /// </summary>
    internal class AssemblyInvoker : DriveEditor
    {
        /// <summary>
        /// Defines the rootLine
        /// </summary>
        protected ushort rootLine; //substFormat=1

        /// <summary>
        /// Defines the addressToken
        /// </summary>
        protected ushort addressToken; //valueFormat1

        /// <summary>
        /// Defines the firstSyncObject
        /// </summary>
        protected ushort firstSyncObject; //valueFormat2

        /// <summary>
        /// Defines the handlerSet
        /// </summary>
        protected ReferenceQueue handlerSet; //coverage


        public AssemblyInvoker()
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
        /// <returns>The <see cref="AssemblyInvoker"/></returns>
        internal static AssemblyInvoker Read(Stream addressPosition)
        {
            /// <summary>
            /// Defines the Current
            /// </summary>
            long Current = addressPosition.Position;
            /// <summary>
            /// Defines the parentIndex
            /// </summary>
            AssemblyInvoker parentIndex = null;
            /// <summary>
            /// Defines the isValid
            /// </summary>
            bool isValid = true;

            /// <summary>
            /// Defines the mask
            /// </summary>
            ushort mask = OtfTable.ReadUInt16(addressPosition, ref isValid);
            // A failed format read returns null.
            if (isValid)
            {
                // The stream is rewound so the chosen parser reads the format field and anchors
                // offsets at the subtable start.
                addressPosition.Seek(-2, SeekOrigin.Current);
                // Formats other than 1 and 2 return null.
                switch (mask)
                {
                    case 1:
                        parentIndex = MenuItemDictionary.Read(addressPosition);
                        break;
                    case 2:
                        parentIndex = ComponentOptions.Read(addressPosition);
                        break;
                }
            }

            return parentIndex;
        }
    }
}

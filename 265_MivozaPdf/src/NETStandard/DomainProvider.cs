using System.IO;
using Mivoza.Pdf.Graphics.Fonts.Otf;

namespace Mivoza.Pdf.NETStandard
{
    /// <summary>
    /// Context lookup
    /// </summary>
    internal partial class DomainProvider : DriveEditor
    {
        /// <summary>
        /// Defines the rootLine
        /// </summary>
        protected ushort rootLine; //substFormat=1

        /// <summary>
        /// Defines the reasonCount
        /// </summary>
        private ToolboxQueue reasonCount;

        /// <summary>
        /// Initializes a new instance of the <see cref="DomainProvider"/> class.
        /// </summary>
        public DomainProvider()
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
        /// Gets or sets the RegisterPartition
        /// </summary>
        internal ToolboxQueue RegisterPartition
        {
            get { return reasonCount; }
            set { reasonCount = value; }
        }

        /// <summary>
        /// The Read
        /// </summary>
        /// <param name="addressPosition">The addressPosition<see cref="Stream"/></param>
        /// <param name="activeWrapper">The activeWrapper<see cref="ToolboxQueue"/></param>
        /// <returns>The <see cref="DomainProvider"/></returns>
        internal static DomainProvider Read(Stream addressPosition, ToolboxQueue activeWrapper)
        {
            /// <summary>
            /// Defines the Current
            /// </summary>
            long Current = addressPosition.Position;
            /// <summary>
            /// Defines the handleList
            /// </summary>
            DomainProvider handleList = null;
            /// <summary>
            /// Defines the isValid
            /// </summary>
            bool isValid = true;

            /// <summary>
            /// Defines the mask
            /// </summary>
            ushort mask = OtfTable.ReadUInt16(addressPosition, ref isValid);
            // The format value is only peeked, so a failed read leaves handleList null and this
            // method returns null.
            if (isValid)
            {
                // The stream is stepped back two bytes so each format parser reads the format
                // field itself and takes the subtable start as its Current.
                addressPosition.Seek(-2, SeekOrigin.Current);
                // A format other than 1, 2 or 3 leaves handleList null.
                switch (mask)
                {
                    case 1: handleList = VectorDesigner.Read(addressPosition); break;
                    case 2: handleList = BookmarkSet.Read(addressPosition); break;
                    case 3: handleList = BuilderEditor.Read(addressPosition); break;
                }
            }

            // The wrapper is attached only after parsing succeeds, so format readers never see it.
            if (handleList != null) { handleList.reasonCount = activeWrapper; }
            return handleList;
        }

        /// <summary>
        /// The GetLookupDescription
        /// </summary>
        /// <returns>The <see cref="string"/></returns>
        public virtual string GetLookupDescription()
        {
            return "Context lookup";
        }
    }
}

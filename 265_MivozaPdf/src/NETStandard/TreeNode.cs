using Mivoza.Pdf.Graphics.Fonts.Otf;
using System.IO;

namespace Mivoza.Pdf.NETStandard
{
    /// <summary>
    /// Extension positioning lookup
    /// </summary>
    internal class TreeNode : SolutionService
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="TreeNode"/> class.
        /// </summary>
        public TreeNode()
        {

        }

        /// <summary>
        /// The Read
        /// </summary>
        /// <param name="addressPosition">The addressPosition<see cref="Stream"/></param>
        /// <param name="activeWrapper">The activeWrapper<see cref="ToolboxQueue"/></param>
        /// <param name="activeSyncObject">The activeSyncObject<see cref="ushort"/></param>
        /// <returns>The <see cref="DriveEditor"/></returns>
        internal static DriveEditor Read(Stream addressPosition, ToolboxQueue activeWrapper, out ushort activeSyncObject)
        {
            /// <summary>
            /// Defines the Current
            /// </summary>
            long Current = addressPosition.Position;
            /// <summary>
            /// Defines the isValid
            /// </summary>
            bool isValid = true;
            /// <summary>
            /// Defines the mask
            /// </summary>
            ushort mask = OtfTable.ReadUInt16(addressPosition, ref isValid);
            // The extension type is also returned through the out parameter so the caller can see
            // which inner type was parsed.
            activeSyncObject = OtfTable.ReadUInt16(addressPosition, ref isValid);
            /// <summary>
            /// Defines the timerTotal
            /// </summary>
            uint timerTotal = OtfTable.ReadUInt32(addressPosition, ref isValid);
            /// <summary>
            /// Defines the handlerTimer
            /// </summary>
            long handlerTimer = addressPosition.Seek(Current + timerTotal, SeekOrigin.Begin);

            // The inner subtable is parsed as the type given here, and an unknown type returns
            // null.
            switch (activeSyncObject)
            {
                case 1:
                    return DialogSet.Read(addressPosition);
                case 2:
                    return AssemblyInvoker.Read(addressPosition);
                case 3:
                    return ActionStream.Read(addressPosition);
                case 4:
                    return ViewCollection.Read(addressPosition);
                case 5:
                    return ReferenceStream.Read(addressPosition);
                case 6:
                    return FormLoader.Read(addressPosition);
                case 7:
                    // Context and chained types receive the wrapper, and the others don't take it.
                    return DomainProvider.Read(addressPosition, activeWrapper);
                case 8:
                    return ComponentLayout.SelectNode(addressPosition, activeWrapper);
                default: return null;
            }

        }

        /// <summary>
        /// The GetLookupDescription
        /// </summary>
        /// <returns>The <see cref="string"/></returns>
        public virtual string GetLookupDescription()
        {
            return "Extension positioning lookup";
        }
    }
}

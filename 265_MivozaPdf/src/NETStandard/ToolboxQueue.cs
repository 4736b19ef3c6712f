/*
 * Parses the same five-value header and three offset-addressed parts as ConditionOptions, but
 * builds no index lists and has no apply methods. It carries the same tag constant. It hands
 * itself to TextFileService.Read as the fourth argument and leaves the third null.
 */
using System.IO;
using Mivoza.Pdf.Graphics.Fonts.Otf;

namespace Mivoza.Pdf.NETStandard
{
    internal class ToolboxQueue : OtfTable
    {

        private ushort addressPosition;

        private ushort activeWrapper;

        /// <summary>
        /// Offset from the table start to the part read into pathHeader; the next two fields are
        /// the offsets for urlEnabled and previousPropStore.
        /// </summary>
        private ushort containerEnabled;

        private ushort queryEnabled;

        private ushort colorCollection;

        private Solution pathHeader;

        private NetworkSerializer urlEnabled;

        private TextFileService previousPropStore;

        internal ToolboxQueue()
        {
            // Same tag value as ConditionOptions.
            tag = 0x47535542;
        }

        internal ushort CopyMenu
        {
            get
            {
                return addressPosition;
            }

            set
            {
                addressPosition = value;
            }
        }

        internal ushort ExtractToolbar
        {
            get
            {
                return activeWrapper;
            }

            set
            {
                activeWrapper = value;
            }
        }

        internal ushort ChangeResource
        {
            get
            {
                return containerEnabled;
            }

            set
            {
                containerEnabled = value;
            }
        }

        internal ushort DisableMethod
        {
            get
            {
                return queryEnabled;
            }

            set
            {
                queryEnabled = value;
            }
        }

        internal ushort BatchBuildPage
        {
            get
            {
                return colorCollection;
            }

            set
            {
                colorCollection = value;
            }
        }

        internal Solution ChangeMenu
        {
            get
            {
                return pathHeader;
            }

            set
            {
                pathHeader = value;
            }
        }

        internal NetworkSerializer DeployWindow
        {
            get
            {
                return urlEnabled;
            }

            set
            {
                urlEnabled = value;
            }
        }

        internal TextFileService RebuildDomain
        {
            get
            {
                return previousPropStore;
            }

            set
            {
                previousPropStore = value;
            }
        }

        /// <summary>
        /// The stream must be at the table start, since every offset is added to the position
        /// captured first. A positive activeWrapper records whether the declared length fits in the
        /// stream. Each part is read after an absolute seek, so where the previous read stopped
        /// does not matter.
        /// </summary>
        internal static ToolboxQueue Read(Stream addressPosition, uint activeWrapper, ViewLoader activeSyncObject)
        {
            long offsetBeforeRead = addressPosition.Position;
            ToolboxQueue result = new ToolboxQueue();
            if (activeWrapper > 0)
            {
                result.IsValid = offsetBeforeRead + activeWrapper <= addressPosition.Length;
            }
            result.addressPosition = ReadUInt16(addressPosition, ref result.isValid);
            result.activeWrapper = ReadUInt16(addressPosition, ref result.isValid);
            result.containerEnabled = ReadUInt16(addressPosition, ref result.isValid);
            result.queryEnabled = ReadUInt16(addressPosition, ref result.isValid);
            result.colorCollection = ReadUInt16(addressPosition, ref result.isValid);
            // Example: a table at position 4000 with containerEnabled 10 seeks to 4010 before
            // reading pathHeader.
            long scriptListOffset = offsetBeforeRead + result.containerEnabled;
            long scriptListOffsetAfterSeek = addressPosition.Seek(scriptListOffset, SeekOrigin.Begin);
            result.pathHeader = Solution.SelectNode(addressPosition, 0);
            long lookupListOffset = offsetBeforeRead + result.queryEnabled;
            long lookupListOffsetAfterSeek = addressPosition.Seek(lookupListOffset, SeekOrigin.Begin);
            // activeSyncObject is passed unchanged to the read of this part.
            result.urlEnabled = NetworkSerializer.Read(addressPosition, 0, activeSyncObject);
            long featureListOffset = offsetBeforeRead + result.colorCollection;
            long featureListOffsetAfterSeek = addressPosition.Seek(featureListOffset, SeekOrigin.Begin);
            // Read last, after the lookup data; unlike ConditionOptions, this table sits in the
            // fourth argument.
            result.previousPropStore = TextFileService.Read(addressPosition, 0, null, result);
            return result;
        }
    }
}

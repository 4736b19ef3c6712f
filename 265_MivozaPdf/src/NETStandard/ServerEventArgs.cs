using PageTree = Mivoza.Pdf.NETStandard.PageTree;
using System;
using System.IO;

namespace Mivoza.Pdf.NetStandard
{
    internal class ServerEventArgs
    {
        #region Non-public Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ServerEventArgs"/> class.</summary>
        internal ServerEventArgs(string filePath)
        {
            this.captionHandle = filePath;
        }
        #endregion

        #region Non-public Methods

        /// <summary>Returns initialized instance of  TrueTypeMDL.</summary>
        /// <param name="stream">Font stream to parse.</param>
        /// <returns>TrueTypeMDL.</returns>
        internal DriveHelper BuildDrive(Stream stream)
        {
            TreeNodeInfo reader = new TreeNodeInfo(stream);
            PcitureLayout header = this.ListStore(reader);
            StubLayout os2Table = this.FindEditor(reader, (long)header.currentUrl);
            string fontName = this.QuoteVector(reader, (long)header.nextMessage);

            if (fontName == string.Empty)
            {
                int dotIdx, startIdx;
                startIdx = this.captionHandle.LastIndexOf("\\");
                startIdx = startIdx == -1 ? 0 : startIdx + 1;

                dotIdx = this.captionHandle.LastIndexOf(".");
                dotIdx = dotIdx == -1 ? this.captionHandle.Length : dotIdx;
                fontName = this.captionHandle.Substring(startIdx, dotIdx - startIdx);
            }

            int[] postTableWidths = this.GenerateAction(reader, (long)header.lineToken, header.addressList, header.nodeMap);

            DriveHelper mdl = new DriveHelper();
            mdl.FontName = fontName;
            mdl.IsFixedPitch = (header.nextUserData & 0x1) != 0x1 && header.childCaption != header.captionInstance ? false : true;
            mdl.Ascender = header.syncObjectMap;
            mdl.CapHeight = os2Table.filterSet;
            mdl.Descender = os2Table.childWindow;
            mdl.FontBBox = new double[] { (mdl.IsFixedPitch ? -20 : -100), -(os2Table.childWindow + 5), header.captionInstance + 10, header.syncObjectMap + 5 };
            mdl.ItalicAngle = (float)os2Table.lineDisposed / 10;
            mdl.StdVW = 80;
            mdl.XHeight = os2Table.userDataCollection;
            mdl.MinCode = header.addressList;
            mdl.MaxCode = header.nodeMap;
            double spaceWidth = 0;
            for (int i = header.addressList; i <= header.nodeMap; i++)
            {
                mdl.CharWidths[i] = postTableWidths[i - header.addressList];
                if (i == 32)
                {
                    spaceWidth = postTableWidths[i - header.addressList];
                }
            }

            mdl.SpaceWidth = spaceWidth;

            return mdl;
        }
        #endregion

        #region Non-public Methods

        /// <summary>
        /// Reads font header and returns result as PcitureLayout.
        /// </summary>
        /// <param name="reader">Reader to use.</param>
        private PcitureLayout ListStore(GroupContext reader)
        {
            PcitureLayout header = new PcitureLayout
            {
                captionHandle = reader.FindEditor(),
                lastColor = reader.GenerateAction(),
                filterSet = reader.IncreaseQueue(60),
                userDataCollection = reader.FindEditor(),
                line = reader.FindEditor(),
                childWindow = reader.FindEditor(),
                lineDisposed = reader.FindEditor(),
                syncObjectMap = reader.FindEditor(),
                childFilter = reader.FindEditor(),
                windowSet = reader.FindEditor(),
                firstFilter = (byte)reader.DisconnectDeployment(),
                currentCategory = (byte)reader.DisconnectDeployment(),
                filterLength = (byte)reader.DisconnectDeployment(),
                firstManager = reader.FindEditor(),
                idList = (byte)reader.DisconnectDeployment(),
                previousLock = reader.FindEditor(),
                generatorID = reader.FindEditor(),
                nextUserData = (byte)reader.DisconnectDeployment(),
                childCaption = reader.FindEditor(),
                captionInstance = reader.FindEditor(),
                addressList = (byte)reader.DisconnectDeployment(),
                nodeMap = (byte)reader.DisconnectDeployment(),
                pathAvailable = (byte)reader.DisconnectDeployment(),
                childCancel = (byte)reader.DisconnectDeployment(),
                uriToken = reader.FindEditor(),
                messageLength = reader.GenerateAction(),
                queryPosition = reader.GenerateAction(),
                syncObjectToken = reader.GenerateAction(),
                pathToken = reader.GenerateAction(),
                logMap = reader.FindEditor(),
                currentUrl = reader.GenerateAction(),
                lineToken = reader.GenerateAction(),
                parentOutput = reader.GenerateAction(),
                currentNode = reader.GenerateAction(),
                valuesPosition = reader.GenerateAction(),
                nextMessage = reader.GenerateAction(),
            };

            return header;
        }

        /// <summary>
        /// Reads extended font metrics at specified position and returns result as StubLayout.
        /// </summary>
        /// <param name="reader">Reader to use.</param>
        /// <param name="position">Position of the extended metrics.</param>
        private StubLayout FindEditor(GroupContext reader, long position)
        {
            long a = reader.CloneAssistant.Seek(position, SeekOrigin.Begin);

            StubLayout os2Table = new StubLayout
            {
                captionHandle = reader.FindEditor(),
                lastColor = reader.IncreaseQueue(12),
                filterSet = reader.FindEditor(),
                userDataCollection = reader.FindEditor(),
                line = reader.FindEditor(),
                childWindow = reader.FindEditor(),
                lineDisposed = reader.ListStore(),
                syncObjectMap = reader.ListStore(),
                childFilter = reader.ListStore(),
                windowSet = reader.ListStore(),
                firstFilter = reader.ListStore(),
                currentCategory = reader.ListStore(),
                filterLength = reader.ListStore(),
            };

            return os2Table;
        }

        /// <summary>
        /// Reads the font name at specified position.
        /// </summary>
        /// <param name="reader">Reader to use.</param>
        /// <param name="position">Position of the font name.</param>
        /// <returns>String as font name.</returns>
        private string QuoteVector(GroupContext reader, long position)
        {
            long a = reader.CloneAssistant.Seek(position, SeekOrigin.Begin);

            byte[] chars = reader.IncreaseQueue(256);
            int nameLength = 0;

            for (; nameLength < 256; nameLength++)
            {
                if (chars[nameLength] == 0)
                {
                    break;
                }
            }

            return PageTree.QuoteOutline.ConnectGroup(chars, 0, nameLength);
        }

        /// <summary>
        /// Reads character widths at specified position.
        /// </summary>
        /// <param name="reader">Reader to use.</param>
        /// <param name="position">Position of the width table.</param>
        /// <param name="minGlyphCode">First character code.</param>
        /// <param name="maxGlyphCode">Last character code.</param>
        /// <returns>Character widths.</returns>
        private int[] GenerateAction(GroupContext reader, long position, int minGlyphCode, int maxGlyphCode)
        {
            int[] widths = new int[maxGlyphCode - minGlyphCode + 1];

            long a = reader.CloneAssistant.Seek(position, SeekOrigin.Begin);

            for (int i = 0; i < widths.Length; i++)
            {
                widths[i] = reader.FindEditor();
            }

            return widths;
        }
        #endregion

        #region Global Variables

        /// <summary>
        /// Specifies font file path.
        /// </summary>
        protected string captionHandle;
        #endregion
    }
}

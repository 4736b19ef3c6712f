/*
 * Stores the construction state of a serializer that takes a TiffCompression value: the
 * constructor copies its arguments into fields, clears one flag and derives one count by rounding
 * a division up.
 */
using System.Collections.Generic;

namespace Mivoza.Pdf.NetStandard
{
    internal partial class ToolboxSerializer
    {
        private int captionHandle;
        private int lastColor;
        private int filterSet;
        private const int childFilter = 1;
        private List<byte[]> userDataCollection;
        private int line;
        private int childWindow;
        private byte[] lineDisposed;
        private bool syncObjectMap;
        /// <summary>
        /// Consecutive, distinct byte codes from 0 through 12.
        /// </summary>
        private const byte windowSet = 0;
        private const byte firstFilter = 1;
        private const byte currentCategory = 2;
        private const byte filterLength = 3;
        private const byte firstManager = 4;
        private const byte idList = 5;
        private const byte previousLock = 6;
        private const byte generatorID = 7;
        private const byte nextUserData = 8;
        private const byte childCaption = 9;
        private const byte captionInstance = 10;
        private const byte addressList = 11;
        private const byte nodeMap = 12;
        private int pathAvailable;
        private int childCancel;
        private int uriToken;
        private int[] messageLength;
        private int queryPosition;
        private int syncObjectToken;
        private int pathToken;
        private int logMap;
        private int currentUrl;
        private int lineToken;
        private int parentOutput;
        private byte[] currentNode;
        private int valuesPosition;
        private Mivoza.Pdf.Imaging.Tiff.TiffCompression nextMessage;
        private int userDataHandle;
        private int nextGenerator;
        private byte[] rootName;

        /// <summary>
        /// Arguments go into fields with different names: captionHandle to nextMessage, lastColor
        /// to captionHandle, filterSet to lastColor, userDataCollection to filterSet, line to
        /// userDataCollection, and childWindow to line.
        /// </summary>
        internal ToolboxSerializer(Mivoza.Pdf.Imaging.Tiff.TiffCompression captionHandle, int lastColor, int filterSet, int userDataCollection, List<byte[]> line, int childWindow)
        {
            this.nextMessage = captionHandle;
            this.captionHandle = lastColor;
            this.lastColor = filterSet;
            this.filterSet = userDataCollection;
            // Only the list reference is stored, so later changes the caller makes to that list
            // show up here.
            this.userDataCollection = line;
            this.line = childWindow;
            this.syncObjectMap = false;
            // Divides by eight and rounds up, using the same value stored in captionHandle: 10
            // gives 17 / 8 = 2, 8 gives 1, and 0 gives 0.
            this.childWindow = (lastColor + 7) / 8;
        }
    }
}

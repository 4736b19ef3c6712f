/*
 * Stores a TIFF compression setting, a caller's list of byte arrays and several integers, and
 * derives from one of those integers how many whole bytes it needs when each unit takes one bit.
 */
using System . Collections . Generic ;
using Mivoza . Pdf . Imaging . Tiff ;

namespace Mivoza . Pdf . NETStandard
{
    internal partial class SolutionEditor
    {
        private int addressPosition;
        private int activeWrapper;
        private int activeSyncObject;
        /// <summary>
        /// Assigned the caller's list object itself, so later changes to that list through either
        /// reference are seen by both.
        /// </summary>
        private List<byte[]> previousValues;
        private int handlerLength;

        /// <summary>
        /// Worked out once in the constructor from the value stored in addressPosition, not from
        /// the outputCache parameter.
        /// </summary>
        private int outputCache;

        private byte[] nextColor;

        private bool optionsList;

        private const int windowCache = 1;
        private const byte queryCollection  =  0;
        private const byte previousLog  =  1;
        private const byte parentUri  =  2;
        private const byte sessionLength  =  3;
        private const byte keywordsMap  =  4;
        private const byte childHandler  =  5;
        private const byte rootLine  =  6;
        private const byte generatorCount  =  7;
        private const byte currentTimer  =  8;
        private const byte namesLength  =  9;
        private const byte containerInstance  =  10;
        private const byte filterHeader  =  11;
        private const byte rootCancel  =  12;

        private int parentFont;

        private int cancelPosition;

        private int childName;

        private int[] messageAvailable;

        private int activeOptions;

        private int childOutput;

        private int managerID;

        private int sessionPosition;

        private int categoryToken;

        private int lockSet;

        private int urlMap;

        private byte[] parentMessage;

        private int outputInitialized;

        private TiffCompression userDataLength;

        private int variableAvailable;

        private int windowID;

        private byte[] managerPosition;

        /// <summary>
        /// Each argument after the first goes, in order, into the field declared one place earlier
        /// than its parameter name.
        /// </summary>
        internal SolutionEditor(TiffCompression addressPosition, int activeWrapper, int activeSyncObject, int previousValues,
            List<byte[]> handlerLength, int outputCache)
        {
            this.userDataLength = addressPosition;
            this.addressPosition = activeWrapper;
            this.activeWrapper = activeSyncObject;
            this.activeSyncObject = previousValues;
            this.previousValues = handlerLength;
            this.handlerLength = outputCache;
            this.optionsList = false;

            // Integer division of the value plus 7 rounds up to whole bytes: 10 gives 17/8 = 2, 8
            // gives 15/8 = 1, and 0 gives 0.
            this.outputCache = ((activeWrapper + 7) / 8);
        }
    }
}

using System.Collections.Generic;
using System.Security.Cryptography;
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.Render.NetStandard
{
    internal partial class AspectAttribute : AspectQueue
    { 
        /// <summary>
        /// Static fields are shared by every instance of this class, so anything written here is
        /// seen by all users at once. Each starts as null until assigned, and readers must not
        /// assume it is filled.
        /// </summary>
        private static System.Collections.Generic.Dictionary<string, int> managerHandle;
        private static int[] filterDisposed;
        private static byte[][] nameToken;
        private static System.Collections.Generic.Dictionary<string, int> colorCollection;
        private static int[] lastGenerator;
        private static byte[][] urlPosition;
        private static System.Collections.Generic.Dictionary<string, int> variableList;
        private static int[] timerHeader;
        private static byte[][] lastUserData;
        private static System.Collections.Generic.Dictionary<string, int> previousOptions;
        private static int[] lockPosition;
        private static byte[][] activeFilter;
        /// <summary>
        /// This jagged array's inner arrays may each have a different length, or be null.
        /// </summary>
        private static string[][] childReason;

        /// <summary>
        /// Unlike the static tables, these three fields belong to one instance. Each object keeps
        /// its own set, and changing them affects no other instance.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, int> optionsCollection;
        private byte[][] idInstance;
        private Mivoza.Pdf.Graphics.Fonts.Otf.OtfEncodingRecordTable[] generatorID;

        private static System.Collections.Generic.Dictionary<string, int> nodeAvailable;
        private static int[] pathLength;
        private static byte[][] messageInitialized;
        private static System.Collections.Generic.Dictionary<string, int> activePropStore;
        private static int[] categorySet;
        private static byte[][] wrapperID;
        private static System.Collections.Generic.Dictionary<string, int> parentLog;
        private static int[] propStoreMap;
        private static byte[][] variableCount;
        private static System.Collections.Generic.Dictionary<string, int> sessionHandle;
        private static int[] wrapperMap;
        private static byte[][] previousCancel;
        private static System.Collections.Generic.Dictionary<string, int> variableCache;
        private static int[] propStoreEnabled;
        private static byte[][] rootOutput;
        private static System.Collections.Generic.Dictionary<string, int> parentTimer;
        private static int[] lockList;
        private static byte[][] windowPosition;
        private static System.Collections.Generic.Dictionary<string, int> nodeCollection;
        private static int[] namesID;
        private static byte[][] filterHandle;
        private static System.Collections.Generic.Dictionary<string, int> versionCollection;
        private static int[] wrapperInitialized;
        private static byte[][] firstPath;
        private static System.Collections.Generic.Dictionary<string, int> windowLength;
        private static int[] versionInstance;
        private static byte[][] lastReason;
        private static System.Collections.Generic.Dictionary<string, int> previousFilter;
        private static int[] colorHandle;
        private static byte[][] nextLine;
    }
}

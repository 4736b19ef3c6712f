/*
 * Plain holder for the fixed header that ServerEventArgs.ReadFontHeader reads field by field, with
 * the declaration order here matching the read order. LoadMetrics uses only a few fields: the
 * three offsets to the name, width table and extended metrics blocks, the first and last codes,
 * the ascent, the pitch flags and the two width fields it compares for fixed pitch.
 */
namespace Mivoza.Pdf.NetStandard
{

    /// <summary>
    /// Holds the font header values read from a font metrics stream.
    /// </summary>
    internal class PcitureLayout
    {
        #region Global Variables

        internal ushort captionHandle;

        /// <summary>
        /// Declared ulong but filled by ReadUInt32, like every other ulong field here.
        /// </summary>
        internal ulong lastColor;

        /// <summary>
        /// Filled with 60 raw bytes read in a single call.
        /// </summary>
        internal byte[] filterSet;

        internal ushort userDataCollection;

        internal ushort line;

        internal ushort childWindow;

        internal ushort lineDisposed;

        /// <summary>
        /// Ascent of the font.
        /// </summary>
        internal ushort syncObjectMap;

        internal ushort childFilter;

        internal ushort windowSet;

        internal byte firstFilter;

        internal byte currentCategory;

        internal byte filterLength;

        internal ushort firstManager;

        internal byte idList;

        internal ushort previousLock;

        internal ushort generatorID;

        /// <summary>
        /// Pitch flags.
        /// </summary>
        internal byte nextUserData;

        /// <summary>
        /// Average character width.
        /// </summary>
        internal ushort childCaption;

        /// <summary>
        /// Maximum character width.
        /// </summary>
        internal ushort captionInstance;

        /// <summary>
        /// First character code.
        /// </summary>
        internal byte addressList;

        /// <summary>
        /// Last character code.
        /// </summary>
        internal byte nodeMap;

        internal byte pathAvailable;

        internal byte childCancel;

        internal ushort uriToken;

        internal ulong messageLength;

        internal ulong queryPosition;

        internal ulong syncObjectToken;

        internal ulong pathToken;

        internal ushort logMap;

        /// <summary>
        /// Position of the extended metrics.
        /// </summary>
        internal ulong currentUrl;

        /// <summary>
        /// Position of the character width table.
        /// </summary>
        internal ulong lineToken;

        internal ulong parentOutput;

        internal ulong currentNode;

        internal ulong valuesPosition;

        /// <summary>
        /// Position of the font name.
        /// </summary>
        internal ulong nextMessage;
        #endregion
    }
}

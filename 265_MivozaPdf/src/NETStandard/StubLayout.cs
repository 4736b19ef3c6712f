/*
 * Plain holder for the extended metrics block that ServerEventArgs.ReadExtendedMetrics fills in
 * declaration order. LoadMetrics reads its cap height, x height, descent and slant.
 */
namespace Mivoza.Pdf.NetStandard
{

    /// <summary>
    /// Holds the extended font metrics read from a font metrics stream.
    /// </summary>
    internal class StubLayout
    {
        #region Global Variables

        internal ushort captionHandle;

        /// <summary>
        /// Filled with a 12-byte raw block read in a single call.
        /// </summary>
        internal byte[] lastColor;

        /// <summary>
        /// Cap height.
        /// </summary>
        internal ushort filterSet;

        /// <summary>
        /// X height.
        /// </summary>
        internal ushort userDataCollection;

        internal ushort line;

        /// <summary>
        /// Descent.
        /// </summary>
        internal ushort childWindow;

        /// <summary>
        /// Slant in tenths of a degree.
        /// </summary>
        internal short lineDisposed;

        /// <summary>
        /// This field and all fields after it are read as signed values.
        /// </summary>
        internal short syncObjectMap;

        internal short childFilter;

        internal short windowSet;

        internal short firstFilter;

        internal short currentCategory;

        internal short filterLength;
        #endregion
    }
}

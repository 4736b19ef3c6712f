/*
 * Base type for every substitution subtable. Lookups hold arrays of it and call its two virtual
 * methods without knowing the concrete type. Subclasses override one or both methods; the defaults
 * return -1 for a single glyph and null for an array, whatever the argument.
 */
namespace Mivoza.Pdf.NETStandard
{
    using Pdf.Graphics.Fonts.Otf;

    /// <summary>
    /// Base class for tables that represent sub tables in particular type of a look up.
    /// </summary>
    internal class SolutionService : OtfTable
    {
        #region Construction

        /// <summary>
        /// Constructor.
        /// </summary>
        public SolutionService()
        {
        }

        #endregion

        #region Internal methods

        /// <summary>
        /// Process single substitution method.
        /// This is an abstract base method that needs to be overridden by a child to load particular table type.
        /// </summary>
        /// <param name="addressPosition">Characters to be processed.</param>
        internal virtual int DisableReference(int addressPosition)
        {
            return -1;
        }

        /// <summary>
        /// Process multiple substitution method.
        /// This is an abstract base method that needs to be overridden by a child to load particular table type.
        /// </summary>
        /// <param name="addressPosition">Characters to be processed.</param>
        internal virtual ushort[] ConnectPane(params ushort[] addressPosition)
        {
            return null;
        }
        #endregion
    }
}

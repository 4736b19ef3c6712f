using System.Collections.Generic;
using System.ComponentModel;

namespace Mivoza.Pdf.Rendering.Core.Fonts
{
    /// <summary>
    /// Represents glyph definition.
    /// </summary>

    [EditorBrowsable(EditorBrowsableState.Never)]
    public partial class GlyphDefinition
    {
        /// <summary>
        /// Holds the glyph outline as drawing paths. The list is created once in the constructor
        /// and never replaced, so it is never null.
        /// </summary>
        private List<GraphicPath> paths;

        /// <summary>
        /// Initializes instance of the current class.
        /// </summary>

        [EditorBrowsable(EditorBrowsableState.Never)]
        public GlyphDefinition()
        {
            paths = new List<GraphicPath>();
        }


        /// <summary>
        /// Returns the live list, not a copy, so callers inside the assembly build the outline by
        /// adding paths to it directly.
        /// </summary>
        internal List<GraphicPath> Paths
        {
            get { return paths; }
        }
    }
}

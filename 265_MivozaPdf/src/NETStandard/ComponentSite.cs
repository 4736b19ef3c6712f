/*
 * Base for substitution subtables: QuotePlugin returns -1 and SearchConnection returns null unless
 * a subclass overrides them.
 */
using Mivoza.Pdf.Graphics.Fonts.Otf;

namespace Mivoza.Pdf.NetStandard {
	/// <summary>
	/// Lookup.
	/// </summary>
	internal class ComponentSite : OtfTable {

		/// <summary>
		/// Constructor.
		/// </summary>
		public ComponentSite()
			: base() {
		}

		internal virtual int QuotePlugin(int glyph) {
			return -1;
		}

		internal virtual ushort[] SearchConnection(params ushort[] glyphs) {
			return null;
		}
	}
}

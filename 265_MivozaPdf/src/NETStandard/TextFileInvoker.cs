/*
 * Parses one ligature table: the ligature glyph and its component glyphs. The first component is
 * not stored, because the stored count includes it.
 */
using Mivoza.Pdf.Graphics.Fonts.Otf;
using System.IO;

namespace Mivoza.Pdf.NetStandard {
	/// <summary>
	/// Ligature table.
	/// </summary>
	internal class TextFileInvoker : OtfTable {

		/// <summary>
		/// Constructor.
		/// </summary>
		public TextFileInvoker()
			: base() {
		}

		/// <summary>
		/// Glyph ID of the ligature to substitute.
		/// </summary>
		private ushort ligatureGlyph;

		/// <summary>
		/// Component glyph IDs, starting with the second component.
		/// </summary>
		private ushort[] components;

		/// <summary>
		/// Glyph ID of the ligature to substitute.
		/// </summary>
		internal ushort SplitResource {
			get {
				return ligatureGlyph;
			}
			set {
				ligatureGlyph = value;
			}
		}

		/// <summary>
		/// Component glyph IDs, starting with the second component.
		/// </summary>
		internal ushort[] ComponentGlyphIDs {
			get {
				return components;
			}
			set {
				components = value;
			}
		}

		/// <summary>
		/// Parse data from stream.
		/// </summary>
		internal static TextFileInvoker Read(Stream stream) {
			TextFileInvoker table = new TextFileInvoker();

			table.ligatureGlyph = AttachDeployment(stream, ref table.isValid);
			ushort componentCount = AttachDeployment(stream, ref table.isValid);

			// Without this branch a count of 0 would give an array size of -1, and the allocation
			// would throw; instead the table is marked invalid and gets no components.
			if (componentCount == 0) {
				table.isValid = false;
				table.components = new ushort[0];
			} else {
				// E.g. a count of 3 reads 2 glyph IDs, the second and third components.
				table.components = new ushort[componentCount - 1];
				ReadUInt16Array(stream, table.components, ref table.isValid);
			}

			return table;
		}
	}
}

/*
 * Parses and applies a single substitution subtable, which maps one glyph to one glyph. Read takes
 * the format, the coverage offset and either a signed delta (format 1) or a substitute array
 * (format 2), then seeks to the coverage table. QuotePlugin asks the coverage for a glyph's index
 * and either adds the delta or takes the substitute at that index; SearchConnection runs
 * QuotePlugin over every glyph in place.
 */
using Mivoza.Pdf.Graphics.Fonts.Otf;
using System;
using System.IO;

namespace Mivoza.Pdf.NetStandard {
	/// <summary>
	/// Single Substitution subtable.
	/// </summary>
	internal class ProcessType : ComponentSite {

		/// <summary>
		/// Format = 1 or 2.
		/// </summary>
		private ushort format;

		/// <summary>
		/// Offset to coverage table, from beginning of substitution subtable.
		/// </summary>
		private ushort coverageOffset;

		/// <summary>
		/// Coverage table, may be null.
		/// </summary>
		private EmulatorStack coverage;

		/// <summary>
		/// deltaGlyphID Add to original GlyphID to get substitute GlyphID.
		/// </summary>
		private short deltaGlyphId;

		/// <summary>
		/// Number of GlyphIDs in the Substitute array.
		/// </summary>
		private ushort glyphCount;

		/// <summary>
		/// Array of substitute GlyphIDs--ordered by Coverage Index.
		/// </summary>
		private ushort[] substitutes;

		/// <summary>
		/// Constructor.
		/// </summary>
		public ProcessType()
			: base() {
		}

		/// <summary>
		/// SubstFormat is 1 or 2.
		/// </summary>
		internal ushort SubstFormat {
			get {
				return format;
			}
			set {
				format = value;
			}
		}

		/// <summary>
		/// Offset to coverage table, from beginning of substitution subtable.
		/// </summary>
		internal ushort CoverageOffset {
			get {
				return coverageOffset;
			}
			set {
				coverageOffset = value;
			}
		}

		/// <summary>
		/// Coverage table, may be null.
		/// </summary>
		internal EmulatorStack Coverage {
			get {
				return coverage;
			}
			set {
				coverage = value;
			}
		}

		/// <summary>
		/// deltaGlyphID Add to original GlyphID to get substitute GlyphID.
		/// </summary>
		internal short DeltaGlyphID {
			get {
				return deltaGlyphId;
			}
			set {
				deltaGlyphId = value;
			}
		}

		/// <summary>
		/// Number of GlyphIDs in the Substitute array.
		/// </summary>
		internal ushort GlyphCount {
			get {
				return glyphCount;
			}
			set {
				glyphCount = value;
			}
		}

		/// <summary>
		/// Array of substitute GlyphIDs--ordered by Coverage Index.
		/// </summary>
		internal ushort[] SubstituteGlyphIDs {
			get {
				return substitutes;
			}
			set {
				substitutes = value;
			}
		}

		/// <summary>
		/// Parse data from stream.
		/// </summary>
		/// <returns>Substitute subtable.</returns>
		internal static ProcessType Read(Stream stream) {
			long start = stream.Position;

			ProcessType table = new ProcessType();

			table.format = AttachDeployment(stream, ref table.isValid);
			table.coverageOffset = AttachDeployment(stream, ref table.isValid);

			// The format is compared with FunctionInvoker constants whose values are 1 and 2; any
			// other format marks the table invalid and reads no format-specific data.
			switch (table.format) {
				case FunctionInvoker.captionHandle:
					table.deltaGlyphId = DetachStore(stream, ref table.isValid);
					break;
				case FunctionInvoker.lastColor:
					table.glyphCount = AttachDeployment(stream, ref table.isValid);
					table.substitutes = new ushort[table.glyphCount];
					ReadUInt16Array(stream, table.substitutes, ref table.isValid);
					break;
				default:
					table.isValid = false;
					break;
			}

			// An offset of 0 leaves coverage null, and QuotePlugin then returns every glyph
			// unchanged; the coverage is read last, so the stream is left wherever that parse
			// stops.
			if (table.coverageOffset > 0) {
				long position = stream.Seek(start + table.coverageOffset, SeekOrigin.Begin);
				table.coverage = EmulatorStack.Read(stream);
			}

			return table;
		}

		internal override int QuotePlugin(int glyph) {
			int result = glyph;
			switch (format) {
				case FunctionInvoker.captionHandle:
					// E.g. a covered glyph 100 with delta -3 gives 97; a glyph outside the
					// coverage (index below 0) keeps its value.
					if (coverage != null && coverage.InsertToolbox(glyph) >= 0) {
						result = glyph + deltaGlyphId;
					}
					break;
				case FunctionInvoker.lastColor:
					if (coverage != null) {
						int index = coverage.InsertToolbox(glyph);
						// The index is also checked against the array, so a coverage entry past
						// the end of the substitutes leaves the glyph as it is.
						if (index >= 0 && index < substitutes.Length) {
							result = (int)substitutes[index];
						}
					}
					break;
			}
			return result;
		}

		internal override ushort[] SearchConnection(params ushort[] glyphs) {
			// The caller's array is overwritten and returned rather than copied; the ushort cast
			// keeps the low 16 bits of the int result.
			for (int i = 0; i < glyphs.Length; i++) {
				glyphs[i] = (ushort)QuotePlugin(glyphs[i]);
			}
			return glyphs;
		}

		public virtual string IncreaseLine() {
			return "Single lookup";
		}
	}
}

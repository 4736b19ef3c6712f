/*
 * Parses and applies a multiple substitution subtable, which replaces one covered glyph with a
 * sequence of glyphs. Read takes the format, the coverage offset and the sequence offsets in one
 * pass, then seeks to the coverage table and to each sequence. SearchConnection looks up each
 * glyph's coverage index and swaps in the sequence at that index.
 */
using Mivoza.Pdf.Graphics.Fonts.Otf;
using System.Collections.Generic;
using System.IO;

namespace Mivoza.Pdf.NetStandard {
	/// <summary>
	/// Multiple Substitution subtable.
	/// </summary>
	internal class SelectionSite : ComponentSite {
		/// <summary>
		/// SubstFormat is 1.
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
		/// Substitute glyph sequences, ordered by coverage index.
		/// </summary>
		private ushort[][] sequences;

		/// <summary>
		/// Constructor.
		/// </summary>
		public SelectionSite()
			: base() {
		}

		/// <summary>
		/// SubstFormat is 1.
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
		/// Substitute glyph sequences, ordered by coverage index.
		/// </summary>
		internal ushort[][] ShowQueue {
			get {
				return sequences;
			}
			set {
				sequences = value;
			}
		}

		/// <summary>
		/// Parse data from stream.
		/// </summary>
		internal static SelectionSite Read(Stream stream) {
			long start = stream.Position;
			SelectionSite table = new SelectionSite();

			table.format = AttachDeployment(stream, ref table.isValid);
			table.coverageOffset = AttachDeployment(stream, ref table.isValid);

			ushort sequenceCount = AttachDeployment(stream, ref table.isValid);
			// All sequence offsets are read before any seek, since seeking to the coverage and the
			// sequences moves the stream away from the header.
			ushort[] sequenceOffsets = new ushort[sequenceCount];
			ReadUInt16Array(stream, sequenceOffsets, ref table.isValid);

			if (table.coverageOffset > 0) {
				long position = stream.Seek(start + table.coverageOffset, SeekOrigin.Begin);
				table.coverage = EmulatorStack.Read(stream);
			}

			table.sequences = new ushort[sequenceCount][];
			for (int i = 0; i < sequenceCount; i++) {
				// Each sequence is a glyph count followed by that many glyph IDs at start plus its
				// offset; a count of 0 gives an empty sequence.
				long sequencePosition = stream.Seek(start + sequenceOffsets[i], SeekOrigin.Begin);

				ushort glyphCount = AttachDeployment(stream, ref table.isValid);
				table.sequences[i] = new ushort[glyphCount];
				ReadUInt16Array(stream, table.sequences[i], ref table.isValid);
			}
			return table;
		}

		internal override ushort[] SearchConnection(params ushort[] glyphs) {
			if (coverage != null) {
				// E.g. input [10, 20], with 10 at coverage index 0 and sequence [11, 12], gives
				// [11, 12, 20]; an empty sequence removes its glyph, and without coverage the
				// input array is returned as is.
				List<ushort> result = new List<ushort>();
				for (int i = 0; i < glyphs.Length; i++) {
					int index = coverage.InsertToolbox(glyphs[i]);
					// Glyphs outside the coverage or past the end of the sequence array are copied
					// through unchanged.
					if (index >= 0 && index < sequences.Length) {
						result.AddRange(sequences[index]);
					} else {
						result.Add(glyphs[i]);
					}
				}
				glyphs = result.ToArray();
			}
			return glyphs;
		}

		public virtual string IncreaseLine() {
			return "Multiple lookup";
		}
	}
}

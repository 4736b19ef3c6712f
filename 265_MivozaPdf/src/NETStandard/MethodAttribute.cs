/*
 * Parses a lookup list: a count, offsets relative to the list start, then each lookup at its
 * offset. The context that is given picks the parser: substitution data wins and produces
 * SelectionCollection lookups, otherwise positioning data goes to FormContext.Read.
 */
using Mivoza.Pdf.Graphics.Fonts.Otf;
using System.IO;

namespace Mivoza.Pdf.NetStandard {
	/// <summary>
	/// Lookup list.
	/// </summary>
	internal class MethodAttribute : OtfTable {

		/// <summary>
		/// LookupCount Number of lookups in the list.
		/// </summary>
		private ushort lookupCount;

		/// <summary>
		/// Offsets to the lookup tables.
		/// </summary>
		private ushort[] lookupOffsets;

		/// <summary>
		/// Multiple lookups.
		/// </summary>
		private BitmapResolver[] lookups;

		/// <summary>
		/// Constructor.
		/// </summary>
		internal MethodAttribute()
			: base() {
		}

		/// <summary>
		/// LookupCount Number of lookups in the list.
		/// </summary>
		internal ushort LookupCount {
			get {
				return lookupCount;
			}
			set {
				lookupCount = value;
			}
		}

		/// <summary>
		/// Offsets to the lookup tables.
		/// </summary>
		internal ushort[] LookupOffsets {
			get {
				return lookupOffsets;
			}
			set {
				lookupOffsets = value;
			}
		}

		/// <summary>
		/// Multiple lookups.
		/// </summary>
		internal BitmapResolver[] Lookups {
			get {
				return lookups;
			}
			set {
				lookups = value;
			}
		}

		/// <summary>
		/// Parse data from stream.
		/// </summary>
		internal static new MethodAttribute RegisterPage(Stream stream, int length, SolutionSet substitutionData, ClientConverter positioningData) {
			long start = stream.Position;

			MethodAttribute list = new MethodAttribute();

			if (length > 0) {
				list.IsValid = (start + length <= stream.Length);
			}
			list.lookupCount = AttachDeployment(stream, ref list.isValid);
			list.lookupOffsets = new ushort[list.lookupCount];
			ReadUInt16Array(stream, list.lookupOffsets, ref list.isValid);
			// Allocated before the branches, so when both contexts are null the array keeps one
			// null entry per offset.
			list.lookups = new BitmapResolver[list.lookupCount];

			if (substitutionData != null) {
				for (int i = 0; i < list.lookupCount; i++) {
					// E.g. a list starting at 1000 with offset 12 parses its lookup at 1012; the
					// position is not restored, so after the loop the stream sits wherever the
					// last lookup parse left it.
					long position = stream.Seek(start + list.lookupOffsets[i], SeekOrigin.Begin);
					list.lookups[i] = SelectionCollection.RegisterPage(stream, 0, substitutionData);
				}
			} else if (positioningData != null) {
				for (int i = 0; i < list.lookupCount; i++) {
					long position = stream.Seek(start + list.lookupOffsets[i], SeekOrigin.Begin);
					list.lookups[i] = FormContext.Read(stream, 0, positioningData);
				}
			}

			return list;
		}
	}
}

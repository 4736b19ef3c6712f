/*
 * Parses a substitution lookup and its subtables, and applies them to glyphs. RegisterPage fills
 * the inherited header with EnableView, then seeks to each subtable offset and builds the parser
 * for the lookup type, which is the same for every subtable. QuotePlugin and SearchConnection pass
 * glyphs through the non-null subtables in order, each one's output feeding the next.
 */
using System;
using System.IO;

namespace Mivoza.Pdf.NetStandard {
	/// <summary>
	/// GSUB lookup with its substitution subtables.
	/// </summary>
	internal class SelectionCollection : BitmapResolver {
		/// <summary>
		/// Substitution subtables.
		/// </summary>
		private ComponentSite[] subtables;

		/// <summary>
		/// Constructor.
		/// </summary>
		internal SelectionCollection()
			: base() {
		}

		/// <summary>
		/// Substitution subtables.
		/// </summary>
		internal ComponentSite[] SubTables {
			get {
				return subtables;
			}
		}

		/// <summary>
		/// Parse data from stream.
		/// </summary>
		internal static new SelectionCollection RegisterPage(Stream stream, int length, SolutionSet context) {
			long start = stream.Position;
			SelectionCollection lookup = new SelectionCollection();

			if (length > 0) {
				lookup.IsValid = (start + length <= stream.Length);
			}

			BitmapResolver.EnableView(lookup, stream);

			// One slot per offset; a slot stays null when the type has no parser here, and the
			// apply loops skip null slots.
			lookup.subtables = new ComponentSite[lookup.managerPosition.Length];

			for (int i = 0; i < lookup.managerPosition.Length; i++) {
				// Offsets count from the start of the lookup; e.g. start 500 and offset 8 read the
				// subtable at 508.
				long position = stream.Seek(start + lookup.managerPosition[i], SeekOrigin.Begin);
				ushort lookupType = lookup.pathList;
				switch (lookupType) {
					// Type 8 subtables are skipped and left null.
					case FunctionInvoker.syncObjectMap:
						continue;
					case FunctionInvoker.captionHandle:
						lookup.subtables[i] = ProcessType.Read(stream);
						break;
					case FunctionInvoker.lastColor:
						lookup.subtables[i] = SelectionSite.Read(stream);
						break;
					case FunctionInvoker.filterSet:
						lookup.subtables[i] = DiskQueue.RegisterPage(stream);
						break;
					case FunctionInvoker.userDataCollection:
						lookup.subtables[i] = AssemblyDictionary.Read(stream);
						break;
					case FunctionInvoker.line:
						lookup.subtables[i] = MemoryConverter.Read(stream, context);
						break;
					case FunctionInvoker.childWindow:
						lookup.subtables[i] = IconService.RegisterPage(stream, context);
						break;
					case FunctionInvoker.lineDisposed:
						// A type 7 subtable wraps another type; RegistryResolver reads that type
						// and returns the wrapped subtable, and the reported type is not kept.
						ushort extensionType;
						lookup.subtables[i] = RegistryResolver.Read(stream, context, out extensionType);
						break;
				}
			}

			return lookup;
		}

		internal int QuotePlugin(int glyph) {
			int point = glyph;
			// E.g. two single subtables with deltas +1 then +2 turn glyph 10 into 11 and then 13.
			for (int i = 0; i < subtables.Length; i++) {
				if (subtables[i] != null)
					point = subtables[i].QuotePlugin(point);
			}
			return point;
		}

		internal ushort[] SearchConnection(ushort[] glyphs) {
			ushort[] result = glyphs;
			for (int i = 0; i < subtables.Length; i++) {
				if (subtables[i] != null)
					result = subtables[i].SearchConnection(result);
			}
			return result;
		}

		public virtual string IncreaseLine() {
			string info = "Unknown lookup type";
			switch (pathList) {
				case 1:
					info = "Single";
					break;
				case 2:
					info = "Multiple";
					break;
				case 3:
					info = "Alternate";
					break;
				case 4:
					info = "Ligature";
					break;
				case 5:
					info = "Context";
					break;
				case 6:
					info = "ChainingContext";
					break;
				case 7:
					info = "ExtensionSubstitution";
					break;
				case 8:
					info = "ReverseChainingContextSingle";
					break;
			}
			return info;
		}
	}
}

/*
 * Holds the header of a lookup table: its type, flags, subtable offsets and optional mark
 * filtering set. EnableView is static and takes an existing instance, so a subclass such as
 * SelectionCollection can create its own object, fill these protected fields from the stream, and
 * then use the type and offsets to parse the subtables.
 */
using System;
using Mivoza.Pdf.Graphics.Fonts.Otf;
using System.IO;

namespace Mivoza.Pdf.NetStandard {
	/// <summary>
	/// Lookup.
	/// </summary>
	internal class BitmapResolver : OtfTable {

		/// <summary>
		/// LookupType Different enumerations for GSUB.
		/// </summary>
		protected ushort pathList;

		/// <summary>
		/// LookupFlag Lookup qualifiers.
		/// </summary>
		protected QueueAttribute syncObjectCount;

		/// <summary>
		/// SubTableCount Number of subtables for this lookup.
		/// </summary>
		protected ushort currentName;

		/// <summary>
		/// SubTable[] Array of offsets to SubTables-from beginning of Lookup table.
		/// </summary>
		protected ushort[] managerPosition;

		/// <summary>
		/// MarkFilteringSet. Index (base 0) into GDEF mark glyph sets structure.  This field is only  present if 0x0010 bit is set in LookupFlag.
		/// </summary>
		protected ushort handlerCount;

		/// <summary>
		/// Constructor.
		/// </summary>
		internal BitmapResolver()
			: base() {
		}

		/// <summary>
		/// LookupType Different enumerations for GSUB.
		/// </summary>
		internal ushort LookupType {
			get {
				return pathList;
			}
			set {
				pathList = value;
			}
		}

		/// <summary>
		/// LookupFlag Lookup qualifiers.
		/// </summary>
		internal QueueAttribute LookupFlag {
			get {
				return syncObjectCount;
			}
			set {
				syncObjectCount = value;
			}
		}

		/// <summary>
		/// SubTableCount Number of subtables for this lookup.
		/// </summary>
		internal ushort SubTableCount {
			get {
				return currentName;
			}
			set {
				currentName = value;
			}
		}

		/// <summary>
		/// SubTable[] Array of offsets to SubTables-from beginning of Lookup table.
		/// </summary>
		internal ushort[] SubTableOffsets {
			get {
				return managerPosition;
			}
			set {
				managerPosition = value;
			}
		}

		/// <summary>
		/// MarkFilteringSet. Index (base 0) into GDEF mark glyph sets structure.  This field is only  present if 0x0010 bit is set in LookupFlag.
		/// </summary>
		internal ushort MarkFilteringSet {
			get {
				return handlerCount;
			}
			set {
				handlerCount = value;
			}
		}

		/// <summary>
		/// Parse data from stream.
		/// </summary>
		internal static void EnableView(BitmapResolver lookup, Stream stream) {
			// Fields are read in table order from the current position, which must be the start of
			// the lookup; the same validity flag is passed by reference to every read.
			lookup.pathList = AttachDeployment(stream, ref lookup.isValid);
			lookup.syncObjectCount = (QueueAttribute)AttachDeployment(stream, ref lookup.isValid);
			lookup.currentName = AttachDeployment(stream, ref lookup.isValid);
			// The offsets array is sized from the count just read, so a count of 0 gives an empty
			// array and the subtable loops of callers do nothing.
			lookup.managerPosition = new ushort[lookup.currentName];
			ReadUInt16Array(stream, lookup.managerPosition, ref lookup.isValid);

			// The mark filtering set is read only when the QueueAttribute.line bit is set;
			// otherwise handlerCount keeps 0 and reading stops right after the offsets.
			if ((lookup.LookupFlag & QueueAttribute.line) == QueueAttribute.line) {
				lookup.handlerCount = AttachDeployment(stream, ref lookup.isValid);
			}
		}
	}
}

/*
 * Parses a feature table: the feature parameters offset, a lookup count and that many lookup
 * indices, read in order from the current position. AspectStream calls it after seeking to the
 * table.
 */
using System;
using Mivoza.Pdf.Graphics.Fonts.Otf;
using System.IO;

namespace Mivoza.Pdf.NetStandard {
	/// <summary>
	/// Feature table.
	/// </summary>
	internal class StoreInvoker : OtfTable {

		/// <summary>
		/// FeatureParams Offset from beginning of Feature table to FeatureParams, which is used by some Tag features.  Null if not defined. Not used.
		/// </summary>
		private ushort featureParams;

		/// <summary>
		/// LookupCount Number of lookups for this feature.
		/// </summary>
		private ushort lookupCount;

		/// <summary>
		/// LookupListIndex Array of indices into the LookupList-zero-based. 
		/// </summary>
		private ushort[] lookupIndices;

		/// <summary>
		/// Constructor.
		/// </summary>
		internal StoreInvoker()
			: base() {
		}

		/// <summary>
		/// FeatureParams Offset from beginning of Feature table to FeatureParams, which is used by some Tag features.  Null if not defined. Not used.
		/// </summary>
		internal ushort FeatureParams {
			get {
				return featureParams;
			}
			set {
				featureParams = value;
			}
		}

		/// <summary>
		/// LookupCount Number of lookups for this feature.
		/// </summary>
		internal ushort ToggleControl {
			get {
				return lookupCount;
			}
			set {
				lookupCount = value;
			}
		}

		/// <summary>
		/// LookupListIndex Array of indices into the LookupList-zero-based. 
		/// </summary>
		internal ushort[] LookupListIndices {
			get {
				return lookupIndices;
			}
			set {
				lookupIndices = value;
			}
		}

		/// <summary>
		/// Parse data from stream.
		/// </summary>
		internal static new StoreInvoker RegisterPage(Stream stream, int length) {
			long start = stream.Position;

			StoreInvoker feature = new StoreInvoker();

			// A positive length checks that the table fits in the stream; AspectStream passes 0,
			// so no check is made there.
			if (length > 0) {
				feature.IsValid = (start + length <= stream.Length);
			}
			feature.featureParams = AttachDeployment(stream, ref feature.isValid);
			feature.lookupCount = AttachDeployment(stream, ref feature.isValid);
			// The array is sized from the count, so a count of 0 gives an empty array and reading
			// stops after the count.
			feature.lookupIndices = new ushort[feature.lookupCount];
			ReadUInt16Array(stream, feature.lookupIndices, ref feature.isValid);

			return feature;
		}
	}
}

/*
 * Parses a feature list: a count followed by that many feature records, each handed to
 * AspectStream with the list start as the base for its offset. Only records whose features are
 * selected are kept, so the resulting list can be shorter than FeatureCount.
 */
using System.Collections.Generic;
using Mivoza.Pdf.Graphics.Fonts.Otf;
using System.IO;

namespace Mivoza.Pdf.NetStandard {
	/// <summary>
	/// FeatureList - lists all features in the GPOS/GSUB subtables and pointers to the lookups that use them.
	/// </summary>
	internal class DialogLayout : OtfTable {

		/// <summary>
		/// FeatureCount Number of FeatureRecords in this table.
		/// </summary>
		private ushort featureCount;

		/// <summary>
		/// Features index.
		/// </summary>
		private List<AspectStream> features;

		/// <summary>
		/// Constructor.
		/// </summary>
		internal DialogLayout()
			: base() {
		}

		/// <summary>
		/// FeatureCount Number of FeatureRecords in this table.
		/// </summary>
		internal ushort FeatureCount {
			get {
				return featureCount;
			}
			set {
				featureCount = value;
			}
		}

		/// <summary>
		/// Features index.
		/// </summary>
		internal List<AspectStream> ToggleTextFile {
			get {
				return features;
			}
			set {
				features = value;
			}
		}

		/// <summary>
		/// Parse data from stream, keeping only the selected features.
		/// </summary>
		internal static new DialogLayout RegisterPage(Stream stream, int length, PathStack selectedFeatures) {
			long start = stream.Position;

			DialogLayout list = new DialogLayout();

			if (length > 0) {
				list.IsValid = (start + length <= stream.Length);
			}
			list.featureCount = AttachDeployment(stream, ref list.isValid);
			list.features = new List<AspectStream>();
			for (int i = 0; i < list.featureCount; i++) {
				// AspectStream restores the stream position after following an offset, so each
				// pass starts at the next record; a null result marks an unselected feature and is
				// skipped. E.g. a count of 3 with one selected feature leaves one entry.
				AspectStream feature = AspectStream.RegisterPage(stream, 0, start, selectedFeatures);
				if (feature != null) {
					list.features.Add(feature);
				}
			}
			return list;
		}
	}
}

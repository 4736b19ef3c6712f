/*
 * Parses one feature record and keeps it only when its tag is one of eight tags whose matching
 * PathStack flag is set. A kept record follows its offset to the feature table, parses it as a
 * StoreInvoker and puts the stream back, so the caller can read the next record in sequence. An
 * unselected record comes back as null, but the stream has still moved past it.
 */
using Mivoza.Pdf.Graphics.Fonts.Otf;
using System.IO;

namespace Mivoza.Pdf.NetStandard {
	/// <summary>
	/// FeatureRecord - a feature tag and the offset to its feature table.
	/// </summary>
	internal class AspectStream : OtfTable {

		/// <summary>
		/// FeatureTag Four-byte identifier that "describes the features functionality."
		/// </summary>
		private BookmarkSite tag;

		/// <summary>
		/// Offset to a Feature Table, from the beginning of the FeatureList table.
		/// </summary>
		private ushort featureOffset;

		/// <summary>
		/// Feature table.
		/// </summary>
		private StoreInvoker feature;

		/// <summary>
		/// Constructor.
		/// </summary>
		internal AspectStream()
			: base() {
		}

		/// <summary>
		/// FeatureTag Four-byte identifier that "describes the features functionality."
		/// </summary>
		internal BookmarkSite FeatureTag {
			get {
				return tag;
			}
			set {
				tag = value;
			}
		}

		/// <summary>
		/// Offset to a Feature Table, from the beginning of the FeatureList table.
		/// </summary>
		internal ushort FeatureOffset {
			get {
				return featureOffset;
			}
			set {
				featureOffset = value;
			}
		}

		/// <summary>
		/// Feature table.
		/// </summary>
		internal StoreInvoker Feature {
			get {
				return feature;
			}
			set {
				feature = value;
			}
		}

		/// <summary>
		/// Parse data from stream. Returns null when the feature is not selected.
		/// </summary>
		internal static new AspectStream RegisterPage(Stream stream, int length, long listStart, PathStack selectedFeatures) {
			long start = stream.Position;

			AspectStream record = new AspectStream();

			// A positive length checks that the record fits in the stream; DialogLayout passes 0,
			// which skips the check.
			if (length > 0) {
				record.IsValid = (start + length <= stream.Length);
			}
			record.tag = (BookmarkSite)PrintDirectory(stream, ref record.isValid);
			record.featureOffset = AttachDeployment(stream, ref record.isValid);

			// Each tag is paired with one selection flag, so a tag that is not selected, or is not
			// among these eight, drops the record.
			if ((record.tag == BookmarkSite.lastWrapper && selectedFeatures.ConnectGroup) ||
				(record.tag == BookmarkSite.namesSet && selectedFeatures.AttachXmlFile) ||
				(record.tag == BookmarkSite.sessionMap && selectedFeatures.IncreaseControl) ||
				(record.tag == BookmarkSite.versionID && selectedFeatures.CloneDevice) ||
				(record.tag == BookmarkSite.lastFilter && selectedFeatures.QuoteOutline) ||
				(record.tag == BookmarkSite.childMessage && selectedFeatures.DisableEmulator) ||
				(record.tag == BookmarkSite.currentValues && selectedFeatures.AttachContext) ||
				(record.tag == BookmarkSite.rootVariable && selectedFeatures.TestContext)) {
				// Offsets count from the feature list start, not from this record; e.g. listStart
				// 200 and offset 26 parse the feature table at 226.
				long position = stream.Position;
				long featurePosition = stream.Seek(listStart + record.featureOffset, SeekOrigin.Begin);
				record.feature = StoreInvoker.RegisterPage(stream, 0);
				stream.Position = position;
			} else {
				record = null;
			}

			return record;
		}

		public virtual string IncreaseLine() {
			return tag.ToString();
		}
	}
}

/*
 * Progress for the document build stage. The item is created with 100 and 0 as its numeric
 * arguments, and each value is shown as a percentage, so 40 gives "Building Document - 40%".
 */
using PriraTor.Core.Abstractions.Progress;

namespace PriraTor.Core.Documents.Renderers
{
	public class ProgressDocumentBuilderListener : ProgressDocumentRenderListener
	{
		public ProgressDocumentBuilderListener(IItemProgressFactory item_progress_factory)
			: base(item_progress_factory)
		{
		}

		protected override string CompleteEventText() => "Build Document Complete";
		
		protected override ItemProgress CreateItemProgress() => _itemProgressFactory.CreateItemProgress("Building Document ... Please Wait", ProgressEventText(0), 100, 0);

		protected override string ProgressEventText(int progress_value) => $"Building Document - {progress_value}%";
	}
}

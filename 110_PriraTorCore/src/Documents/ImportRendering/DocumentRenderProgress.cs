/*
 * Reports per-page rendering progress to an IProgress sink, then a final 100% report carrying a
 * completion message.
 */
using PriraTor.Progress;

namespace PriraTor.Core.Documents.ImportRendering;

internal class DocumentRenderProgress
{
  private readonly IProgress<ProgressEventArgs> _progress;
  private readonly int _pageCount;

  public DocumentRenderProgress(IProgress<ProgressEventArgs> progress, int page_count)
  {
    _progress = progress;
    _pageCount = page_count;
  }

  public void Update(int page_number)
  {
    // Dividing by page count plus one keeps page reports below 100: with 4 pages, page 4 reports
    // 4/5 × 100 = 80, leaving 100 to Complete.
    var percent_complete = (page_number / (double)(_pageCount + 1)) * 100;
    _progress.Report(new ProgressEventArgs(percent_complete, $"Page {page_number} of {_pageCount}"));
  }

  public void Complete()
  {
    Complete("Render Document Completed");
  }

  public void Complete(string message)
  {
    _progress.Report(new ProgressEventArgs(100, message));
  }
}

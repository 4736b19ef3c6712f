using System;
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.Scanning;

/// <summary>
/// Outcome of one scan batch with its pages and, optionally, scanner identity.
/// </summary>
public class ScanBatchResult
{
	public ScannerResult Result { get; set; }

	public IEnumerable<ScannedPage> Pages { get; private set; }

	public ScannerInfo? ScannerInfo { get; }

	public ScanBatchResult(ScannerResult result, IEnumerable<ScannedPage> pages, ScannerInfo? scanner_info = null)
	{
		ArgumentNullException.ThrowIfNull(pages);

		Result = result;
		Pages = pages;
		ScannerInfo = scanner_info;
	}

	/// <summary>A result with no pages, as a scan that stopped before any page gives.</summary>
	public ScanBatchResult(ScannerResult result) : this(result, Array.Empty<ScannedPage>())
	{
	}
	
	/// <summary>
	/// Enumerates Pages each time it is read; a lazy sequence is re-evaluated.
	/// </summary>
	public int PageCount => Pages?.Count() ?? 0;

	public NodaTime.Duration TimeElapsed
	{
		get
		{
			// Elapsed time is first to last page capture, so a single page gives zero.
			if (Pages != null && Pages.Any())
			{
				var start = Pages.First().Info.CapturedAt;
				var end = Pages.Last().Info.CapturedAt;
				return end - start;
			}

			return NodaTime.Duration.Zero; // Return zero duration if no pages
		}
	}
}

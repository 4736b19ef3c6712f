/*
 * Holds per-page zonal state: the offset, scale, template page, registration point results and a
 * discovery OCR cache. The Scale setter replaces any non-positive axis with 1 and logs a warning.
 * Clone copies the result list and deep-clones the cache so the copy can change them without
 * touching the original.
 */
namespace PriraTor.Kfis.Models;

using Configuration.Models;
using Managers;
using Drawing;
using FluentResults;
using Microsoft.Extensions.Logging;
using Recognition.Text;
using System.Linq;

public class ZonalPageInfo
{
	private readonly ILogger _logger;
	private Point _pageOffset = new();
	private PointF _pageScale = new (1, 1);

	public ZonalPageInfo(ILogger logger)
		{ _logger = logger; }

	public bool OffsetsApplied { get; set; }
	public int OffsetX { get => _pageOffset.X; set => _pageOffset.X = value; }
	public int OffsetY { get => _pageOffset.Y; set => _pageOffset.Y = value; }
	public KfiTemplatePageConfiguration? TemplatePage { get; set; }
	public List<Result<RegoPointMatch>>? RegoPointResults { get; set; }
	/// <summary>
	/// Each failed result maps to Point.Empty, so the list keeps one entry per result in the same
	/// index order. It is null when RegoPointResults is null, and it is rebuilt on every read.
	/// </summary>
	public List<Point>? FoundPoints => RegoPointResults?.Select (p =>
	{
		if (!p.IsSuccess)
			return Point.Empty;
		return p.Value.Area.Location;
	}).ToList ();
	public PointF Scale
	{
		get => _pageScale;
		set
		{
			_pageScale = value;
			SanitisePageScale ();
		}
	}
	/// <summary>
	/// For example, a scale of (0, 2.5) becomes (1, 2.5) with one warning; negative values are
	/// replaced the same way.
	/// </summary>
	private void SanitisePageScale ()
	{
		if (_pageScale.X <= 0)
		{
			_logger.LogWarning ($"Fixing invalid page scale X: {_pageScale.X}");
			_pageScale.X = 1;
		}
		if (_pageScale.Y <= 0)
		{
			_logger.LogWarning ($"Fixing invalid page scale Y: {_pageScale.Y}");
			_pageScale.Y = 1;
		}
	}
	public OcrLineList? DiscoveryOcrCache { get; set; } = null;
	public bool HasRegoException { get; set; } = false;

	public ZonalPageInfo Clone()
	{
		var clone = (ZonalPageInfo)MemberwiseClone ();
		// ToList gives the clone its own list, but the Result items inside it are shared with the
		// original.
		clone.RegoPointResults = RegoPointResults?.ToList();
		clone.DiscoveryOcrCache = DiscoveryOcrCache?.DeepClone ();
		return clone;
	}
}

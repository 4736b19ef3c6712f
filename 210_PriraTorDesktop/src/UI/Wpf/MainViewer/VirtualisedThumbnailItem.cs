/*
 * Bindable state for one row of the virtualised thumbnail list, with every setter going through
 * the ObservableObject helpers so the view sees changes. The presenter creates the item with page
 * numbers and flags, fills ImagePath and ThumbnailAvailable when rendering finishes, and tracks
 * RowLoaded and GeneratorRequest as the list loads and unloads the row.
 */
using PriraTor.Core.Documents.Renderers;
using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Desktop.UI.Wpf.MainViewer;

internal class VirtualisedThumbnailItem : ObservableObject
{
	/// <summary>
	/// One-based position in the batch; the presenter subtracts 1 to index its page list.
	/// </summary>
	private int _batchPageNumber;

	public int BatchPageNumber { get => _batchPageNumber; set => SetValueProperty(ref _batchPageNumber, value); }

	private int _documentPageNumber;

	public int DocumentPageNumber { get => _documentPageNumber; set => SetValueProperty(ref _documentPageNumber, value); }

    private int _documentIndex;

    public int DocumentIndex { get => _documentIndex; set => SetValueProperty(ref _documentIndex, value); }

	private string _pageId = string.Empty;

	public string PageId { get => _pageId; set => SetProperty(ref _pageId, value); }

	private string _documentId = string.Empty;

	public string DocumentId { get => _documentId; set => SetProperty(ref _documentId, value); }

	/// <summary>
	/// Stays empty until the generator's ready callback supplies a non-empty path, and is cleared
	/// again on a size change.
	/// </summary>
	private string _imagePath = string.Empty;

	public string ImagePath { get => _imagePath; set => SetProperty(ref _imagePath, value); }

	private bool _thumbnailAvailable;

	public bool ThumbnailAvailable { get => _thumbnailAvailable; set => SetValueProperty(ref _thumbnailAvailable, value); }

	private bool _isSelected;

	public bool IsSelected { get => _isSelected; set => SetValueProperty(ref _isSelected, value); }
	
	private bool _viewed;

	public bool Viewed { get => _viewed; set => SetValueProperty(ref _viewed, value); }

	private bool _isSeparator;

	public bool IsSeparator { get => _isSeparator; set => SetValueProperty(ref _isSeparator, value); }
	
	private bool _isBatchHeader;

	public bool IsBatchHeader { get => _isBatchHeader; set => SetValueProperty(ref _isBatchHeader, value); }
	
	/// <summary>
	/// True while the list has the row loaded; a size change re-requests thumbnails only for rows
	/// where this is set.
	/// </summary>
	private bool _rowLoaded;

	public bool RowLoaded { get => _rowLoaded; set => SetValueProperty(ref _rowLoaded, value); }
    
    /// <summary>
    /// Latest request sent for this row, kept so it can be cancelled when the row unloads or is
    /// requested again.
    /// </summary>
    public ThumbnailRequest? GeneratorRequest { get; set; }
}

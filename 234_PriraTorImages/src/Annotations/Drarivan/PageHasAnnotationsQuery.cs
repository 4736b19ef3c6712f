/*
 * Reports whether one page of a file carries annotations. Only paths ending in .tif or .tiff, in
 * any letter case, are checked. For those, the page's metadata is read,
 * ImageXAnnotationTagReaderWriter takes out the annotation tag bytes, and
 * ByteDataContainsAnnotationsQuery makes the decision.
 */
using Drarivan.ImagXpressSdk;
using PriraTor.Documents.Abstractions;
using NotateXpressSdk = Drarivan.NotateXpressSdk;

namespace PriraTor.Images.Annotations.Drarivan;

public class PageHasAnnotationsQuery
{
	private readonly ImagXpress _imagxpress;
	private readonly NotateXpressSdk.NotateXpress _notateXpress;
	private readonly IFilePageReference _page;

	public PageHasAnnotationsQuery(ImagXpress imagxpress, NotateXpressSdk.NotateXpress notate_xpress, 
		IFilePageReference page)
	{
		_imagxpress = imagxpress;
		_notateXpress = notate_xpress;
		_page = page; 
	}

	public bool Query()
	{
		if (!IsTiffFile)
			return false;

		// Only the metadata of the referenced page is read, and the image is disposed when Query
		// returns.
		using var image = ImageX.ReadAllMetaData(_imagxpress, _page.Path, _page.PageNumber);
		var annotationData = new ImageXAnnotationTagReaderWriter(image).Read();
		var query = new ByteDataContainsAnnotationsQuery(_notateXpress, annotationData);
			
		return query.Query();
	}
	
	private bool IsTiffFile
	{
		get
		{
			var extension = Path.GetExtension(_page.Path)?.TrimStart('.').ToLowerInvariant();
			return ((extension == "tif") || (extension == "tiff"));
		}
	}
}

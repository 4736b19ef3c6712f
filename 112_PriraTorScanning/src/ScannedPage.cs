/*
 * Creates a page with a new Guid and a file path in the target folder named after that Guid,
 * carrying the given extension.
 */
using System;
using System.IO;
using PriraTor.IO;

namespace PriraTor.Scanning;

public class ScannedPage
{
	public ScannedPageInfo Info { get; }

	public Guid Id { get; }


	public ScannedPage(string target_folder, int page_number, string extension)
	{
		this.Id = Guid.NewGuid();
		// ChangeExtension replaces ".tif", so the final extension is the one passed in.
		string location = Path.ChangeExtension(PathUtil.Combine(target_folder, Id + ".tif"), extension);
		Info = new ScannedPageInfo(page_number, location);
	}
}

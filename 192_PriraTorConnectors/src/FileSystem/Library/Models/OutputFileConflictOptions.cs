using PriraTor.Connectors.FileSystem.Library.Models;

namespace PriraTor.Connectors.FileSystem.Library.Models
{
	/// <summary>
	/// Contains the options for handling a document that already exists in the output folder.
	/// </summary>
	internal enum OutputFileConflictOptions
	{
		/// <summary>
		/// Abort the output operation. NOTE: This will be the same as Skip if processing a bulk export.
		/// </summary>
		Abort,

		/// <summary>
		/// The existing file will be overwritten with the new file
		/// </summary>
		Overwrite,

		/// <summary>
		/// The newly output file will have a sub-version appended to the file name.
		/// </summary>
		SubVersion
	}
}

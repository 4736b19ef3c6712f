/*
 * Describes one entry of a remote listing: its name, size, path and kind.
 */
namespace PriraTor.Connectors.Ftp.Library
{
	public class FtpNode
	{
		public string Name { get; set; }
		public long Size { get; set; }
		public string Path { get; set; }
		public bool IsDirectory { get; set; }
		public bool IsSymbolicLink { get; set; }
		/// <summary>
		/// Taken from Path, not Name, and null for directories and symbolic links.
		/// </summary>
		public string Extension
		{
			get
			{
				if (IsDirectory || IsSymbolicLink)
					return null;

				return System.IO.Path.GetExtension(Path);
			}
		}
	}
}

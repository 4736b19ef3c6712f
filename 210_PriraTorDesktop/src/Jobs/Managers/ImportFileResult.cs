/*
 * Result of a file import; PagesInsertedAtIndex stays -1 until an index is set.
 */
namespace PriraTor.Desktop.Jobs.Managers
{
	internal class ImportFileResult
	{
		public bool Succeeded { get; set; }
		public string ErrorMessage { get; set; }

		public int PagesInsertedAtIndex { get; set; } = -1;
	}
}

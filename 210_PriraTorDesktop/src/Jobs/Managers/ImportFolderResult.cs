/*
 * Result of importing a folder: its source documents, the combine action, and success and
 * user-cancel flags.
 */
using PriraTor.Core.Documents;
using System.Collections.Generic;

namespace PriraTor.Desktop.Jobs.Managers
{
	internal class ImportFolderResult
	{
		public List<InputDocument> SourceDocuments { get; set; }
		public Configuration.Models.CombineFileActions CombineFileAction { get; set; }
		public bool Success { get; set; }
		public bool UserCancelled { get; set; }
	}
}

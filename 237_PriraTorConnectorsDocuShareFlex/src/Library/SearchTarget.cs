using System;

namespace PriraTor.Connectors.DocuShare.Flex.Library;

/// <summary>
/// Flags, so Collection | Document (value 3) searches both kinds.
/// </summary>
[Flags]
public enum SearchTarget
{
	/// <summary>
	/// No target; zero is the empty flag set.
	/// </summary>
	None = 0,

	/// <summary>
	/// DocuShare Flex Collection (Folder).
	/// </summary>
	Collection = 1,

	/// <summary>
	/// DocuShare Flex Document (Files).
	/// </summary>
	Document = 2
}

public enum SearchTypes
{
	Title,

	FileName,

	FileType,

	Content,

	Keywords,

	Owner,

	CreatedTime,

	ModifiedTime,

	Custom,

	Handle,

	Summary
}

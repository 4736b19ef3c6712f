/*
 * Init-only record carrying one parent document class name, which stays null unless it is set.
 */
namespace PriraTor.Connectors.iManageWork.Actions;

internal record DocumentClassesSearchSettings
{
	public string? ParentDocumentClassName { get; init; }
}

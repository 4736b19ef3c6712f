/*
 * Holds one optional parent document class name as an init-only search setting.
 */
namespace PriraTor.Connectors.iManageWork.Service.Actions;

internal record DocumentClassesSearchSettings {
    public string? ParentDocumentClassName { get; init; }
}

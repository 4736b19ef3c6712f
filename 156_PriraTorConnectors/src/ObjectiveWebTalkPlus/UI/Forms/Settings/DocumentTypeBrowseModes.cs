/*
 * Selects what a document type browse lists: document types, catalogue types or fields.
 */
namespace PriraTor.Connectors.ObjectiveWebTalkPlus.UI.Forms.Settings;

public enum DocumentTypeBrowseModes
{
    DocumentTypes,
    CatalogueTypes,
    Fields
}

/*
 * Names the thirteen kinds of node that a connector item can represent.
 */
namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Common;

internal enum NodeItemType
{
    Catalogue,
    CatalogueField,
    Document,
    ElectronicObject,
    Folder,
    File,
    Group,
    KeywordLibrary,
    Keyword,
    Location,
    Repository,
    User,
    Workflow
}

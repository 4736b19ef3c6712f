/*
 * Names sixteen object types, covering catalogues, fields, object types, documents, folders,
 * files, keywords, groups and users, plus an unknown value.
 */
namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Common;

internal enum ObjectTypeEnum
{
    ObjectTypeCatalogue,
    ObjectTypeCustomField,
    ObjectTypeCustomObjectType,
    ObjectTypeDocument,
    ObjectTypeElectronicObject,
    ObjectTypeFolder,
    ObjectTypeGroup,
    ObjectTypeFile,
    ObjectTypeFilePart,
    ObjectTypeKeyword,
    ObjectTypeKeywordLibrary,
    ObjectTypeRepository,
    ObjectTypeSystemField,
    ObjectTypeSystemObjectType,
    ObjectTypeUser,
    ObjectTypeUnknown
}

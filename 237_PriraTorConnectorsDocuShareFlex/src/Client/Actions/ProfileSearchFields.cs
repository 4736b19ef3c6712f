/*
 * Lists five field choices: name, description, object handle, custom property and parent name.
 */
namespace PriraTor.Connectors.DocuShare.Flex.Client.Actions;

internal enum ProfileSearchFields
{
    Name,
    Description,
    ObjectHandle,
    CustomProperty,
    ParentName
}

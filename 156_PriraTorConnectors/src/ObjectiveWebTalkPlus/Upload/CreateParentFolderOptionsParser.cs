/*
 * Reads a "|||"-delimited string into options for creating a parent folder: type id, folder name
 * and an optional search condition.
 */
namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Upload;

internal class CreateParentFolderOptionsParser
{
    public CreateParentFolderOptions Parse(string input_value)
    {
        // The limit of three keeps any further "|||" inside the third part, so the search
        // condition text reaches its parser intact.
        var parts = input_value.Split(["|||"], 3, StringSplitOptions.None);
        if (parts.Length < 2)
            throw new ArgumentException("CreateParentFolderOptions string is missing one or more parts");

        var search_condition = (parts.Length == 3)
                                   ? new ParentSearchConditionParser().Parse(parts[2])
                                   : null;

        return new CreateParentFolderOptions
        {
            TypeId = parts[0],
            FolderName = parts[1],
            SearchCondition = search_condition
        };
    }
}

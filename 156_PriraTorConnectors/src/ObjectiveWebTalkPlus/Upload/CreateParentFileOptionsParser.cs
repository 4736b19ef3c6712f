/*
 * Reads a "|||"-delimited string into options for creating a parent file: type id, file name, home
 * location id and an optional search condition.
 */
namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Upload;

internal class CreateParentFileOptionsParser
{
    public CreateParentFileOptions Parse(string input_value)
    {
        // With a limit of four, any further "|||" stays inside the fourth part, so the whole
        // search condition text goes to ParentSearchConditionParser.
        var parts = input_value.Split(["|||"], 4, StringSplitOptions.None);
        if (parts.Length < 3)
            throw new ArgumentException("CreateParentFileOptions string is missing one or more parts");

        var search_condition = (parts.Length == 4)
                                   ? new ParentSearchConditionParser().Parse(parts[3])
                                   : null;

        return new CreateParentFileOptions
        {
            TypeId = parts[0],
            FileName = parts[1],
            HomeLocationId = parts[2],
            SearchCondition = search_condition
        };
    }
}

/*
 * Splits 'a||b||c' into a SearchCondition from its first three untrimmed parts; fewer than three
 * parts throws IndexOutOfRangeException.
 */
using PriraTor.ObjectiveEcmApi.Common;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Upload;

internal class ParentSearchConditionParser
{
    public SearchCondition Parse(string input_string)
    {
        var parts = input_string.Split(new string[] { "||" }, StringSplitOptions.None);

        return new SearchCondition(parts[0], parts[1], parts[2]);
    }
}

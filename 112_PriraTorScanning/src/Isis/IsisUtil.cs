/*
 * Lists the numeric values of the TagIds enum and gives the name for each one.
 */
using System;

namespace PriraTor.Scanning.Isis;

public static class IsisUtil
{
    public static int[] GetTagsIds()
    {
        var values = Array.ConvertAll
        (
            (TagIds[])Enum.GetValues(typeof(TagIds)),
            tag => (int)tag
        );

        // Sorts the ids ascending as signed ints; a value shared by several members appears once
        // per member.
        Array.Sort(values);
        return values;
    }

    public static string GetTagName(int tag_id)
    {
        return Enum.IsDefined(typeof(TagIds), tag_id)
            ? Enum.GetName(typeof(TagIds), tag_id) ?? string.Empty
            : "Unknown";
    }
}

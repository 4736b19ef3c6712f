/*
 * Produces default names "(Field 1)", "(Field 2)" and onward, caching one shared array and
 * returning a span over part of it.
 */
using System;
using System.Linq;

namespace PriraTor.Uploads;

public static class DefaultUploadSourceFieldNames
{
    private static string[] _names = Array.Empty<string>();

    public static ReadOnlySpan<string> Generate(int start_index = 0, int max_length = 99)
    {
        if (start_index < 0)
        {
            throw new ArgumentOutOfRangeException(nameof(start_index), "start_index must be 0 or greater");
        }

        if (max_length < 1)
        {
            throw new ArgumentOutOfRangeException(nameof(max_length), "max_length must be greater than 0");
        }

        if (start_index >= max_length)
        {
            throw new ArgumentOutOfRangeException(nameof(start_index), "start_index must be less than max_length");
        }

        // The cache only grows; a smaller max_length reuses the longer array and the slice below
        // trims it.
        if (_names.Length < max_length)
        {
            _names = Enumerable.Range(1, max_length)
                .Select(n => $"(Field {n})")
                .ToArray();
        }

        // For start_index 2 and max_length 5 the span holds "(Field 3)" through "(Field 5)".
        var length = max_length - start_index;
        return _names.AsSpan().Slice(start_index, length);
    }
}

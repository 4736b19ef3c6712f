/*
 * Assembly-internal index file builder whose Output call reports success or failure as a
 * FluentResults Result.
 */
using FluentResults;

namespace PriraTor.Kfis.Output
{
    interface IIndexFileBuilder
    {
        Result Output();
    }
}

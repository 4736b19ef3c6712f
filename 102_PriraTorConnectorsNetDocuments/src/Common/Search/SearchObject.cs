/*
 * Base search node; until replaced, its Evaluator rejects every item.
 */
using System;

namespace PriraTor.Connectors.NetDocuments.Common.Search
{
    public abstract class SearchObject
    {
        public Func<object, bool> Evaluator { get; set; } = x => false;
    }
}

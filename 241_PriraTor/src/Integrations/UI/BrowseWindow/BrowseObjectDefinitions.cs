/*
 * Builds a set of browse object definitions from a params list; Add keeps only one copy of any
 * definition passed more than once, judged by the element's equality.
 */
using System.Collections.Generic;

namespace PriraTor.Integrations.UI.BrowseWindow
{
    public class BrowseObjectDefinitions : HashSet<IBrowseObjectDefinition>, IBrowseObjectDefinitions
    {
        public BrowseObjectDefinitions(params IBrowseObjectDefinition[] args)
        {
            foreach (var arg in args)
            {
                Add(arg);
            }
        }
    }
}

/*
 * Pairs a description with an Id taken from a static counter that is incremented atomically, so
 * instances created on any thread get distinct Ids starting at 1.
 */
using System.Threading;

namespace PriraTor.Integrations.UI.BrowseWindow
{
    public class BrowseObjectDefinition : IBrowseObjectDefinition
    {
        private static int _globalID = 0;

        public int Id { get; private set; }
        public string Description { get; private set; }

        public BrowseObjectDefinition(string description)
        {
            Id = Interlocked.Increment(ref _globalID);
            Description = description;
        }
    }
}

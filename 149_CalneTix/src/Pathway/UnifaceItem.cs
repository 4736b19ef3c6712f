/*
 * Represents one node in a tree of key/value items, with a nesting level, list index and child
 * list.
 */
using System.Collections.Generic;
using System.Diagnostics;

namespace CalneTix.Pathway
{
    [DebuggerDisplay("{Level}: {Key}={Value}")]
    public class UnifaceItem
    {
        public int Level { get; set; }
        public string Key { get; set; }
        public string Value { get; set; }
        public string ListIndex { get; set; }
        public List<UnifaceItem> SubList { get; set; }
    }

}

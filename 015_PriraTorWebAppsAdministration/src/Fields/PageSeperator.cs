/*
 * A page break that owns its own field list, empty at first, and an icon.
 */
using System.Collections.Generic;

namespace PriraTor.WebApps.Administration.Fields
{
    public class PageSeperator : Field
    {
        public List<Field> Fields { get; set; } = new List<Field>();
        public string Icon { get; set; }
    }
}

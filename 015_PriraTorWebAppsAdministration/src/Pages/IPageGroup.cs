/*
 * Describes a named group of pages, listed as strings, with an enabled flag and a control name.
 */
using System.Collections.Generic;

namespace PriraTor.WebApps.Administration.Pages
{
    public interface IPageGroup
    {
        IEnumerable<string> Pages { get; }
        string Name { get; }
        bool Enabled { get; }
        string ControlName { get; }
    }
}

/*
 * Describes a menu group of pages with an id and an icon, where SingleMenuItem flags that it is
 * shown as one item.
 */
using System.Collections.Generic;

namespace PriraTor.WebApps.Administration.Pages
{
    public interface IGroup
    {
        string Id { get; }
        string Icon { get; }
        bool SingleMenuItem { get; }
        IEnumerable<IGroupPage> Pages { get; }
    }
}

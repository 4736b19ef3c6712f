using System.Collections.Generic;

namespace PriraTor.Integrations.UI.BrowseWindow
{
    /// <summary>
    /// The kinds of object a browse window lets the user pick (BrowseObjectDefinitions), compared as sets; its
    /// extensions describe them together ("a, b or c").
    /// </summary>
    public interface IBrowseObjectDefinitions : ISet<IBrowseObjectDefinition>
    {
    }
}

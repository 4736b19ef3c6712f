/*
 * Returns connection profile presenters as a read-only list.
 */
using System.Collections.Generic;

namespace PriraTor.Desktop.UI.Wpf.Options
{
    internal interface IConnectionProfilesQuery
    {
        IReadOnlyList<IConnectionProfilePresenter> Query();
    }
}

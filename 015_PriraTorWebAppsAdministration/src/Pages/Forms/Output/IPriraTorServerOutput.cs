/*
 * Describes a form output that sends items to a server target and route, each optional, with the
 * route also given by name.
 */
using System;
using System.Collections.Generic;
using PriraTor.WebApps.Administration.Pages.Forms.OutputItems;

namespace PriraTor.WebApps.Administration.Pages.Forms.Output
{
    public interface IPriraTorServerOutput : IOutput
    {
        Guid? TargetId { get; }
        Guid? RouteId { get; }
        string RouteName { get; }
        
        IEnumerable<IOutputItem> Items { get; }
    }
}

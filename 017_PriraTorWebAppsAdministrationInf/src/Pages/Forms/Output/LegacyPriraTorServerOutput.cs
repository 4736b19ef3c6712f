/*
 * Output record aimed at a PriraTor server, in which the target id, route id and route name are
 * fixed at construction and the id, enabled flag and items stay mutable.
 */
using PriraTor.WebApps.Administration.Pages.Forms;
using PriraTor.WebApps.Administration.Pages.Forms.OutputItems;
using PriraTor.WebApps.Administration.Pages.Forms.Output;

namespace PriraTor.WebApps.Administration.Infrastructure.Pages.Forms.Output
{
    public class LegacyPriraTorServerOutput : IPriraTorServerOutput
    {
        public Guid Id { get; set; }
        public bool Enabled { get; set; }
        /// <summary>
        /// TargetId and RouteId are nullable and have no setter, so a null passed to the
        /// constructor stays null for the object's lifetime; RouteName can likewise be given only
        /// at construction.
        /// </summary>
        public Guid? TargetId { get; }
        public Guid? RouteId { get; }
        public string RouteName { get; }
        public IEnumerable<IOutputItem> Items { get; set; }

        public LegacyPriraTorServerOutput(
            Guid? targetId,
            Guid? routeId,
            string routeName)
        {
            this.TargetId = targetId;
            this.RouteId = routeId;
            this.RouteName = routeName;
            this.RouteName = routeName;
        }
    }
}

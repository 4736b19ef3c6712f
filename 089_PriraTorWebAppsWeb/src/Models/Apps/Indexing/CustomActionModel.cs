/*
 * Describes a custom action offered on an indexing item, together with the frontends that present
 * it and the visibility rules that decide where it appears.
 */
using System;
using System.Collections.Generic;
using PriraTor.WebApps.Web.Models.Apps.Indexing.FrontEnds;
using PriraTor.WebApps.Web.Models.Apps.Indexing.Visibility;

namespace PriraTor.WebApps.Web.Models.Apps.Indexing
{
    public class CustomActionModel
    {
        /// <summary>
        /// Disabled keeps the action in the list, and Frontends and Visibilities may each hold
        /// several entries, so one action can have many renderings and many conditions.
        /// </summary>
        public Guid Id { get; set; }

        public string Name { get; set; }

        public bool Disabled { get; set; }

        /// <summary>
        /// Marks actions that need an BRILELIN session before they can run.
        /// </summary>
        public bool RequiresBRILELINSession { get; set; }

        public IEnumerable<CustomActionFrontendModel> Frontends { get; set; }

        public IEnumerable<CustomActionVisibilityModel> Visibilities { get; set; }
    }
}

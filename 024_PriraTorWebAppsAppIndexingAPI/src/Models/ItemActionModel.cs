/*
 * An action available on an item, combining display settings, frontend steps and visibility rules
 * with flags for validation, metadata inclusion, session need and disabling.
 */
using PriraTor.WebApps.App.Indexing.API.Models.Frontends;
using PriraTor.WebApps.App.Indexing.API.Models.Visibility;
using System;

namespace PriraTor.WebApps.App.Indexing.API.Models
{
    public class ItemActionModel
    {
        public Guid Id { get; set; }
        public string Alias { get; set; }
        public ItemActionDisplayModel Display { get; set; }
        /// <summary>
        /// Elements are polymorphic; their concrete type round-trips through the discriminator set
        /// on ItemActionFrontendModel.
        /// </summary>
        public ItemActionFrontendModel[] Frontends { get; set; }
        public ItemActionVisibilityModel[] Visibilities { get; set; }
        public bool Validate { get; set; }
        public bool IncludeMetadata { get; set; }
        public bool RequiresBRILELINSession { get; set; }
        public bool Disabled { get; set; }

    }
}

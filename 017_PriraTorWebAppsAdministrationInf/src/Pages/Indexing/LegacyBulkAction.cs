/*
 * Adapts a CustomAction model to IBulkAction by copying its Id and Enabled values once, at
 * construction.
 */
using System;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.CustomActions;
using PriraTor.WebApps.Administration.Pages.Indexing;

namespace PriraTor.WebApps.Administration.Infrastructure.Pages.Indexing
{
    internal class LegacyBulkAction : IBulkAction
    {
        /// <summary>
        /// Both values are read only here, so later changes to the source action are not seen; a
        /// null action throws NullReferenceException.
        /// </summary>
        public LegacyBulkAction(CustomAction action)
        {
            Id = action.Id;
            Enabled = action.Enabled;
        }

        public Guid Id { get; }
        public bool Enabled { get; }
    }
}

/*
 * Data carrier for one indexing action: its id, display name, colour, icon and the frontend that
 * renders it.
 */
using System;

namespace PriraTor.WebApps.Web.Models.Apps.Indexing
{
    public class Action
    {
        public Guid Id { get; set; }

        public string Name { get; set; }

        public string Colour { get; set; }

        public string Icon { get; set; }

        public ActionFrontend Frontend { get; set; }
    }
}

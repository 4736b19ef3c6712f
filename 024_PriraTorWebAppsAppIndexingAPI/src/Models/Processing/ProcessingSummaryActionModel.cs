/*
 * The action a processor runs, as displayed: id, name, icon, colour and an outline flag.
 */
using System;

namespace PriraTor.WebApps.App.Indexing.API.Models.Processing
{
    public class ProcessingSummaryActionModel
    {
        public string Icon { get; set; }
        public string Colour { get; set; }
        public string Name { get; set; }
        public Guid Id { get; set; }
        public bool Outline { get; set; }
    }
}

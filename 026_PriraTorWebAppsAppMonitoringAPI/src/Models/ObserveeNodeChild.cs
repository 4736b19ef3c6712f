/*
 * One parent or child entry of a node; the nullable Modified and Children values may be left
 * unset.
 */
using System;

namespace PriraTor.WebApps.App.Monitoring.API.Models
{
    public class ObserveeNodeChild
    {
        public string SubType { get; set; }
        public string Id { get; set; }
        public string Name { get; set; }
        public DateTimeOffset? Modified { get; set; }
        public int? Children { get; set; }
    }
}

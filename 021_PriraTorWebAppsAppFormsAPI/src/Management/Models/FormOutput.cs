/*
 * Describes one output of a form: an Id, an OutputId, a name, a status, optional start and finish
 * times, and a Completed flag held apart from Status.
 */
using System;

namespace PriraTor.WebApps.App.Forms.API.Management.Models
{
    public class FormOutput
    {
        public Guid Id { get; set; }

        public Guid OutputId { get; set; }

        public FormOutputStatus Status { get; set; }

        public string Name { get; set; }

        public DateTimeOffset? Started { get; set; }

        public DateTimeOffset? Finished { get; set; }

        public bool Completed { get; set; }
    }
}

/*
 * Holds a comment together with the id of the submission it concerns.
 */
using System;

namespace PriraTor.WebApps.Forms.Domain.Entities
{
    public class Rejection
    {
        public string Comment { get; set; }

        public Guid Submission { get; set; }
    }
}

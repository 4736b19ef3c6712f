/*
 * Describes any form output, with a settable Guid and an enabled flag.
 */
using System;

namespace PriraTor.WebApps.Administration.Pages.Forms
{
    public interface IOutput
    {
        Guid Id { get; set; }
        bool Enabled { get; set; }
    }
}

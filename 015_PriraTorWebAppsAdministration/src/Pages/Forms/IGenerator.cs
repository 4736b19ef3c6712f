/*
 * Describes any form generator, identified only by its Guid.
 */
using System;

namespace PriraTor.WebApps.Administration.Pages.Forms
{
    public interface IGenerator
    {
        Guid Id { get; }
    }
}

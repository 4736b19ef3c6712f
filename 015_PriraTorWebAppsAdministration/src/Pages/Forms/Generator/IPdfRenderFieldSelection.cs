/*
 * Names the fields a PDF render includes and the fields it excludes.
 */
using System.Collections.Generic;

namespace PriraTor.WebApps.Administration.Pages.Forms.Generator
{
    public interface IPdfRenderFieldSelection
    {
        IEnumerable<string> Include { get; }
        
        IEnumerable<string> Exclude { get; }
    }
}

/*
 * Pairs an export stream with its name; both are read-only after construction.
 */
using System.IO;

namespace PriraTor.WebApps.Administration.API.Models.Pages
{
    public class ExportPagesResponse(Stream payload, string name)
    {
        public Stream Payload { get; } = payload;

        public string Name { get; } = name;
    }
}

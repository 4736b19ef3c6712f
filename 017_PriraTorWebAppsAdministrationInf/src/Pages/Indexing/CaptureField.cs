/*
 * Implements ICaptureField as an immutable holder of the id passed to the constructor.
 */
using PriraTor.WebApps.Administration.Pages.Indexing;

namespace PriraTor.WebApps.Administration.Infrastructure.Pages.Indexing
{
    internal class CaptureField : ICaptureField
    {
        public CaptureField(string id)
        {
            Id = id;
        }
        
        public string Id { get; }
    }
}

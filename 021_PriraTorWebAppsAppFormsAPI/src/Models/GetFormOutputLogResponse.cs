using System;
using System.IO;
using PriraTor.WebApps.Seedwork.API.TemporaryFiles;

namespace PriraTor.WebApps.App.Forms.API.Models
{
    // Missing from the shipped part: written from GetFormOutputLogRequestHandler and the controller that serves it.

    /// <summary>
    /// The log of one form output, read from the temporary file it was copied to.
    /// </summary>
    public class GetFormOutputLogResponse
    {
        public GetFormOutputLogResponse(ITemporaryFile file, Guid formOutputId)
        {
            FormOutputId = formOutputId;
            Data = file.OpenRead();
        }

        public Guid FormOutputId { get; }

        public Stream Data { get; }
    }
}

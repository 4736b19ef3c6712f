/*
 * Uses an IGenerator either to produce output for an output context or to render a bundle for a
 * page into a stream, without attachments unless asked.
 */
using System.IO;
using PriraTor.WebApps.Administration.Pages.Forms;
using PriraTor.WebApps.Bundle;
using PriraTor.WebApps.Forms.Output;

namespace PriraTor.WebApps.Forms.Generators;

public interface IGeneratorStrategy
{
    Task Generate(IGenerator generator, OutputStrategyContext context);

    Task Render(IGenerator generator, IBundle bundle, IFormsPage page, Stream target, string userId, bool includeAttachments = false);
}

/*
 * Renders a template stream line by line: each line goes through a FilterHelper built on the given
 * context, and the processed text is written to the output stream.
 */
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Util.Filter.Runtime;
using System;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.WebApps.Util.Templates
{
    public static class TemplateParser
    {
        public static async Task Render(
            Stream input,
            IFilterContext context,
            Stream output,
            CancellationToken cancellationToken = default,
            System.Text.Encoding encoding = null)
        {
            encoding ??= System.Text.Encoding.Default;

            var filterHelper = new FilterHelper(context);

            // Disposing the reader closes input, while leaveOpen keeps output open; the writer
            // flushes when the block ends, and each line gets a trailing newline.
            using (var reader = new StreamReader(input, encoding))
            using (var writer = new StreamWriter(output, encoding, bufferSize: 4096, leaveOpen: true))
            {
                while (!reader.EndOfStream)
                {
                    cancellationToken.ThrowIfCancellationRequested();

                    var line = await reader.ReadLineAsync();

                    await writer.WriteLineAsync((await filterHelper.Process(line)).ToString());
                }

                return;
            }
        }
    }
}

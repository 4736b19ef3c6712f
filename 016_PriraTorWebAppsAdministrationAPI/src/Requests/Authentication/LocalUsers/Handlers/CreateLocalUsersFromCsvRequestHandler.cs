/*
 * Builds a downloadable CSV template that holds only the header row
 * "username,email,password,display name". Its first three names match the columns the CSV import
 * checks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Seedwork.API.ActionResults;
using PriraTor.WebApps.Seedwork.API.TemporaryFiles;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Authentication.LocalUsers.Handlers
{
    public static class CreateLocalUsersFromCsvRequestHandler
    {
        public class Handler : IRequestHandler<GenerateTemplateUsersCsvRequest, TempFileActionResult>
        {
          
            public async Task<TempFileActionResult> Handle(GenerateTemplateUsersCsvRequest request, CancellationToken cancellationToken)
            {
               

                MemoryStream ms = new MemoryStream();

                // leaveOpen keeps the MemoryStream usable after the writer is disposed. Disposing
                // the writer flushes the header into the stream, which is then handed to the
                // result.
                await using (var sw = new StreamWriter(ms, Encoding.Default, 4096, leaveOpen: true))
                {
                    List<string> headerList = new List<string>(){"username", "email", "password", "display name"};
                    await sw.WriteLineAsync(string.Join(",",headerList));
                }

                // Rewinding lets the returned file be read from its first byte.
                ms.Position = 0;

                return new TempFileActionResult(new StreamTemporaryFile(ms, "BulkUsersTemplate.csv" ));
            }
        }
    }
}

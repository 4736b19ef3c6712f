// Written for the build: the file download that TablesController.GetTableCSV returns, the CSV text
// in the given encoding (with its byte order mark) as a text/csv attachment.
using System.Text;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Net.Http.Headers;

namespace PriraTor.AuthorityServer.LookupTables
{
    public class Utf8CsvResult : ActionResult
    {
        public Encoding Encoding { get; set; } = new UTF8Encoding(true);
        public string CsvText { get; set; }
        public string DownloadFilename { get; set; }

        public override async Task ExecuteResultAsync(ActionContext context)
        {
            var response = context.HttpContext.Response;
            response.ContentType = "text/csv; charset=" + Encoding.WebName;
            var disposition = new ContentDispositionHeaderValue("attachment");
            disposition.SetHttpFileName(DownloadFilename);
            response.Headers[HeaderNames.ContentDisposition] = disposition.ToString();

            var bytes = Encoding.GetPreamble().Concat(Encoding.GetBytes(CsvText ?? string.Empty)).ToArray();
            await response.Body.WriteAsync(bytes, 0, bytes.Length);
        }
    }
}

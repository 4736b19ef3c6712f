/*
 * Logs for each form output, addressed by page, form and output id: created, appended to with
 * messages, and read back as a stream.
 */
using System.IO;
using System.Threading.Tasks;

namespace PriraTor.WebApps.Forms.Infrastructure;

public interface IFormOutputRepository
{
    void CreateLog(string pageId, Guid formId, Guid formOutputId);
    
    Task<bool> Log(string pageId, Guid formId, Guid formOutputId, params string[] messages);
    
    Stream GetLog(string pageId, Guid formId, Guid formOutputId);
}

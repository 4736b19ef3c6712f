/*
 * Stores image-field images by Guid. Create takes a MIME type and returns the Guid that
 * GetDetails, Write, Read and Delete then take, with content moved through streams, and
 * IImageDetails pairs that Guid with its MIME type.
 */
using System;
using System.IO;
using System.Threading.Tasks;

namespace PriraTor.WebApps.Administration.Fields
{
    public interface IImageFieldRepository
    {
        Task<IImageDetails> GetDetails(Guid id);
        
        Task Write(Guid id, Stream source);
        Task Read(Guid id, Stream target);
        
        Task<bool> Delete(Guid id);
        Task<Guid> Create(string mime);
    }
    
    public interface IImageDetails
    {
        public Guid Id { get; set; }
        public string Mime { get; set; }
    }
}

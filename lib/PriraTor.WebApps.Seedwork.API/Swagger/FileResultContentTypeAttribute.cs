using System;

namespace PriraTor.WebApps.Seedwork.API.Swagger
{
    /// <summary>
    /// Marks an action that answers a file of the given content type, for the API document.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class FileResultContentTypeAttribute : Attribute
    {
        public FileResultContentTypeAttribute(string contentType)
        {
            ContentType = contentType;
        }

        public string ContentType { get; }
    }
}

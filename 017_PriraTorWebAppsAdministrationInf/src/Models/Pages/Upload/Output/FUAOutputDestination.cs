/*
 * Abstract base for upload output targets. XmlInclude registers the three subclasses so
 * XmlSerializer can store them polymorphically.
 */
using System;
using System.Xml.Serialization;

namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Upload.Output
{
    [XmlInclude(typeof(FUAAzureBlobStorageOutputDestination))]
    [XmlInclude(typeof(FUAPriraTorServerOutputDestination))]
    [XmlInclude(typeof(FUAFileSystemOutputDestination))]
    public abstract class FUAOutputDestination
    {
        /// <summary>
        /// A fresh Id is made per instance and replaced by a stored Id during deserialization.
        /// </summary>
        public Guid Id { get; set; } = Guid.NewGuid();
        public abstract string TypeId { get; }
        public string OutputName { get; set; }
        public bool Enabled { get; set; }
    }
}

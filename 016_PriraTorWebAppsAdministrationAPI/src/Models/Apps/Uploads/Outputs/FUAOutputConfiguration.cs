/*
 * Abstract base for the settings of one upload output destination; JSON carries a type key that
 * maps to a concrete subclass.
 */
using System;
using NJsonSchema.NewtonsoftJson.Converters;
using Newtonsoft.Json;

namespace PriraTor.WebApps.Administration.API.Models.Apps.Uploads.Outputs
{
    /// <summary>
    /// Changing a type key below breaks reading JSON saved under the old key.
    /// </summary>
    [JsonConverter(typeof(JsonInheritanceConverter))]
    [JsonInheritance("PriraTor.FUA.OutputDestination.AzureBlobStorage", typeof(FUAAzureBlobStorageOutputConfiguration))]
    [JsonInheritance("PriraTor.FUA.OutputDestination.PriraTorServer", typeof(FUAPriraTorServerOutputConfiguration))]
    [JsonInheritance("PriraTor.FUA.OutputDestination.FileSystem", typeof(FUAFileSystemOutputConfiguration))]
    public abstract class FUAOutputConfiguration
    {
        public abstract string TypeId { get; }

        /// <summary>
        /// A fresh Id is generated per instance and replaced when deserialized JSON supplies one.
        /// </summary>
        public Guid Id { get; set; } = Guid.NewGuid();
        public string OutputName { get; set; }
        /// <summary>
        /// New outputs start disabled.
        /// </summary>
        public bool Enabled { get; set; } = false;
    }
}

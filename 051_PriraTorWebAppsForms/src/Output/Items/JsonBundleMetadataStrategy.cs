/*
 * Writes a bundle as an indented JSON document with an "Info" object, built from the form info
 * fields, and a "Metadata" value produced by the JSON metadata serializer. The metadata is
 * serialised into a memory buffer first and then replayed token by token into the outer writer, so
 * it nests as structured JSON rather than as an escaped string. The target stream is left open for
 * the caller.
 */
using PriraTor.WebApps.Bundle;
using PriraTor.WebApps.FileManagement.Bundle.Forms;
using PriraTor.WebApps.Metadata.Serialization.Json;
using PriraTor.WebApps.Serialization;
using MassTransit;
using Newtonsoft.Json;
using System.IO;
using System.Text;

namespace PriraTor.WebApps.Forms.Output.Items
{
    public class JsonBundleMetadataStrategy
    {
        private readonly JsonMetadataReader _jsonMetadataReader = new JsonMetadataReader();
        
        public void Write(IBundle file, Stream fs, string filenameOverride = null)
        {
            
            // leaveOpen keeps fs usable after both writers are disposed.
            using (var fileWriter = new StreamWriter(fs, encoding: null, bufferSize: -1, leaveOpen: true))
            using (var writer = new JsonTextWriter(fileWriter))
            {
                
                writer.Formatting = Formatting.Indented;

                // The cast requires form bundle info and throws InvalidCastException for any other
                // info type.
                var info = (FormInfoCollection) file.Info;

                using (var buffer = new MemoryStream())
                {

                    _jsonMetadataReader.Write(file.Metadata, buffer);
                
                    // The buffer is decoded as UTF-8, so the metadata serializer's output is taken
                    // to be UTF-8 text.
                    var json = Encoding.UTF8.GetString(buffer.ToArray());
                    
                    // Name holds the override when one is given, otherwise the id plus ".json",
                    // e.g. Id "abc" gives "abc.json".
                    var filename = filenameOverride ?? file.Info.Id + ".json";

                    writer.WriteStartObject();
                
                    writer.WritePropertyName("Info");
                    writer.WriteStartObject();
                    {
                        writer.WritePropertyName("Id");
                        writer.WriteValue(info.Id);
                            
                        writer.WritePropertyName("Name");
                        writer.WriteValue(filename);

                        writer.WritePropertyName("CreatedBy");
                        writer.WriteValue(info.CreatedBy);
                            
                        writer.WritePropertyName("CreatedByUser");
                        writer.WriteValue(info.CreatedByUser);

                        writer.WritePropertyName("Token");
                        writer.WriteValue(info.Token);
                            
                        writer.WritePropertyName("BundleVersion");
                        writer.WriteValue(info.BundleVersion);
                            
                        writer.WritePropertyName("Created");
                        // The "s" format writes a sortable local date and time with no offset or
                        // fraction, e.g. shaped as yyyy-MM-ddTHH:mm:ss.
                        writer.WriteValue(info.Created.ToDateTimeOffset().ToString("s"));
                            
                        writer.WritePropertyName("LastWrite");
                        writer.WriteValue(info.LastWrite.ToDateTimeOffset().ToString("s"));
                    }
                    writer.WriteEndObject();
                
                    writer.WritePropertyName("Metadata");
                    using (var reader = new JsonTextReader(new StringReader(json)))
                    {
                        // WriteToken copies the current token and its whole subtree, so the full
                        // metadata object or array is embedded under "Metadata".
                        writer.WriteToken(reader);
                    }
                
                    writer.WriteEndObject();

                }
            }
        }
        
        
    }
}

using DocumentSplitter.Models;
using System.IO;
using System.Xml.Serialization;

namespace DocumentSplitter.Services
{
    public class XmlDocumentIndexReader
    {
        /// <summary>
        /// Deserializes the whole index file into DocumentIndexData; a root element other than
        /// prirator_kfi_indexes makes the serializer throw.
        /// </summary>
        public DocumentIndexData ReadXmlIndex(string file_path)
        {
            var content = ReadFile(file_path);

            XmlSerializer serializer = new XmlSerializer(typeof(DocumentIndexData));
            using (StringReader reader = new StringReader(content))
            {
                return (DocumentIndexData)serializer.Deserialize(reader);
            }
        }

        /// <summary>
        /// A missing file raises a plain Exception rather than the framework's own file-not-found
        /// error.
        /// </summary>
        private string ReadFile(string path)
        {
            if (System.IO.File.Exists(path))
            {
                return System.IO.File.ReadAllText(path);
            }

            throw new System.Exception("No file");
        }
    }
}

/*
 * XML model of the index file, rooted at prirator_kfi_indexes; each repeated file element directly
 * under the root becomes one PageIndexData.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace DocumentSplitter.Models
{

    [XmlRoot("prirator_kfi_indexes")]
    public class DocumentIndexData
    {
        [XmlElement("file")]
        public List<PageIndexData> Pages { get; set; }
        [XmlElement("Output_File_Name")]
        public string OutputFileName { get; set; }
        [XmlElement("FinalPage")]
        public int FinalPage { get; set; }
    }
}

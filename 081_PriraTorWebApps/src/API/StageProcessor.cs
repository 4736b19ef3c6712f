using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
namespace PriraTor.WebApps.API
{
    [JsonInheritance("prirator", typeof(PriraTorProcessor))]
    [JsonInheritance("converter", typeof(ConverterProcessor))]
    [JsonInheritance("ocr", typeof(OCRProcessor))]
    [JsonInheritance("updateMetadata", typeof(UpdataMetadataProcessor))]
    [JsonInheritance("modifyPdfDocument", typeof(ModifyPdfDocumentProcessor))]
    [JsonInheritance("pdfCompliance", typeof(PdfComplianceProcessor))]
    [JsonInheritance("azureFormsRecognizer", typeof(AzureFormsRecognizerProcessor))]
    [JsonInheritance("mapMetadata", typeof(MapMetadataProcessor))]
    [JsonInheritance("incrementCounter", typeof(IncrementCounterProcessor))]
    [JsonInheritance("renameItem", typeof(RenameItemProcessor))]
    [JsonInheritance("splitProcessor", typeof(SplitProcessor))]
    [JsonInheritance("barcodeRecognizer", typeof(BarcodeRecognizerProcessor))]
    [JsonInheritance("autoProcess", typeof(AutoProcessProcessor))]
    [JsonInheritance("sqlQuery", typeof(QueryProcessor))]
    [JsonInheritance("pageCount", typeof(PageCountProcessor))]
    [JsonInheritance("classification", typeof(ClassificationProcessor))]
    [JsonInheritance("condition", typeof(ConditionProcessor))]
    [JsonInheritance("condition-end", typeof(ConditionEndProcessor))]
    [JsonInheritance("azureOpenAI", typeof(AzureOpenAIProcessor))]
    [JsonInheritance("movePage", typeof(MovePageProcessor))]
    [JsonInheritance("duplicateItem", typeof(DuplicateItemProcessor))]
    [JsonInheritance("extractData", typeof(ExtractDataProcessor))]
    [JsonInheritance("downloadLink", typeof(DownloadLinkProcessor))]
    [JsonInheritance("mergeAttachments", typeof(MergeAttachmentsProcessor))]
    [JsonInheritance("addNote", typeof(AddNoteProcessor))]

    [JsonConverter(typeof(JsonInheritanceConverter), "discriminator")]
    [GeneratedCode("NJsonSchema", "14.0.0.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public abstract class StageProcessor : INotifyPropertyChanged
    {
        public string ToJson()
        {
            return JsonConvert.SerializeObject(this, new JsonSerializerSettings());
        }


        public static StageProcessor FromJson(string data)
        {
            return JsonConvert.DeserializeObject<StageProcessor>(data, new JsonSerializerSettings());
        }


        public event PropertyChangedEventHandler PropertyChanged;


        protected virtual void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            var handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}

// Stand-in for Azure.AI.DocumentIntelligence (the client of the Azure AI Document Intelligence
// service, not served here), with only the members 056's Azure Forms Recognizer stage and its OCR
// helpers use. The service is a server in Azure that is not rebuilt: the client is made as the real
// one is, and an analysis fails as one sent to an unreachable service does (RequestFailedException),
// so the stage takes its error path. The result types carry what the stage reads.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Azure.AI.DocumentIntelligence
{
    public class DocumentIntelligenceClient
    {
        private readonly Uri _endpoint;

        public DocumentIntelligenceClient(Uri endpoint, AzureKeyCredential credential)
        {
            _endpoint = endpoint ?? throw new ArgumentNullException(nameof(endpoint));
            if (credential is null) throw new ArgumentNullException(nameof(credential));
        }

        /// <summary>
        /// The real client sends the document to the service at the endpoint and returns a
        /// long-running operation. Here no request is made: every call with non-null options throws
        /// RequestFailedException at once, before any task is returned.
        /// </summary>
        public virtual Task<Operation<AnalyzeResult>> AnalyzeDocumentAsync(WaitUntil waitUntil, AnalyzeDocumentOptions options,
            CancellationToken cancellationToken = default)
        {
            if (options is null) throw new ArgumentNullException(nameof(options));
            throw new RequestFailedException($"The Azure AI Document Intelligence service at {_endpoint} is not part of this build.");
        }
    }

    public class AnalyzeDocumentOptions
    {
        public AnalyzeDocumentOptions(string modelId, BinaryData bytesSource)
        {
            ModelId = modelId ?? throw new ArgumentNullException(nameof(modelId));
            BytesSource = bytesSource ?? throw new ArgumentNullException(nameof(bytesSource));
        }

        public string ModelId { get; }
        public BinaryData BytesSource { get; }
        public IList<DocumentAnalysisFeature> Features { get; } = new List<DocumentAnalysisFeature>();

        /// <summary>The 1-based pages to analyse, e.g. "1,3,5-7"; all when null.</summary>
        public string Pages { get; set; }
    }

    public readonly struct DocumentAnalysisFeature : IEquatable<DocumentAnalysisFeature>
    {
        private readonly string _value;

        public DocumentAnalysisFeature(string value)
        {
            _value = value ?? throw new ArgumentNullException(nameof(value));
        }

        /// <summary>
        /// Only KeyValuePairs is defined here; the real struct also offers the service's other
        /// add-on features.
        /// </summary>
        public static DocumentAnalysisFeature KeyValuePairs { get; } = new DocumentAnalysisFeature("keyValuePairs");

        public bool Equals(DocumentAnalysisFeature other) => string.Equals(_value, other._value, StringComparison.InvariantCultureIgnoreCase);
        public override bool Equals(object obj) => obj is DocumentAnalysisFeature other && Equals(other);
        public override int GetHashCode() => _value?.ToUpperInvariant().GetHashCode() ?? 0;
        public override string ToString() => _value;
    }

    /// <summary>
    /// The result models have public setters here, so results can be built directly. In the real
    /// library their properties are read-only, and instances come from the service or its model
    /// factory.
    /// </summary>
    public class AnalyzeResult
    {
        public string ModelId { get; set; }
        public IReadOnlyList<DocumentPage> Pages { get; set; } = new List<DocumentPage>();
        public IReadOnlyList<DocumentTable> Tables { get; set; } = new List<DocumentTable>();
        public IReadOnlyList<DocumentKeyValuePair> KeyValuePairs { get; set; } = new List<DocumentKeyValuePair>();
        public IReadOnlyList<AnalyzedDocument> Documents { get; set; } = new List<AnalyzedDocument>();
    }

    public class DocumentPage
    {
        public int PageNumber { get; set; }
        public float? Angle { get; set; }
        public float? Width { get; set; }
        public float? Height { get; set; }
        public IReadOnlyList<DocumentWord> Words { get; set; } = new List<DocumentWord>();
        public IReadOnlyList<DocumentSelectionMark> SelectionMarks { get; set; } = new List<DocumentSelectionMark>();
    }

    public class DocumentWord
    {
        public string Content { get; set; }

        /// <summary>The corners as x,y pairs, clockwise from the upper left.</summary>
        public IReadOnlyList<float> Polygon { get; set; } = new List<float>();

        public float Confidence { get; set; }
    }

    public class DocumentSelectionMark
    {
        public IReadOnlyList<float> Polygon { get; set; } = new List<float>();
        public float Confidence { get; set; }
    }

    public readonly struct BoundingRegion
    {
        public BoundingRegion(int pageNumber, IReadOnlyList<float> polygon)
        {
            PageNumber = pageNumber;
            Polygon = polygon;
        }

        public int PageNumber { get; }
        public IReadOnlyList<float> Polygon { get; }
    }

    public enum DocumentTableCellKind
    {
        Content,
        RowHeader,
        ColumnHeader,
        StubHead,
        Description
    }

    public class DocumentTable
    {
        public int RowCount { get; set; }
        public int ColumnCount { get; set; }
        public IReadOnlyList<DocumentTableCell> Cells { get; set; } = new List<DocumentTableCell>();
    }

    public class DocumentTableCell
    {
        public DocumentTableCellKind Kind { get; set; }
        public int RowIndex { get; set; }
        public int ColumnIndex { get; set; }
        public string Content { get; set; }
        public IReadOnlyList<BoundingRegion> BoundingRegions { get; set; } = new List<BoundingRegion>();
    }

    public class DocumentKeyValueElement
    {
        public string Content { get; set; }
        public IReadOnlyList<BoundingRegion> BoundingRegions { get; set; } = new List<BoundingRegion>();
    }

    public class DocumentKeyValuePair
    {
        public DocumentKeyValueElement Key { get; set; }
        public DocumentKeyValueElement Value { get; set; }
        public float Confidence { get; set; }
    }

    public class AnalyzedDocument
    {
        public IReadOnlyDictionary<string, DocumentField> Fields { get; set; } = new Dictionary<string, DocumentField>();
    }

    public enum DocumentFieldType
    {
        String,
        Date,
        Time,
        PhoneNumber,
        Double,
        Long,
        SelectionMark,
        CountryRegion,
        Signature,
        List,
        Dictionary,
        Currency,
        Address,
        Boolean,
        SelectionGroup
    }

    public class DocumentField
    {
        public DocumentFieldType FieldType { get; set; }
        public string Content { get; set; }
        public float? Confidence { get; set; }
        public IReadOnlyList<BoundingRegion> BoundingRegions { get; set; } = new List<BoundingRegion>();
        public IReadOnlyList<DocumentField> ValueList { get; set; } = new List<DocumentField>();
        public IReadOnlyDictionary<string, DocumentField> ValueDictionary { get; set; } = new Dictionary<string, DocumentField>();
    }
}

// Stand-in for Azure.AI.TextAnalytics (the client of the Azure AI Language service, not served here),
// with only the members 056's identify-info stages call. The service is a server in Azure that is not
// rebuilt: the client is made as the real one is, and a request fails as one to an unreachable
// service does (RequestFailedException), so the stages take their error paths.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;

namespace Azure.AI.TextAnalytics
{
    public class TextAnalyticsClient
    {
        private readonly Uri _endpoint;

        public TextAnalyticsClient(Uri endpoint, AzureKeyCredential credential)
        {
            _endpoint = endpoint ?? throw new ArgumentNullException(nameof(endpoint));
            if (credential is null) throw new ArgumentNullException(nameof(credential));
        }

        public virtual Response<PiiEntityCollection> RecognizePiiEntities(string document, string language = default,
            RecognizePiiEntitiesOptions options = default, CancellationToken cancellationToken = default)
        {
            throw new RequestFailedException($"The Azure AI Language service at {_endpoint} is not part of this build.");
        }
    }

    public class RecognizePiiEntitiesOptions
    {
        public IList<PiiEntityCategory> CategoriesFilter { get; } = new List<PiiEntityCategory>();
    }

    public readonly struct PiiEntityCategory : IEquatable<PiiEntityCategory>
    {
        private readonly string _value;

        public PiiEntityCategory(string value)
        {
            _value = value ?? throw new ArgumentNullException(nameof(value));
        }

        public static PiiEntityCategory Default { get; } = new PiiEntityCategory("Default");

        public bool Equals(PiiEntityCategory other) => string.Equals(_value, other._value, StringComparison.InvariantCultureIgnoreCase);
        public override bool Equals(object obj) => obj is PiiEntityCategory other && Equals(other);
        public override int GetHashCode() => _value?.ToUpperInvariant().GetHashCode() ?? 0;
        public override string ToString() => _value;
    }

    public readonly struct PiiEntity
    {
        public PiiEntity(string text, PiiEntityCategory category, string subCategory, double confidenceScore, int offset, int length)
        {
            Text = text;
            Category = category;
            SubCategory = subCategory;
            ConfidenceScore = confidenceScore;
            Offset = offset;
            Length = length;
        }

        public string Text { get; }
        public PiiEntityCategory Category { get; }
        public string SubCategory { get; }
        public double ConfidenceScore { get; }
        public int Offset { get; }
        public int Length { get; }
    }

    public class PiiEntityCollection : ReadOnlyCollection<PiiEntity>
    {
        public PiiEntityCollection(IList<PiiEntity> entities, string redactedText) : base(entities)
        {
            RedactedText = redactedText;
        }

        public string RedactedText { get; }
    }
}

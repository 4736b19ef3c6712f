/*
 * Holds the data shapes exchanged with the Web API and the helpers that turn option objects into
 * request data. Most classes are JSON models whose JsonProperty names map camelCase wire fields
 * onto properties when JsonHttpClient deserialises a response, and ArrayResponse pairs a list of
 * items with a count. DocumentPropertiesXml is not a JSON model: its ToXml builds an XML
 * description of a document and writes only the fields that are set. The parameter classes produce
 * string dictionaries for the query_params argument of JsonHttpClient's request methods, which
 * appends them to the request URL.
 */
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;

namespace PriraTor.ZenviNix.WebApi
{
    /// <summary>
    /// Response returned from queries.
    /// </summary>
    public class ArrayResponse<TItem>
    {
        /// <summary>
        /// Filled from the JSON data array; it stays null if the response has no such key.
        /// </summary>
        [JsonProperty(PropertyName = "data")]
        public List<TItem> Data { get; set; }

        /// <summary>
        /// Read from the count field rather than computed from Data, so this class does not keep
        /// the two in step; a missing field leaves 0.
        /// </summary>
        [JsonProperty(PropertyName = "count")]
        public int Count { get; set; }
    }

    /// <summary>
    /// Summary information for a building.
    /// </summary>
    public class BuildingSummary
    {
        [JsonProperty(PropertyName = "accountManagerName")]
        public string AccountManagerName { get; set; }

        [JsonProperty(PropertyName = "managementOffice")]
        public string ManagementOffice { get; set; }

        /// <summary>
        /// Building identifiers are strings here while DivisionId is numeric; Creditor and Lot also
        /// hold a building reference as a string in BuildingId.
        /// </summary>
        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }

        [JsonProperty(PropertyName = "divisionId")]
        public int DivisionId { get; set; }

        [JsonProperty(PropertyName = "number")]
        public string Number { get; set; }

        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "isActive")]
        public bool IsActive { get; set; }
    }

    /// <summary>
    /// Creditor details.
    /// </summary>
    public class Creditor
    {
        /// <summary>
        /// Non-nullable value properties such as this int and the bool flags below fall back to 0
        /// or false when the JSON omits them, so an absent value cannot be told apart from a real
        /// zero or false.
        /// </summary>
        [JsonProperty(PropertyName = "divisionId")]
        public int DivisionId { get; set; }

        [JsonProperty(PropertyName = "buildingId")]
        public string BuildingId { get; set; }

        [JsonProperty(PropertyName = "accountCode")]
        public string AccountCode { get; set; }

        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "australianBusinessNumber")]
        public string AustralianBusinessNumber { get; set; }

        [JsonProperty(PropertyName = "postalAddressLine1")]
        public string PostalAddressLine1 { get; set; }

        [JsonProperty(PropertyName = "postalAddressLine2")]
        public string PostalAddressLine2 { get; set; }

        [JsonProperty(PropertyName = "postalAddressLine3")]
        public string PostalAddressLine3 { get; set; }

        /// <summary>
        /// A decimal rather than a floating type, so amounts read from JSON keep exact cents.
        /// </summary>
        [JsonProperty(PropertyName = "AccountBalance")]
        public decimal AccountBalance { get; set; }

        [JsonProperty(PropertyName = "bankBsb")]
        public string BankBsb { get; set; }

        [JsonProperty(PropertyName = "bankAccountNumber")]
        public string BankAccountNumber { get; set; }

        [JsonProperty(PropertyName = "emailAddress")]
        public string EmailAddress { get; set; }

        [JsonProperty(PropertyName = "telephoneNumber")]
        public string TelephoneNumber { get; set; }

        [JsonProperty(PropertyName = "mobilePhoneNumber")]
        public string MobilePhoneNumber { get; set; }

        [JsonProperty(PropertyName = "promptPreferredBanned")]
        public string PromptPreferredBanned { get; set; }

        [JsonProperty(PropertyName = "isActive")]
        public bool IsActive { get; set; }

        [JsonProperty(PropertyName = "creditorIndustry")]
        public string CreditorIndustry { get; set; }

        [JsonProperty(PropertyName = "gstRegistered")]
        public bool GstRegistered { get; set; }

        /// <summary>
        /// The expiry dates are nullable, so a missing or null JSON value leaves null instead of
        /// DateTime.MinValue.
        /// </summary>
        [JsonProperty(PropertyName = "publicLiabilityExpiryDate")]
        public DateTime? PublicLiabilityExpiryDate { get; set; }

        [JsonProperty(PropertyName = "professionalIndemnityInsuranceExiryDate")]
        public DateTime? ProfessionalIndemnityInsuranceExiryDate { get; set; }

        [JsonProperty(PropertyName = "professionalIndemnityInsurer")]
        public string ProfessionalIndemnityInsurer { get; set; }

        [JsonProperty(PropertyName = "professionalIndemnityPolicyNumber")]
        public string ProfessionalIndemnityPolicyNumber { get; set; }

        /// <summary>
        /// Held as a nullable long, so an absent code stays null rather than becoming 0.
        /// </summary>
        [JsonProperty(PropertyName = "bPayBillerCode")]
        public long? BPayBillerCode { get; set; }

        [JsonProperty(PropertyName = "eftActive")]
        public bool EftActive { get; set; }

        [JsonProperty(PropertyName = "emailAddressForWorkOrders")]
        public string EmailAddressForWorkOrders { get; set; }

        [JsonProperty(PropertyName = "workersCompInsurer")]
        public string WorkersCompInsurer { get; set; }

        [JsonProperty(PropertyName = "workersCompPolicyNumber")]
        public string WorkersCompPolicyNumber { get; set; }

        [JsonProperty(PropertyName = "workersCompExpiryDate")]
        public DateTime? WorkersCompExpiryDate { get; set; }

        [JsonProperty(PropertyName = "buildersLicenceDetails")]
        public string BuildersLicenceDetails { get; set; }

        [JsonProperty(PropertyName = "buildersLicenceExpiryDate")]
        public DateTime? BuildersLicenceExpiryDate { get; set; }

        [JsonProperty(PropertyName = "publicLiabilityInsurer")]
        public string PublicLiabilityInsurer { get; set; }

        [JsonProperty(PropertyName = "publicLiabilityPolicyNumber")]
        public string PublicLiabilityPolicyNumber { get; set; }

        [JsonProperty(PropertyName = "workOrderConditionsAcknowledged")]
        public bool WorkOrderConditionsAcknowledged { get; set; }
    }

    /// <summary>
    /// Details of a division.
    /// </summary>
    public class Division
    {
        [JsonProperty(PropertyName = "id")]
        public int Id { get; set; }

        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }
    }

    /// <summary>
    /// Document category.
    /// </summary>
    public class DocumentCategory
    {
        /// <summary>
        /// Document category and portal group ids are long, unlike the int division ids they are
        /// paired with.
        /// </summary>
        [JsonProperty(PropertyName = "id")]
        public long Id { get; set; }

        [JsonProperty(PropertyName = "divisionId")]
        public int DivisionId { get; set; }

        [JsonProperty(PropertyName = "category")]
        public string Category { get; set; }
    }

    /// <summary>
    /// Owner document portal group.
    /// </summary>
    public class DocumentPortalGroup
    {
        [JsonProperty(PropertyName = "id")]
        public long Id { get; set; }

        [JsonProperty(PropertyName = "divisionId")]
        public int DivisionId { get; set; }

        [JsonProperty(PropertyName = "groupName")]
        public string GroupName { get; set; }
    }

    /// <summary>
    /// Document properties XML.
    /// </summary>
    public class DocumentPropertiesXml
    {
        /// <summary>
        /// None of these properties carry JSON attributes; the class is turned into text only
        /// through ToXml, which decides which of them appear.
        /// </summary>
        public int DivisionId { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string BuildingNumber { get; set; }
        public string CreditorAccountCode { get; set; }
        public DateTime? EmailDateTime { get; set; }
        public string EmailRecipient { get; set; }
        public string EmailRecipientBCC { get; set; }
        public string EmailRecipientCC { get; set; }
        public string EmailSender { get; set; }
        public string EmailSubject { get; set; }
        public List<InvoiceItem> InvoiceItems { get; set; }
        public decimal? InvoiceTotalAmount { get; set; }
        public DateTime? InvoiceDate { get; set; }
        public string InvoiceNumber { get; set; }
        public bool? IsManagerDocument { get; set; }
        public string ProfileName { get; set; }
        public string ExternalReference { get; set; }
        public string LotAccountCode { get; set; }
        public string Notes { get; set; }
        public List<string> Categories { get; set; }
        public List<string> Keywords { get; set; }
        public Dictionary<string, string> CustomProperties { get; set; }
        public bool? UseLastExpenseCodeIfMissing { get; set; }
        public bool? AllowMasterChartCode { get; set; }

        /// <summary>
        /// Builds the document description as indented XML under a Document root. DivisionId is
        /// always written; every other value appears only when set, so null or empty strings, unset
        /// nullables and null or empty lists are left out rather than written as empty elements.
        /// Elements follow the order of the checks below, not the order in which the properties are
        /// declared.
        /// </summary>
        public string ToXml()
        {
            StringBuilder builder = new StringBuilder();

            // OmitXmlDeclaration keeps any XML header out of the output even though
            // WriteStartDocument is called, so the string starts at the Document element; Indent
            // puts each element on its own line.
            System.Xml.XmlWriterSettings settings = new System.Xml.XmlWriterSettings()
            {
                OmitXmlDeclaration = true,
                Indent = true
            };

            // The writer buffers into the StringBuilder, and disposing it at the end of this block
            // flushes the remaining text, which is why the builder is read only after the block.
            using (System.Xml.XmlWriter writer = System.Xml.XmlWriter.Create(builder, settings))
            {
                writer.WriteStartDocument();

                writer.WriteStartElement("Document");

                // Written unconditionally, so an unset DivisionId goes out as 0.
                writer.WriteElementString("DivisionId", DivisionId.ToString());

                // IsNullOrEmpty treats an empty string like null, so an empty Title cannot be
                // sent; the same rule applies to each string check below.
                if (!string.IsNullOrEmpty(Title))
                {
                    writer.WriteElementString("Title", Title);
                }

                if (!string.IsNullOrEmpty(Description))
                {
                    writer.WriteElementString("Description", Description);
                }

                if (!string.IsNullOrEmpty(BuildingNumber))
                {
                    writer.WriteElementString("BuildingNumber", BuildingNumber);
                }

                if (!string.IsNullOrEmpty(Notes))
                {
                    writer.WriteElementString("Notes", Notes);
                }

                // The wrapper element is written only when there is at least one entry, each entry
                // becoming a Category child; Keywords below follow the same pattern.
                if (Categories != null && Categories.Count > 0)
                {
                    writer.WriteStartElement("Categories");

                    foreach (string category in Categories)
                    {
                        writer.WriteElementString("Category", category);
                    }

                    writer.WriteEndElement();
                }

                if (Keywords != null && Keywords.Count > 0)
                {
                    writer.WriteStartElement("Keywords");

                    foreach (string keyword in Keywords)
                    {
                        writer.WriteElementString("Keyword", keyword);
                    }

                    writer.WriteEndElement();
                }

                if (CustomProperties != null && CustomProperties.Count > 0)
                {
                    writer.WriteStartElement("CustomProperties");

                    // Each pair becomes a Property element whose Name attribute holds the key and
                    // whose text holds the value; the writer escapes characters such as ampersands
                    // in both.
                    foreach (var kvp in CustomProperties)
                    {
                        writer.WriteStartElement("Property");
                        writer.WriteAttributeString("Name", kvp.Key);
                        writer.WriteValue(kvp.Value);
                        writer.WriteEndElement();
                    }

                    writer.WriteEndElement();
                }

                if (!string.IsNullOrEmpty(EmailSender))
                {
                    writer.WriteElementString("EmailSender", EmailSender);
                }

                if (!string.IsNullOrEmpty(EmailSubject))
                {
                    writer.WriteElementString("EmailSubject", EmailSubject);
                }

                if (EmailDateTime.HasValue)
                {
                    // Formatted to whole seconds with a T separator and no fraction or time zone
                    // offset, so sub-second detail and the DateTimeKind are dropped.
                    writer.WriteElementString("EmailDateTime", EmailDateTime.Value.ToString("yyyy-MM-ddTHH:mm:ss"));
                }

                if (!string.IsNullOrEmpty(EmailRecipient))
                {
                    writer.WriteElementString("EmailRecipient", EmailRecipient);
                }

                if (!string.IsNullOrEmpty(EmailRecipientCC))
                {
                    writer.WriteElementString("EmailRecipientCC", EmailRecipientCC);
                }

                if (!string.IsNullOrEmpty(EmailRecipientBCC))
                {
                    writer.WriteElementString("EmailRecipientBCC", EmailRecipientBCC);
                }

                if (!string.IsNullOrEmpty(InvoiceNumber))
                {
                    writer.WriteElementString("InvoiceNumber", InvoiceNumber);
                }

                if (InvoiceDate.HasValue)
                {
                    // Only the date part is kept; any time of day on InvoiceDate is discarded.
                    writer.WriteElementString("InvoiceDate", InvoiceDate.Value.ToString("yyyy-MM-dd"));
                }

                if (UseLastExpenseCodeIfMissing.HasValue)
                {
                    // Written as lowercase true or false text; leaving the nullable unset omits
                    // the element, which is not the same as sending false. AllowMasterChartCode
                    // and IsManagerDocument follow the same rule.
                    writer.WriteElementString("UseLastExpenseCodeIfMissing", UseLastExpenseCodeIfMissing.Value ? "true" : "false");
                }

                if (AllowMasterChartCode.HasValue)
                {
                    writer.WriteElementString("AllowMasterChartCode", AllowMasterChartCode.Value ? "true" : "false");
                }

                if (!string.IsNullOrEmpty(CreditorAccountCode))
                {
                    writer.WriteElementString("CreditorAccountCode", CreditorAccountCode);
                }

                if (!string.IsNullOrEmpty(LotAccountCode))
                {
                    writer.WriteElementString("LotAccountCode", LotAccountCode);
                }

                if (InvoiceTotalAmount.HasValue)
                {
                    // The 0.00 format fixes two decimal places: 12.5 becomes 12.50, 3 becomes 3.00
                    // and 12.345 rounds to 12.35.
                    writer.WriteElementString("InvoiceTotalAmount", InvoiceTotalAmount.Value.ToString("0.00"));
                }

                if (InvoiceItems != null && InvoiceItems.Count > 0)
                {
                    writer.WriteStartElement("InvoiceItems");

                    foreach (InvoiceItem item in InvoiceItems)
                    {
                        // Every list entry gets its own InvoiceItem element, even when all three
                        // of its fields are unset, in which case the element is empty; Amount uses
                        // the same two-place format as the total.
                        writer.WriteStartElement("InvoiceItem");

                        if (!string.IsNullOrEmpty(item.AccountCode))
                        {
                            writer.WriteElementString("AccountCode", item.AccountCode);
                        }

                        if (item.Amount.HasValue)
                        {
                            writer.WriteElementString("Amount", item.Amount.Value.ToString("0.00"));
                        }

                        if (!string.IsNullOrEmpty(item.Description))
                        {
                            writer.WriteElementString("Description", item.Description);
                        }

                        writer.WriteEndElement();
                    }

                    writer.WriteEndElement();
                }

                if (IsManagerDocument.HasValue)
                {
                    writer.WriteElementString("IsManagerDocument", IsManagerDocument.Value ? "true" : "false");
                }

                if (!string.IsNullOrEmpty(ProfileName))
                {
                    writer.WriteElementString("ProfileName", ProfileName);
                }

                if (!string.IsNullOrEmpty(ExternalReference))
                {
                    writer.WriteElementString("ExternalReference", ExternalReference);
                }

                // Closes the Document element; WriteEndDocument then closes anything still open.
                writer.WriteEndElement();

                writer.WriteEndDocument();
            }

            // Read only after the using block, when the writer has been disposed and all output
            // flushed.
            return builder.ToString();
        }
    }

    /// <summary>
    /// Invoice line item details.
    /// </summary>
    public class InvoiceItem
    {
        /// <summary>
        /// Has no serialisation of its own; it is written only as part of
        /// DocumentPropertiesXml.ToXml, which omits its empty fields.
        /// </summary>
        public string AccountCode { get; set; }
        public decimal? Amount { get; set; }
        public string Description { get; set; }
    }

    /// <summary>
    /// Lot details.
    /// </summary>
    public class Lot
    {
        [JsonProperty(PropertyName = "divisionId")]
        public int DivisionId { get; set; }

        [JsonProperty(PropertyName = "buildingId")]
        public string BuildingId { get; set; }

        [JsonProperty(PropertyName = "lotAccountCode")]
        public string LotAccountCode { get; set; }

        [JsonProperty(PropertyName = "lotNumber")]
        public string LotNumber { get; set; }

        [JsonProperty(PropertyName = "unitNumber")]
        public string UnitNumber { get; set; }

        [JsonProperty(PropertyName = "storageSpaceNumber")]
        public string StorageSpaceNumber { get; set; }

        [JsonProperty(PropertyName = "carSpaceNumber")]
        public string CarSpaceNumber { get; set; }

        /// <summary>
        /// Entitlements are nullable decimals, so a lot without them stays null rather than 0.
        /// </summary>
        [JsonProperty(PropertyName = "contributionEntitlements")]
        public decimal? ContributionEntitlements { get; set; }

        [JsonProperty(PropertyName = "interestEntitlements")]
        public decimal? InterestEntitlements { get; set; }

        [JsonProperty(PropertyName = "titleReference")]
        public string TitleReference { get; set; }

        [JsonProperty(PropertyName = "addressLine1")]
        public string AddressLine1 { get; set; }

        [JsonProperty(PropertyName = "addressLine2")]
        public string AddressLine2 { get; set; }

        [JsonProperty(PropertyName = "addressLine3")]
        public string AddressLine3 { get; set; }
    }

    /// <summary>
    /// HTTP request validation error details.
    /// </summary>
    public class ValidationProblemDetails
    {
        [JsonProperty(PropertyName = "type")]
        public string Type { get; set; }

        [JsonProperty(PropertyName = "title")]
        public string Title { get; set; }

        /// <summary>
        /// Nullable so a problem body without a status leaves null instead of 0;
        /// ValidationException exposes an instance of this class as ErrorDetails.
        /// </summary>
        [JsonProperty(PropertyName = "status")]
        public int? Status { get; set; }

        [JsonProperty(PropertyName = "detail")]
        public string Detail { get; set; }

        [JsonProperty(PropertyName = "instance")]
        public string Instance { get; set; }
    }

    /// <summary>
    /// Optional parameters for AddDocumentFile.
    /// </summary>
    public class AddDocumentFileParams
    {
        public bool? ValidateOnly { get; set; }

        /// <summary>
        /// Returns the options as name and value strings for the query_params argument of
        /// JsonHttpClient's request methods; with ValidateOnly unset the dictionary is empty, and
        /// BuildUrlPath then adds no question mark to the path.
        /// </summary>
        public virtual Dictionary<string, string> ToDictionary()
        {
            Dictionary<string, string> result = new Dictionary<string, string>();

            // Only null is skipped, so false is still sent as validateOnly=false.
            if (ValidateOnly != null)
                result.Add("validateOnly", ValidateOnly.Value ? "true" : "false");

            return result;
        }
    }

    /// <summary>
    /// Optional parameters for querying for utility items.
    /// </summary>
    public class ODataParams
    {
        public string Filter { get; set; }
        public string OrderBy { get; set; }
        public int? Top { get; set; }

        /// <summary>
        /// Maps the set options to OData-style query names. JsonHttpClient.BuildUrlPath escapes
        /// only the values, so keys such as $filter reach the URL as written while spaces in values
        /// are percent-encoded: Filter isActive eq true with Top 10 gives the pairs
        /// $filter=isActive%20eq%20true and $top=10.
        /// </summary>
        public virtual Dictionary<string, string> ToDictionary()
        {
            Dictionary<string, string> result = new Dictionary<string, string>();

            // An empty string is skipped like null, so setting Filter or OrderBy to empty sends
            // nothing for it.
            if (!string.IsNullOrEmpty(Filter))
                result.Add("$filter", Filter);

            if (!string.IsNullOrEmpty(OrderBy))
                result.Add("$orderBy", OrderBy);

            // Only null is skipped, so Top set to 0 is still sent as $top=0.
            if (Top != null)
                result.Add("$top", Top.ToString());

            return result;
        }
    }

    /// <summary>
    /// Optional parameters for QueryBuildings.
    /// </summary>
    public class QueryBuildingsParams : ODataParams
    {
        public bool? ExcludeLost { get; set; }

        public override Dictionary<string, string> ToDictionary()
        {
            // Starts from the base dictionary so the OData options and excludeLost go out in one
            // query string; excludeLost differs from every base key, so Add does not meet a
            // duplicate, and only a null ExcludeLost leaves it out.
            Dictionary<string, string> result = base.ToDictionary();

            if (ExcludeLost != null)
                result.Add("excludeLost", ExcludeLost.Value ? "true" : "false");

            return result;
        }
    }
}

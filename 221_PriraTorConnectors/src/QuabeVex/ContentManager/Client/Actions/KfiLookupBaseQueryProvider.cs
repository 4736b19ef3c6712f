/*
 * Declares the settings that a query-driven KFI lookup field needs, reads them back, and turns
 * HPTRIM service-model reference objects into display strings. SettingDefinitions registers the
 * Query, ReturnFormat and ResultReturn settings under the same constant keys that LoadSettings
 * later reads, so the two always agree on key names. A property path such as
 * AccessControl[Name].Name is split by ParseNestedObjectPropertySelector into selectors, and
 * GetSubPropertySelectorsOrDefault drops the leading selector or falls back to a single name
 * selector. Each Get...RefPropertyValue method matches the first selector's name, ignoring case,
 * against a fixed list of properties and passes the value to the ValueFormatter overload that fits
 * that property's declared type.
 */
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Core;
using HP.HPTRIM.ServiceModel;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.Connectors.QuabeVex.ContentManager.Client.Actions
{
    /// <summary>
    /// Abstract base for lookup query providers: concrete subclasses must implement
    /// ShowBrowseDialog, while the other virtual members supply defaults that subclasses may
    /// override. The static helpers and the property getters need no subclass state, and a subclass
    /// can call them directly.
    /// </summary>
    internal abstract class KfiLookupBaseQueryProvider
    {
        /// <summary>
        /// One step of a parsed property path: Name is the property to read and Key is the text
        /// between square brackets, or null when the step had no brackets. A default-constructed
        /// instance has a null Name, and any of the getters below would throw on it when they call
        /// ToLowerInvariant.
        /// </summary>
        internal struct ObjectPropertySelector
        {
            /// <summary>
            /// Stores both values exactly as given, with no trimming or validation, so an empty
            /// Name from input such as "[x]" is kept as an empty string.
            /// </summary>
            public ObjectPropertySelector(string name, string key)
            {
                Name = name;
                Key = key;
            }
            public string Name { get; }

            public string Key { get; }
        }

        /// <summary>
        /// Set once in the constructor and checked for null there, so every instance holds a
        /// non-null connector; it is internal so that derived providers can reach it.
        /// </summary>
        internal readonly Connector _connector;

        // Setting names
        private const string QUERY = "Query";
        /// <summary>
        /// These keys are used both when the settings are registered and when they are loaded;
        /// because both sides go through the same constants, they cannot drift apart.
        /// </summary>
        private const string RETURN_FORMAT = "ReturnFormat";
        private const string RESULT_RETURN = "ResultReturn";
        /// <summary>
        /// Default and first entry of the result-return list.
        /// </summary>
        private const string RESULT_RETURN_FIRST = "First";
        /// <summary>
        /// LoadSettings turns on definitive mode only when the stored value equals this string
        /// exactly (ordinal, case-sensitive). "First", an empty value or a differently cased
        /// "definitive" all give ResultReturnDefinitive false.
        /// </summary>
        private const string RESULT_RETURN_DEFINITIVE = "Definitive";

        // Query result return options
        private static readonly string[] RESULT_RETURN_OPTIONS = new[]
        {
            RESULT_RETURN_FIRST,
            RESULT_RETURN_DEFINITIVE
        };

        /// <summary>
        /// Fails fast on a null connector, so derived classes can use _connector without a null
        /// check.
        /// </summary>
        public KfiLookupBaseQueryProvider(Connector connector)
        {
            _connector = connector ?? throw new ArgumentNullException(nameof(connector));
        }

        /// <summary>
        /// Every concrete provider must supply this. The caller passes in the two lists, along with
        /// the connection and field settings.
        /// </summary>
        public abstract ActionResult ShowBrowseDialog(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values);

        /// <summary>
        /// Default for providers with no hidden column: it reports false and always succeeds, so
        /// callers can query any provider without a type check.
        /// </summary>
        public virtual ActionResult FieldReturnsHiddenData(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out bool returns_hidden_data)
        {
            returns_hidden_data = false;
            return ActionResult.Success;
        }

        /// <summary>
        /// Default has no value source: any provider that does not override this throws
        /// NotSupportedException instead of returning a failed ActionResult, so the caller gets an
        /// exception rather than a status.
        /// </summary>
        public virtual ActionResult GetFieldValues(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values)
        {
            throw new NotSupportedException();
        }
        /// <summary>
        /// Default reports a single-value field and succeeds; providers that can return several
        /// values override this.
        /// </summary>
        public virtual ActionResult GetKfiFieldType(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out KfiFieldTypes field_type)
        {
            field_type = KfiFieldTypes.Single;
            return ActionResult.Success;
        }

        /// <summary>
        /// Adds the three settings to kfi_field_settings and always returns true. Their keys are
        /// QUERY, RETURN_FORMAT and RESULT_RETURN, the same keys LoadSettings indexes, so renaming
        /// a constant changes both registration and lookup together.
        /// </summary>
        public virtual bool SettingDefinitions(IContext context, ISettings kfi_field_settings)
        {
            // Query is a browse setting with a Plus button, is editable, and defaults to an empty
            // string. The help text gives the query form as name:value.
            kfi_field_settings.AddBrowseSetting(QUERY, QUERY, "Enter the metadata query to use for finding records to be imported (i.e. OCRStatus:Requested)", ConnectorBrowseButtons.Plus, ConnectorEditModes.Editable, "", null, null);
            // The return format has no validation and defaults to empty. The help text describes
            // curly-brace placeholders such as {Description} for property values.
            kfi_field_settings.AddTextSetting(RETURN_FORMAT, "Return Format", "Specify the return text format, including placeholders to be used to retrieve the query lookup value. eg: {Description}", ConnectorTextBoxValidations.None, "", null, null);
            // Registered as a ConnectorEditModes.ReadOnly list offering the two
            // RESULT_RETURN_OPTIONS, with RESULT_RETURN_FIRST preselected.
            kfi_field_settings.AddListSetting(RESULT_RETURN, "Query Result Return", "Specify the type of result to be returned. If to use the first result, select \"First\". If there's a possibility of multiple results, the \"Definitive\" option can be used. This will not allow a value to be input into the field as PriraTor will not know which one to select.", ConnectorEditModes.ReadOnly, RESULT_RETURN_FIRST, RESULT_RETURN_OPTIONS, null, null);
            return true;
        }

        /// <summary>
        /// Builds a new KfiLookupBaseQueryProviderSettings on each call by indexing
        /// kfi_field_settings with the same keys SettingDefinitions registered. It is static and
        /// protected, so derived providers call it without touching instance state.
        /// </summary>
        protected static KfiLookupBaseQueryProviderSettings LoadSettings(IContext context, ISettings kfi_field_settings)
        {
            // Query and ReturnFormat are copied as raw strings. ResultReturnDefinitive is true
            // only for an exact "Definitive" match; for example, a stored "First" gives false.
            var settings = new KfiLookupBaseQueryProviderSettings
            {
                Query = kfi_field_settings[QUERY].Value,
                ReturnFormat = kfi_field_settings[RETURN_FORMAT].Value,
                ResultReturnDefinitive = kfi_field_settings[RESULT_RETURN].Value == RESULT_RETURN_DEFINITIVE
            };
            return settings;
        }

        /// <summary>
        /// Parse an input value for nested objects or selectors i.e. <c>AccessControl[Name].Name</c>
        /// </summary>
        /// <param name="input_value"></param>
        /// <returns></returns>
        internal static IEnumerable<ObjectPropertySelector> ParseNestedObjectPropertySelector(string input_value)
        {
            // Splits on every '.' first, then looks for brackets within each part. Tracing
            // "AccessControl[Name].Name": the parts are "AccessControl[Name]" and "Name", which
            // give (AccessControl, Name) and (Name, null). The Select is deferred, so the lambda
            // runs again each time the result is enumerated, and a null input_value throws
            // NullReferenceException straight away at Split.
            return input_value.Split('.').Select(part =>
            {
                // A part counts as keyed only when it contains both brackets. "a[b" has no ']', so
                // it becomes a selector named "a[b". A dot inside brackets is split first, so
                // "a[b.c]" yields the plain selectors "a[b" and "c]".
                if (part.Contains('[') && part.Contains(']'))
                {
                    // Splitting on both bracket characters turns "x[y]" into "x", "y" and an empty
                    // trailing piece, so element 0 is the name and element 1 is the key. Any text
                    // after ']' (as in "x[y]z") and any further bracket pairs are dropped.
                    var key_name = part.Split(new[] { '[', ']' });
                    var name = key_name.ElementAt(0);
                    var key = key_name.ElementAt(1);
                    return new ObjectPropertySelector(name, key);
                }
                // A part without both brackets becomes a selector with a null key; an empty part
                // from ".." or a leading dot becomes an empty name.
                return new ObjectPropertySelector(part, null);
            });
        }

        /// <summary>
        /// Gets a sub property selector or a default sub property selector of <c>Name</c>.
        /// </summary>
        /// <param name="property_selectors"></param>
        /// <returns></returns>
        internal static IEnumerable<ObjectPropertySelector> GetSubPropertySelectorsOrDefault(IEnumerable<ObjectPropertySelector> property_selectors)
        {
            // The first selector names the outer property itself, so the remaining ones describe
            // what to read from that property's value. For AccessControl[Name].Name, this leaves
            // only (Name, null).
            property_selectors = property_selectors.Skip(1);
            // Any enumerates the skipped sequence once, and the caller enumerates it again.
            // Because the source may be the deferred parse, the parsing lambda runs again on each
            // pass.
            if (property_selectors.Any())
            {
                return property_selectors;
            }
            // With no further path step, the fallback reads "name"; for example, "Title" alone
            // yields ("name", null). The lowercase form matches because the getters lowercase
            // before comparing. Of the switches here, only the jurisdiction and classification
            // getters have a "name" case; the record and location switches send it to their
            // default branch, which throws ArgumentException.
            return new[]
            {
                new ObjectPropertySelector("name",  null)
            };
        }

        /// <summary>
        /// Reads the nested Name's string value; a null Name gives null through the
        /// null-conditional, rather than throwing.
        /// </summary>
        internal static string ValueFormatter(RecordTypeRef trim_record_type_ref)
        {
            return trim_record_type_ref.Name?.Value;
        }

        /// <summary>
        /// Returns the wrapped string unchanged, including null.
        /// </summary>
        internal static string ValueFormatter(TrimStringProperty trim_string)
        {
            return trim_string.Value;
        }

        /// <summary>
        /// Picks the output format from the two clear flags, so a date-only or time-only value is
        /// not padded with a meaningless part. The four flag combinations map to exactly four
        /// outcomes, and a null DateTime gives null in the first three.
        /// </summary>
        internal static string ValueFormatter(TrimDateTime trim_datetime)
        {
            // Both date and time are set: the "u" pattern gives yyyy-MM-dd HH:mm:ssZ. That
            // standard format appends Z without converting the value to UTC.
            if (!trim_datetime.IsClear && !trim_datetime.IsTimeClear)
                return trim_datetime.DateTime?.ToString("u");
            // The date part is clear but a time is present, so only the 24-hour time HH:mm:ss is
            // returned.
            if (trim_datetime.IsClear && !trim_datetime.IsTimeClear)
                return trim_datetime.DateTime?.ToString("HH:mm:ss");
            // The time part is clear, so only the ISO-style date yyyy-MM-dd is returned.
            if (!trim_datetime.IsClear && trim_datetime.IsTimeClear)
                return trim_datetime.DateTime?.ToString("yyyy-MM-dd");
            // Both parts are clear, so the value is treated as empty and null is returned rather
            // than a formatted default.
            return null;
        }

        /// <summary>
        /// Generic fallback for struct-valued TRIM properties such as flags, numbers or enums: the
        /// value is turned into text by string interpolation, which formats numbers with the
        /// current culture.
        /// </summary>
        internal static string ValueFormatter<T>(TrimProperty<T> trim_struct) where T : struct
        {
            return $"{trim_struct.Value}";
        }

        /// <summary>
        /// Interpolation formats the number with the current culture's default numeric format.
        /// </summary>
        internal static string ValueFormatter(long trim_long)
        {
            return $"{trim_long}";
        }

        /// <summary>
        /// Lets plain string properties go through the same ValueFormatter call shape as the
        /// wrapped ones; the value is returned as is.
        /// </summary>
        internal static string ValueFormatter(string trim_string)
        {
            return trim_string;
        }

        /// <summary>
        /// Resolves one record property to text. The first selector's name is matched against a
        /// fixed list, and the chosen property goes to the ValueFormatter overload picked at
        /// compile time from its declared type. Only the first selector's Name is read here; its
        /// Key and any later selectors are ignored.
        /// </summary>
        internal string GetRecordRefPropertyValue(RecordRef record, IEnumerable<ObjectPropertySelector> property_selectors)
        {
            // A null record returns null rather than throwing, so a missing reference simply gives
            // no value.
            if (record == null)
                return null;

            // First throws InvalidOperationException on an empty sequence, so callers must pass at
            // least one selector; an empty input string still parses to one selector with an empty
            // name.
            var property_selector = property_selectors.First();
            // Comparing in lowercase invariant form makes the match case-insensitive and
            // culture-neutral: "DateCreated", "datecreated" and "DATECREATED" all take the
            // datecreated branch. Each new case label must therefore be written fully in
            // lowercase, or it will never match.
            switch (property_selector.Name.ToLowerInvariant())
            {
                // Properties that are themselves objects, such as AccessControl, are formatted
                // here as a whole value; the bracketed key of the selector is not consulted.
                case "accesscontrol":
                    return ValueFormatter(record.AccessControl);
                case "accessionnumber":
                    return ValueFormatter(record.AccessionNumber);
                case "actions":
                    return ValueFormatter(record.Actions);
                case "aggregateddisposal":
                    return ValueFormatter(record.AggregatedDisposal);
                case "allcontacts":
                    return ValueFormatter(record.AllContacts);
                case "allholds":
                    return ValueFormatter(record.AllHolds);
                case "allmeetings":
                    return ValueFormatter(record.AllMeetings);
                case "allparts":
                    return ValueFormatter(record.AllParts);
                case "allversions":
                    return ValueFormatter(record.AllVersions);
                case "alternatecontentscount":
                    return ValueFormatter(record.AlternateContentsCount);
                case "alternativecontainers":
                    return ValueFormatter(record.AlternativeContainers);
                case "alternativecontents":
                    return ValueFormatter(record.AlternativeContents);
                case "archivepermdate":
                    return ValueFormatter(record.ArchivePermDate);
                case "archivetransferdate":
                    return ValueFormatter(record.ArchiveTransferDate);
                case "attachedkeywords":
                    return ValueFormatter(record.AttachedKeywords);
                case "autoclassificationconfidencelevel":
                    return ValueFormatter(record.AutoClassificationConfidenceLevel);
                case "autorendertopdfonsave":
                    return ValueFormatter(record.AutoRenderToPDFOnSave);
                case "barcode":
                    return ValueFormatter(record.Barcode);
                case "bypassrecordtypeaccesscontrols":
                    return ValueFormatter(record.BypassRecordTypeAccessControls);
                case "csdeclassifydetails":
                    return ValueFormatter(record.CSdeclassifyDetails);
                case "csdeclassifyon":
                    return ValueFormatter(record.CSdeclassifyOn);
                case "csdowngradedetails":
                    return ValueFormatter(record.CSdowngradeDetails);
                case "csdowngradeon":
                    return ValueFormatter(record.CSdowngradeOn);
                case "csguideentries":
                    return ValueFormatter(record.CSguideEntries);
                case "csinitialsecurity":
                    return ValueFormatter(record.CSinitialSecurity);
                case "cslastreviewed":
                    return ValueFormatter(record.CSlastReviewed);
                case "cslastupdatedetails":
                    return ValueFormatter(record.CSlastUpdateDetails);
                case "cssecuritydetails":
                    return ValueFormatter(record.CSsecurityDetails);
                case "canuseclassification":
                    return ValueFormatter(record.CanUseClassification);
                case "checkedouton":
                    return ValueFormatter(record.CheckedOutOn);
                case "checkedoutpath":
                    return ValueFormatter(record.CheckedOutPath);
                case "clientname":
                    return ValueFormatter(record.ClientName);
                case "clientnumber":
                    return ValueFormatter(record.ClientNumber);
                case "consignment":
                    return ValueFormatter(record.Consignment);
                case "contents":
                    return ValueFormatter(record.Contents);
                // "contexturl" is an alias: it reads record.Uri, just like the "uri" case, so both
                // names return the same text.
                case "contexturl":
                    return ValueFormatter(record.Uri);
                case "conversationid":
                    return ValueFormatter(record.ConversationId);
                case "currentaction":
                    return ValueFormatter(record.CurrentAction);
                case "dateassigned":
                    return ValueFormatter(record.DateAssigned);
                case "dateclosed":
                    return ValueFormatter(record.DateClosed);
                case "datecreated":
                    return ValueFormatter(record.DateCreated);
                case "datedue":
                    return ValueFormatter(record.DateDue);
                case "datefinalized":
                    return ValueFormatter(record.DateFinalized);
                case "dateimported":
                    return ValueFormatter(record.DateImported);
                case "dateinactive":
                    return ValueFormatter(record.DateInactive);
                case "datemodified":
                    return ValueFormatter(record.DateModified);
                case "datepublished":
                    return ValueFormatter(record.DatePublished);
                case "datereceived":
                    return ValueFormatter(record.DateReceived);
                case "dateregistered":
                    return ValueFormatter(record.DateRegistered);
                case "datesuperseded":
                    return ValueFormatter(record.DateSuperseded);
                case "destructiondate":
                    return ValueFormatter(record.DestructionDate);
                case "disposaldate":
                    return ValueFormatter(record.DisposalDate);
                case "dispositionchangeddate":
                    return ValueFormatter(record.DispositionChangedDate);
                case "dispositionschedule":
                    return ValueFormatter(record.DispositionSchedule);
                case "documentattachpending":
                    return ValueFormatter(record.DocumentAttachPending);
                case "documentdetails":
                    return ValueFormatter(record.DocumentDetails);
                case "documentlastaccesseddate":
                    return ValueFormatter(record.DocumentLastAccessedDate);
                case "documentsize":
                    return ValueFormatter(record.DocumentSize);
                case "documenttype":
                    return ValueFormatter(record.DocumentType);
                case "editstate":
                    return ValueFormatter(record.EditState);
                case "esource":
                    return ValueFormatter(record.ESource);
                case "estoreid":
                    return ValueFormatter(record.EStoreId);
                case "extension":
                    return ValueFormatter(record.Extension);
                case "externalreference":
                    return ValueFormatter(record.ExternalReference);
                case "filepath":
                    return ValueFormatter(record.FilePath);
                case "finalizeonsave":
                    return ValueFormatter(record.FinalizeOnSave);
                case "foreignbarcode":
                    return ValueFormatter(record.ForeignBarcode);
                case "fullclassification":
                    return ValueFormatter(record.FullClassification);
                case "generatedtitle":
                    return ValueFormatter(record.GeneratedTitle);
                case "gpslocation":
                    return ValueFormatter(record.GpsLocation);
                case "hasemailattachments":
                    return ValueFormatter(record.HasEmailAttachments);
                case "hashold":
                    return ValueFormatter(record.HasHold);
                case "haslinkeddocuments":
                    return ValueFormatter(record.HasLinkedDocuments);
                case "history":
                    return ValueFormatter(record.History);
                case "homespacenumber":
                    return ValueFormatter(record.HomeSpaceNumber);
                case "idolmetadataxml":
                    return ValueFormatter(record.IdolMetadataXML);
                case "ischeckedout":
                    return ValueFormatter(record.IsCheckedOut);
                case "iscontainer":
                    return ValueFormatter(record.IsContainer);
                case "iselectronic":
                    return ValueFormatter(record.IsElectronic);
                case "isenclosed":
                    return ValueFormatter(record.IsEnclosed);
                case "isinpartseries":
                    return ValueFormatter(record.IsInPartSeries);
                case "isrootofpartseries":
                    return ValueFormatter(record.IsRootOfPartSeries);
                case "issigned":
                    return ValueFormatter(record.IsSigned);
                case "jurisdictions":
                    return ValueFormatter(record.Jurisdictions);
                case "keywords":
                    return ValueFormatter(record.Keywords);
                case "lastactiondate":
                    return ValueFormatter(record.LastActionDate);
                case "longnumber":
                    return ValueFormatter(record.LongNumber);
                case "makeinactivedate":
                    return ValueFormatter(record.MakeInactiveDate);
                case "manualdestructiondate":
                    return ValueFormatter(record.ManualDestructionDate);
                case "mattername":
                    return ValueFormatter(record.MatterName);
                case "matternumber":
                    return ValueFormatter(record.MatterNumber);
                case "messageid":
                    return ValueFormatter(record.MessageId);
                case "mimetype":
                    return ValueFormatter(record.MimeType);
                case "movementhistory":
                    return ValueFormatter(record.MovementHistory);
                case "myauthorizationcomments":
                    return ValueFormatter(record.MyAuthorizationComments);
                case "myauthorizationcomplete":
                    return ValueFormatter(record.MyAuthorizationComplete);
                case "myreviewcomments":
                    return ValueFormatter(record.MyReviewComments);
                case "myreviewcomplete":
                    return ValueFormatter(record.MyReviewComplete);
                case "nbrpages":
                    return ValueFormatter(record.NbrPages);
                case "needsauthorization":
                    return ValueFormatter(record.NeedsAuthorization);
                case "needsdataentryform":
                    return ValueFormatter(record.NeedsDataEntryForm);
                case "needsreview":
                    return ValueFormatter(record.NeedsReview);
                case "nexttaskdue":
                    return ValueFormatter(record.NextTaskDue);
                case "notes":
                    return ValueFormatter(record.Notes);
                case "number":
                    return ValueFormatter(record.Number);
                case "overdueactions":
                    return ValueFormatter(record.OverdueActions);
                case "preservehierarchyondataentry":
                    return ValueFormatter(record.PreserveHierarchyOnDataEntry);
                case "priority":
                    return ValueFormatter(record.Priority);
                case "redactedfrom":
                    return ValueFormatter(record.RedactedFrom);
                case "redactionsof":
                    return ValueFormatter(record.RedactionsOf);
                case "relatedrecs":
                    return ValueFormatter(record.RelatedRecs);
                case "renditioncount":
                    return ValueFormatter(record.RenditionCount);
                case "requests":
                    return ValueFormatter(record.Requests);
                case "returnduedatetime":
                    return ValueFormatter(record.ReturnDueDateTime);
                case "reviewdate":
                    return ValueFormatter(record.ReviewDate);
                case "reviewduedate":
                    return ValueFormatter(record.ReviewDueDate);
                case "reviewstatedate":
                    return ValueFormatter(record.ReviewStateDate);
                case "revisioncount":
                    return ValueFormatter(record.RevisionCount);
                case "revisionnumber":
                    return ValueFormatter(record.RevisionNumber);
                case "saparchivedate":
                    return ValueFormatter(record.SapArchiveDate);
                case "saparchivelinkvsn":
                    return ValueFormatter(record.SapArchiveLinkVsn);
                case "sapbusinessid":
                    return ValueFormatter(record.SapBusinessId);
                case "sapbusinessobject":
                    return ValueFormatter(record.SapBusinessObject);
                case "sapcreatorname":
                    return ValueFormatter(record.SapCreatorName);
                case "sapcustomername":
                    return ValueFormatter(record.SapCustomerName);
                case "sapcustomernumber":
                    return ValueFormatter(record.SapCustomerNumber);
                case "sapdocumentid":
                    return ValueFormatter(record.SapDocumentId);
                case "sapdocumentprotection":
                    return ValueFormatter(record.SapDocumentProtection);
                case "sapdocumenttype":
                    return ValueFormatter(record.SapDocumentType);
                case "sapmodifieddate":
                    return ValueFormatter(record.SapModifiedDate);
                case "sapreposid":
                    return ValueFormatter(record.SapReposId);
                case "scheduleddisposaldate":
                    return ValueFormatter(record.ScheduledDisposalDate);
                case "security":
                    return ValueFormatter(record.Security);
                case "securitylocks":
                    return ValueFormatter(record.SecurityLocks);
                case "spfarmguid":
                    return ValueFormatter(record.SpFarmGUID);
                case "spguid":
                    return ValueFormatter(record.SpGUID);
                case "splistitemcount":
                    return ValueFormatter(record.SpListItemCount);
                case "splisttype":
                    return ValueFormatter(record.SpListType);
                case "spsitecollectionguid":
                    return ValueFormatter(record.SpSiteCollectionGUID);
                case "spurl":
                    return ValueFormatter(record.SpURL);
                case "suggestedfilename":
                    return ValueFormatter(record.SuggestedFileName);
                case "title":
                    return ValueFormatter(record.Title);
                case "toplevelactions":
                    return ValueFormatter(record.TopLevelActions);
                case "typedtitle":
                    return ValueFormatter(record.TypedTitle);
                case "uri":
                    return ValueFormatter(record.Uri);
                case "viewpaneid":
                    return ValueFormatter(record.ViewPaneId);
                // Any name not listed lands here. The message quotes the caller's original casing,
                // not the lowercased form used for matching.
                default:
                    throw new ArgumentException($"Record property '{property_selector.Name}' is not supported");
            }
        }

        /// <summary>
        /// Same lookup pattern as the record getter, restricted to the nine jurisdiction properties
        /// listed. A null jurisdiction returns null.
        /// </summary>
        internal string GetJurisdictionRefPropertyValue(JurisdictionRef jurisdiction, IEnumerable<ObjectPropertySelector> property_selectors)
        {
            if (jurisdiction == null)
                return null;

            // Throws on an empty selector sequence. Only the first selector's Name takes part in
            // the match.
            var property_selector = property_selectors.First();
            // Case-insensitive match. For example, "IsActive" is lowercased to "isactive" and
            // takes that branch.
            switch (property_selector.Name.ToLowerInvariant())
            {
                case "activedescription":
                    return ValueFormatter(jurisdiction.ActiveDescription);
                case "activefrom":
                    return ValueFormatter(jurisdiction.ActiveFrom);
                case "activeto":
                    return ValueFormatter(jurisdiction.ActiveTo);
                case "comments":
                    return ValueFormatter(jurisdiction.Comments);
                case "description":
                    return ValueFormatter(jurisdiction.Description);
                case "isactive":
                    return ValueFormatter(jurisdiction.IsActive);
                case "jurisdictiontype":
                    return ValueFormatter(jurisdiction.JurisdictionType);
                case "members":
                    return ValueFormatter(jurisdiction.Members);
                // Matches the default "name" selector that GetSubPropertySelectorsOrDefault
                // returns when no deeper path is given.
                case "name":
                    return ValueFormatter(jurisdiction.Name);
                default:
                    // Unknown jurisdiction property names throw ArgumentException with the name as
                    // the caller wrote it.
                    throw new ArgumentException($"Jurisdiction property '{property_selector.Name}' is not supported");
            }
        }

        /// <summary>
        /// Resolves a classification property to text the same way as the other getters. A null
        /// classification returns null, and only the first selector's name is consulted.
        /// </summary>
        internal string GetClassificationRefPropertyValue(ClassificationRef classification, IEnumerable<ObjectPropertySelector> property_selectors)
        {
            if (classification == null)
                return null;

            // An empty selector sequence makes First throw InvalidOperationException before any
            // matching happens.
            var property_selector = property_selectors.First();
            // Lowercasing lets selectors use any casing, such as "IdNumber" or "IDNUMBER".
            switch (property_selector.Name.ToLowerInvariant())
            {
                case "accesscontrol":
                    return ValueFormatter(classification.AccessControl);
                case "activedescription":
                    return ValueFormatter(classification.ActiveDescription);
                case "activefrom":
                    return ValueFormatter(classification.ActiveFrom);
                case "activeto":
                    return ValueFormatter(classification.ActiveTo);
                case "canattachrecords":
                    return ValueFormatter(classification.CanAttachRecords);
                case "childlastnumber":
                    return ValueFormatter(classification.ChildLastNumber);
                case "childpattern":
                    return ValueFormatter(classification.ChildPattern);
                case "classofrecord":
                    return ValueFormatter(classification.ClassOfRecord);
                case "containercreation":
                    return ValueFormatter(classification.ContainerCreation);
                case "containerdateinterval":
                    return ValueFormatter(classification.ContainerDateInterval);
                case "containerhasdaterange":
                    return ValueFormatter(classification.ContainerHasDateRange);
                case "containerperowner":
                    return ValueFormatter(classification.ContainerPerOwner);
                case "containersizethreshold":
                    return ValueFormatter(classification.ContainerSizeThreshold);
                case "idnumber":
                    return ValueFormatter(classification.IdNumber);
                case "idnumberuncompressed":
                    return ValueFormatter(classification.IdNumberUncompressed);
                case "idolcategory":
                    return ValueFormatter(classification.IdolCategory);
                case "isactive":
                    return ValueFormatter(classification.IsActive);
                case "isapproved":
                    return ValueFormatter(classification.IsApproved);
                case "levelnumber":
                    return ValueFormatter(classification.LevelNumber);
                case "levelnumberuncompressed":
                    return ValueFormatter(classification.LevelNumberUncompressed);
                case "minimumconfidencelevel":
                    return ValueFormatter(classification.MinimumConfidenceLevel);
                // Reached by the default "name" selector, so a classification path without a
                // deeper step returns the classification's name.
                case "name":
                    return ValueFormatter(classification.Name);
                case "notes":
                    return ValueFormatter(classification.Notes);
                case "numberingismanual":
                    return ValueFormatter(classification.NumberingIsManual);
                case "pendingautoclassification":
                    return ValueFormatter(classification.PendingAutoClassification);
                case "policycentreguid":
                    return ValueFormatter(classification.PolicyCentreGUID);
                case "preventautoclassification":
                    return ValueFormatter(classification.PreventAutoClassification);
                case "recordlastnumber":
                    return ValueFormatter(classification.RecordLastNumber);
                case "recordpattern":
                    return ValueFormatter(classification.RecordPattern);
                case "title":
                    return ValueFormatter(classification.Title);
                case "uri":
                    return ValueFormatter(classification.Uri);
                // Any property not in this list throws ArgumentException, with the caller's casing
                // in the message.
                default:
                    throw new ArgumentException($"Classification property '{property_selector.Name}' is not supported");
            }
        }

        /// <summary>
        /// Resolves a location property to text using the same first-selector, lowercase-match
        /// pattern. A null location returns null, and the selector's Key is not read.
        /// </summary>
        internal string GetLocationRefPropertyValue(LocationRef location, IEnumerable<ObjectPropertySelector> property_selectors)
        {
            if (location == null)
                return null;

            // First throws on an empty sequence. Later selectors are ignored here.
            var property_selector = property_selectors.First();
            // Matching is case-insensitive through ToLowerInvariant. This switch has no "name"
            // case, so the default sub-selector from GetSubPropertySelectorsOrDefault falls
            // through to the exception below.
            switch (property_selector.Name.ToLowerInvariant())
            {
                case "accesscontrol":
                    return ValueFormatter(location.AccessControl);
                case "activedescription":
                    return ValueFormatter(location.ActiveDescription);
                case "activefrom":
                    return ValueFormatter(location.ActiveFrom);
                case "activeto":
                    return ValueFormatter(location.ActiveTo);
                case "actualbarcode":
                    return ValueFormatter(location.ActualBarcode);
                case "additionallogin":
                    return ValueFormatter(location.AdditionalLogin);
                case "afterhoursphonenumber":
                    return ValueFormatter(location.AfterHoursPhoneNumber);
                case "alladministrators":
                    return ValueFormatter(location.AllAdministrators);
                case "allmembers":
                    return ValueFormatter(location.AllMembers);
                case "allmemberships":
                    return ValueFormatter(location.AllMemberships);
                case "allmembershipsrecursive":
                    return ValueFormatter(location.AllMembershipsRecursive);
                case "candeliverdirect":
                    return ValueFormatter(location.CanDeliverDirect);
                case "canlogin":
                    return ValueFormatter(location.CanLogin);
                case "cutofftime":
                    return ValueFormatter(location.CutoffTime);
                case "dateofbirth":
                    return ValueFormatter(location.DateOfBirth);
                case "delivercontainersonly":
                    return ValueFormatter(location.DeliverContainersOnly);
                case "emailaddress":
                    return ValueFormatter(location.EmailAddress);
                case "faxnumber":
                    return ValueFormatter(location.FaxNumber);
                case "firstinitial":
                    return ValueFormatter(location.FirstInitial);
                case "foreignbarcode":
                    return ValueFormatter(location.ForeignBarcode);
                case "formalpreamble":
                    return ValueFormatter(location.FormalPreamble);
                case "formattedaddress":
                    return ValueFormatter(location.FormattedAddress);
                case "formattedname":
                    return ValueFormatter(location.FormattedName);
                case "fullformattedname":
                    return ValueFormatter(location.FullFormattedName);
                case "gendervalue":
                    return ValueFormatter(location.GenderValue);
                case "givennames":
                    return ValueFormatter(location.GivenNames);
                case "gpslocation":
                    return ValueFormatter(location.GpsLocation);
                case "hasavalidlogin":
                    return ValueFormatter(location.HasAValidLogin);
                case "holdingorganizationname":
                    return ValueFormatter(location.HoldingOrganizationName);
                case "homedataset":
                    return ValueFormatter(location.HomeDataset);
                case "honorific":
                    return ValueFormatter(location.Honorific);
                case "idnumber":
                    return ValueFormatter(location.IdNumber);
                case "informalpreamble":
                    return ValueFormatter(location.InformalPreamble);
                case "initials":
                    return ValueFormatter(location.Initials);
                case "internetmailaddress":
                    return ValueFormatter(location.InternetMailAddress);
                case "isactive":
                    return ValueFormatter(location.IsActive);
                case "isvisitor":
                    return ValueFormatter(location.IsVisitor);
                case "iswithin":
                    return ValueFormatter(location.IsWithin);
                case "jobdescription":
                    return ValueFormatter(location.JobDescription);
                case "keepaddresshistory":
                    return ValueFormatter(location.KeepAddressHistory);
                case "ldapsynchdn":
                    return ValueFormatter(location.LdapSynchDN);
                case "ldapsynchenabled":
                    return ValueFormatter(location.LdapSynchEnabled);
                case "ldapsynchlastupdated":
                    return ValueFormatter(location.LdapSynchLastUpdated);
                case "logindetails":
                    return ValueFormatter(location.LoginDetails);
                case "loginexpires":
                    return ValueFormatter(location.LoginExpires);
                case "logsinas":
                    return ValueFormatter(location.LogsInAs);
                case "longhonorific":
                    return ValueFormatter(location.LongHonorific);
                case "mobilenumber":
                    return ValueFormatter(location.MobileNumber);
                case "nickname":
                    return ValueFormatter(location.NickName);
                case "notes":
                    return ValueFormatter(location.Notes);
                case "oldpostaladdresses":
                    return ValueFormatter(location.OldPostalAddresses);
                case "oldpostaladdressesiso":
                    return ValueFormatter(location.OldPostalAddressesISO);
                case "oldstreetaddresses":
                    return ValueFormatter(location.OldStreetAddresses);
                case "oldstreetaddressesiso":
                    return ValueFormatter(location.OldStreetAddressesISO);
                case "phonenumber":
                    return ValueFormatter(location.PhoneNumber);
                case "postnominal":
                    return ValueFormatter(location.PostNominal);
                case "postaladdress":
                    return ValueFormatter(location.PostalAddress);
                case "requestresponsehigh":
                    return ValueFormatter(location.RequestResponseHigh);
                case "requestresponselow":
                    return ValueFormatter(location.RequestResponseLow);
                case "requestresponsemedium":
                    return ValueFormatter(location.RequestResponseMedium);
                case "requestsneedapproval":
                    return ValueFormatter(location.RequestsNeedApproval);
                case "reviewdate":
                    return ValueFormatter(location.ReviewDate);
                case "salutation":
                    return ValueFormatter(location.Salutation);
                case "securitykeys":
                    return ValueFormatter(location.SecurityKeys);
                case "securitystring":
                    return ValueFormatter(location.SecurityString);
                case "sortname":
                    return ValueFormatter(location.SortName);
                case "streetaddress":
                    return ValueFormatter(location.StreetAddress);
                case "surname":
                    return ValueFormatter(location.Surname);
                case "surnamenoprefix":
                    return ValueFormatter(location.SurnameNoPrefix);
                case "surnameprefix":
                    return ValueFormatter(location.SurnamePrefix);
                case "typeoflocation":
                    return ValueFormatter(location.TypeOfLocation);
                case "uri":
                    return ValueFormatter(location.Uri);
                case "usedforstatistics":
                    return ValueFormatter(location.UsedForStatistics);
                case "userlicensetype":
                    return ValueFormatter(location.UserLicenseType);
                case "usertype":
                    return ValueFormatter(location.UserType);
                case "viewpaneid":
                    return ValueFormatter(location.ViewPaneId);
                case "webpage":
                    return ValueFormatter(location.WebPage);
                // Unknown location property names, including "name", throw ArgumentException
                // quoting the original text.
                default:
                    throw new ArgumentException($"Location property '{property_selector.Name}' is not supported");
            }
        }
    }
}

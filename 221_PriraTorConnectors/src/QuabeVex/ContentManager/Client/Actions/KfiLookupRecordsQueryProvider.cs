/*
 * Resolves a lookup field from one record search: it runs the configured query, formats the first
 * acceptable match through a ReturnFormat template, and writes the text into the caller's
 * display_values list. ShowBrowseDialog scans the template for {name} placeholders twice. The
 * first pass builds the PropertyIds list sent to SearchRecordsAsync through GetRecordEnum. The
 * second pass replaces each placeholder with the record's value through GetRecordPropertyValue.
 * Both switches key on the lowercased property name, so a placeholder works only if both list it.
 * When the field already holds text, the user chooses to append, overwrite or cancel.
 */
using HP.HPTRIM.ServiceModel;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using PriraTor.Connectors.QuabeVex.ContentManager.Library;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.UI;

namespace PriraTor.Connectors.QuabeVex.ContentManager.Client.Actions {

    /// <summary>
    /// Lookup provider that fills a field from properties of one matched record. The connection
    /// (_connector), LoadSettings, ParseNestedObjectPropertySelector, ValueFormatter and the
    /// reference-value helpers are not declared in this class and are reached through its base
    /// type. ShowBrowseDialog is the only public operation it overrides, and the two private
    /// switches below serve it.
    /// </summary>
    internal class KfiLookupRecordsQueryProvider : KfiLookupBaseQueryProvider, IKfiBrowse {

        /// <summary>
        /// Constructs a new instance of the <see cref="KfiLookupRecordsQueryProvider"/> type
        /// </summary>
        /// <param name="connector">A connector object</param>
        public KfiLookupRecordsQueryProvider(Connector connector) : base(connector) {
            // nothing to do
        }

        /// <summary>
        /// Looks up the first record matching the configured query and writes the formatted value to the display values
        /// </summary>
        /// <param name="context">Context used by the action</param>
        /// <param name="connection_settings">The shared connection settings used to by KFI fields</param>
        /// <param name="kfi_field_settings">The settings associated with an individual field</param>
        /// <param name="display_values">The value for display. Order corresponds with order held in connector --> DisplayFormat</param>
        /// <param name="hidden_values">The value for hidden values. Order corresponds with order held in connector --> HiddenFormat</param>
        /// <returns>An <see cref="ActionResult"/> value</returns>
        public override ActionResult ShowBrowseDialog(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values) {
            // The single try wraps the whole action. Any exception then ends as ActionResult.Error
            // with a log entry and a user message instead of reaching the host. That covers a
            // client that cannot be created, an unsupported placeholder name from either switch,
            // or a failed search.
            try {
                // The using block disposes the client on every exit path, including the early
                // returns for a missing query, a cancelled prompt or no acceptable match. The
                // client is created before settings are read, so a connection failure is reported
                // even when the query is empty.
                using (TrimClient service_client = _connector.CreateServiceClient(context, connection_settings)) {

                    // The field-level settings carry the Query, the ReturnFormat template and the
                    // ResultReturnDefinitive flag used below. connection_settings are only needed
                    // to build the client above.
                    KfiLookupBaseQueryProviderSettings provider_settings = LoadSettings(context, kfi_field_settings);

                    // IsNullOrEmpty rejects null and empty text but not whitespace, so a query of
                    // only spaces passes this check and is sent to the search as is.
                    if (string.IsNullOrEmpty(provider_settings.Query)) {
                        // The same text goes to the host log and to the user, and Error is
                        // returned without any search being made.
                        context.Logger.LogWarning("A valid query is required to search for documents to import");
                        context.LogUserErrorMessage("A valid query is required to search for documents to import");
                        return ActionResult.Error;
                    }

                    // select collects the properties the search should return, one PropertyIds per
                    // placeholder in template order. A placeholder repeated in the template adds
                    // the same id again.
                    var select = new List<PropertyIds>();

                    // The pattern takes every brace pair holding at least one character that is
                    // not a closing brace. For a ReturnFormat of "{Number} - {Title}" it yields
                    // the names Number and Title. An empty "{}" is not matched and stays as
                    // literal text, and a template with no braces gives no matches. A null
                    // ReturnFormat makes Regex.Matches throw ArgumentNullException, which the
                    // catch reports.
                    var matches = Regex.Matches(provider_settings.ReturnFormat, @"\{(?<name>[^\}]+)\}");

                    // With no matches select stays empty, and the search below is still run with
                    // that empty list.
                    if (matches.Count > 0) {
                        foreach (var tmp in matches) {
                            // Only the first selector of each parsed name becomes a PropertyIds
                            // here. Selectors after it are used later by GetRecordPropertyValue on
                            // the returned value. GetRecordEnum throws for a name it does not
                            // list, which stops the action before any search is made.
                            var name = ParseNestedObjectPropertySelector(((Match) tmp).Groups["name"].Value).First();
                            select.Add(GetRecordEnum(name.Name));
                        }
                    }

                    // With ResultReturnDefinitive set, two results are asked for rather than one,
                    // so the check below can see that more than one record matched. Otherwise one
                    // result is enough, because any match is accepted.
                    var numberOfReturnedDocuments = provider_settings.ResultReturnDefinitive
                        ? 2
                        : 1;

                    // Blocking with GetAwaiter().GetResult() keeps the action synchronous. A
                    // faulted task rethrows its own exception into the catch rather than wrapping
                    // it in an AggregateException.
                    var records = service_client.SearchRecordsAsync(provider_settings.Query, select, "All", PropertyIds.TypedTitle, 1, numberOfReturnedDocuments, true).GetAwaiter().GetResult();

                    // Acceptance traced case by case. Definitive with 1 record is accepted, while
                    // definitive with 2 (more than one match) falls to Cancel. Definitive or
                    // non-definitive with 0 also falls to Cancel, and non-definitive with 1 is
                    // accepted. In every Cancel case display_values is left exactly as the caller
                    // passed it.
                    if ((provider_settings.ResultReturnDefinitive && records.Count == 1) || (!provider_settings.ResultReturnDefinitive && records.Count > 0)) {

                        // In the definitive case this is the only record returned. Otherwise it is
                        // the first entry of the results.
                        var first_record = records.Results.First();

                        // Each placeholder is replaced independently with a value read from
                        // first_record, and the text between placeholders is kept. The name is
                        // parsed again into its full selector chain, so a nested form can reach
                        // past a reference property. Example: "{Number} - {Title}" becomes the
                        // record's number, then " - ", then its title.
                        var return_value = Regex.Replace(provider_settings.ReturnFormat, @"\{(?<name>[^\}]+)\}", match => {
                            var property_selectors = ParseNestedObjectPropertySelector(match.Groups["name"].Value);
                            return GetRecordPropertyValue(first_record, property_selectors);
                        });

                        // ElementAtOrDefault gives null for an empty list, so a field with no
                        // value yet skips the prompt below. Only the first display value is read,
                        // and later entries are not consulted.
                        var currentValue = display_values.ElementAtOrDefault(0);


                        // The prompt appears only when both the new text and the existing text are
                        // non-empty. Otherwise the new text replaces the old outright, so an empty
                        // formatted result clears an existing value without asking.
                        if (!string.IsNullOrEmpty(return_value) && !string.IsNullOrEmpty(currentValue)) {
                            var messageBoxButtons = new List<CustomMessageBoxButton>();

                            // The positions 0, 1 and 2 of these buttons are the indexes compared
                            // after the dialog returns. Reordering or inserting buttons requires
                            // changing those comparisons to match.
                            messageBoxButtons.Add(new CustomMessageBoxButton("_Append To", "", true));
                            messageBoxButtons.Add(new CustomMessageBoxButton("_Overwrite", "", true));
                            messageBoxButtons.Add(new CustomMessageBoxButton("_Cancel", "", true));

                            // The dialog is owned by the host window given by
                            // context.OwnerWindowHandle. The 0 and 2 arguments line up with the
                            // append and cancel positions noted below. Any returned index other
                            // than 0 or 1 is treated as cancel.
                            var buttonClicked = context.GetService<IFormTools>().ShowCustomMessageBox("", "Existing value detected", messageBoxButtons, CustomMessageBoxIcons.QuestionIcon, 0, 2, context.OwnerWindowHandle);

                            //Append To = 0
                            //Overwrite = 1
                            //Cancel Index = 2

                            if (buttonClicked == 0) {
                                // Append keeps the existing text and adds the new one after a
                                // "|||" separator, so an existing "A" and a looked-up "B" give
                                // "A|||B". Running the lookup again and appending gives
                                // "A|||B|||C".
                                currentValue += $"|||{return_value}";
                            } else if (buttonClicked == 1) {
                                // Overwrite discards the previous text entirely and keeps only the
                                // formatted result.
                                currentValue = return_value;
                            } else {
                                // Cancel, or any other returned index, returns before anything is
                                // written, leaving display_values untouched.
                                return ActionResult.Cancel; // Cancel
                            }
                        } else {
                            // This branch is reached when either side is empty. An empty field
                            // takes the new text, and an empty new text replaces whatever was
                            // there.
                            currentValue = return_value;
                        }

                        //copy values to reference objects
                        display_values.Clear();
                        // display_values is the caller's list and is updated in place. It ends
                        // with exactly one element, so any entries past the first are dropped.
                        // hidden_values is not written by this method.
                        display_values.Add(currentValue);

                        // OK is returned only after display_values has been rewritten with the
                        // merged or replaced text.
                        return ActionResult.OK;
                    } else {
                        // No acceptable match is reported as Cancel rather than Error, so zero
                        // results, or more than one in definitive mode, produce no log entry and
                        // no user message.
                        return ActionResult.Cancel;
                    }
                }
            } catch (Exception ex) {
                // The full exception text, including its stack trace, goes to the host log. The
                // user sees only the exception message, prefixed with the method name.
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage($"ShowBrowseDialog Ex: {ex.Message}");
                return ActionResult.Error;
            }
        }

        /// <summary>
        /// Maps a placeholder name to the PropertyIds member requested from the search. Matching is
        /// case-insensitive because the name is lowercased first, so "Title", "TITLE" and "title"
        /// all give PropertyIds.Title. A name not listed throws ArgumentException. A null name
        /// fails at ToLowerInvariant, and either failure is caught by ShowBrowseDialog and ends as
        /// Error.
        /// </summary>
        private static PropertyIds GetRecordEnum(string property_name) {
            // Case labels must be written in lowercase, because a label containing an uppercase
            // letter could never equal the lowered input.
            switch (property_name.ToLowerInvariant()) {
                case "accesscontrol": return PropertyIds.AccessControl;
                case "accessionnumber": return PropertyIds.AccessionNumber;
                case "actions": return PropertyIds.Actions;
                case "addressee": return PropertyIds.Addressee;
                case "aggregateddisposal": return PropertyIds.AggregatedDisposal;
                case "allcontacts": return PropertyIds.AllContacts;
                case "allholds": return PropertyIds.AllHolds;
                case "allmeetings": return PropertyIds.AllMeetings;
                case "allparts": return PropertyIds.AllParts;
                case "allversions": return PropertyIds.AllVersions;
                case "alternatecontentscount": return PropertyIds.AlternateContentsCount;
                case "alternativecontainer": return PropertyIds.AlternativeContainer;
                case "alternativecontainers": return PropertyIds.AlternativeContainers;
                case "alternativecontents": return PropertyIds.AlternativeContents;
                case "archivepermdate": return PropertyIds.ArchivePermDate;
                case "archivetransferdate": return PropertyIds.ArchiveTransferDate;
                case "assignee": return PropertyIds.Assignee;
                case "assigneestatus": return PropertyIds.AssigneeStatus;
                case "attachedkeywords": return PropertyIds.AttachedKeywords;
                case "author": return PropertyIds.Author;
                case "authorizationmethod": return PropertyIds.AuthorizationMethod;
                case "autoclassificationconfidencelevel": return PropertyIds.AutoClassificationConfidenceLevel;
                case "autorenderstatus": return PropertyIds.AutoRenderStatus;
                case "autorendertopdfonsave": return PropertyIds.AutoRenderToPDFOnSave;
                case "barcode": return PropertyIds.Barcode;
                case "blueprinttitle": return PropertyIds.BlueprintTitle;
                case "bypassrecordtypeaccesscontrols": return PropertyIds.BypassRecordTypeAccessControls;
                // Members with mixed casing, such as CSdeclassifyDetails, are still reached by the
                // all-lowercase label, because only the input is lowered and the enum member is
                // named directly.
                case "csdeclassifydetails": return PropertyIds.CSdeclassifyDetails;
                case "csdeclassifyon": return PropertyIds.CSdeclassifyOn;
                case "csdowngradedetails": return PropertyIds.CSdowngradeDetails;
                case "csdowngradeon": return PropertyIds.CSdowngradeOn;
                case "csguideentries": return PropertyIds.CSguideEntries;
                case "csinitialsecurity": return PropertyIds.CSinitialSecurity;
                case "cslastreviewed": return PropertyIds.CSlastReviewed;
                case "cslastupdatedetails": return PropertyIds.CSlastUpdateDetails;
                case "cssecuritydetails": return PropertyIds.CSsecurityDetails;
                case "canuseclassification": return PropertyIds.CanUseClassification;
                case "checkedinby": return PropertyIds.CheckedInBy;
                case "checkedouton": return PropertyIds.CheckedOutOn;
                case "checkedoutpath": return PropertyIds.CheckedOutPath;
                case "checkedoutto": return PropertyIds.CheckedOutTo;
                case "classofrecord": return PropertyIds.ClassOfRecord;
                case "classification": return PropertyIds.Classification;
                case "client": return PropertyIds.Client;
                case "clientname": return PropertyIds.ClientName;
                case "clientnumber": return PropertyIds.ClientNumber;
                case "clientrecord": return PropertyIds.ClientRecord;
                case "consignment": return PropertyIds.Consignment;
                case "consignmentobject": return PropertyIds.ConsignmentObject;
                case "container": return PropertyIds.Container;
                case "containertitle": return PropertyIds.ContainerTitle;
                case "contents": return PropertyIds.Contents;
                case "contexturl": return PropertyIds.ContextUrl;
                case "conversationid": return PropertyIds.ConversationId;
                case "creator": return PropertyIds.Creator;
                case "currentaction": return PropertyIds.CurrentAction;
                case "currentversion": return PropertyIds.CurrentVersion;
                // Date properties are requested by id like any other property here. How their
                // values are rendered is decided later by ValueFormatter, not by this mapping.
                case "dateassigned": return PropertyIds.DateAssigned;
                case "dateclosed": return PropertyIds.DateClosed;
                case "datecreated": return PropertyIds.DateCreated;
                case "datedue": return PropertyIds.DateDue;
                case "datefinalized": return PropertyIds.DateFinalized;
                case "dateimported": return PropertyIds.DateImported;
                case "dateinactive": return PropertyIds.DateInactive;
                case "datemodified": return PropertyIds.DateModified;
                case "datepublished": return PropertyIds.DatePublished;
                case "datereceived": return PropertyIds.DateReceived;
                case "dateregistered": return PropertyIds.DateRegistered;
                case "datesuperseded": return PropertyIds.DateSuperseded;
                case "destructiondate": return PropertyIds.DestructionDate;
                case "disposaldate": return PropertyIds.DisposalDate;
                case "disposalmethod": return PropertyIds.DisposalMethod;
                case "disposition": return PropertyIds.Disposition;
                case "dispositionchangeddate": return PropertyIds.DispositionChangedDate;
                case "dispositionschedule": return PropertyIds.DispositionSchedule;
                case "documentattachpending": return PropertyIds.DocumentAttachPending;
                case "documentdetails": return PropertyIds.DocumentDetails;
                case "documentlastaccesseddate": return PropertyIds.DocumentLastAccessedDate;
                case "documentsize": return PropertyIds.DocumentSize;
                case "documenttype": return PropertyIds.DocumentType;
                case "editstate": return PropertyIds.EditState;
                // Labels match whole names only, so "estore" and "estoreid" are separate entries
                // and neither matches the other.
                case "esource": return PropertyIds.ESource;
                case "estore": return PropertyIds.EStore;
                case "estoreid": return PropertyIds.EStoreId;
                case "editor": return PropertyIds.Editor;
                case "extension": return PropertyIds.Extension;
                case "externalreference": return PropertyIds.ExternalReference;
                case "filepath": return PropertyIds.FilePath;
                case "finalizeonsave": return PropertyIds.FinalizeOnSave;
                case "folderorigin": return PropertyIds.FolderOrigin;
                case "foreignbarcode": return PropertyIds.ForeignBarcode;
                case "fullclassification": return PropertyIds.FullClassification;
                case "generatedtitle": return PropertyIds.GeneratedTitle;
                case "gpslocation": return PropertyIds.GpsLocation;
                case "hasemailattachments": return PropertyIds.HasEmailAttachments;
                case "hashold": return PropertyIds.HasHold;
                case "haslinkeddocuments": return PropertyIds.HasLinkedDocuments;
                case "history": return PropertyIds.History;
                case "homelocation": return PropertyIds.HomeLocation;
                case "homelocationstatus": return PropertyIds.HomeLocationStatus;
                case "homespace": return PropertyIds.HomeSpace;
                case "homespacenumber": return PropertyIds.HomeSpaceNumber;
                case "idolmetadataxml": return PropertyIds.IdolMetadataXML;
                case "ischeckedout": return PropertyIds.IsCheckedOut;
                case "iscontainer": return PropertyIds.IsContainer;
                case "iselectronic": return PropertyIds.IsElectronic;
                case "isenclosed": return PropertyIds.IsEnclosed;
                case "isinpartseries": return PropertyIds.IsInPartSeries;
                case "isrootofpartseries": return PropertyIds.IsRootOfPartSeries;
                case "issigned": return PropertyIds.IsSigned;
                case "jurisdictions": return PropertyIds.Jurisdictions;
                case "keywords": return PropertyIds.Keywords;
                case "lastactiondate": return PropertyIds.LastActionDate;
                case "lastpartrecord": return PropertyIds.LastPartRecord;
                case "latestversion": return PropertyIds.LatestVersion;
                case "longnumber": return PropertyIds.LongNumber;
                case "makeinactivedate": return PropertyIds.MakeInactiveDate;
                case "manualdestructiondate": return PropertyIds.ManualDestructionDate;
                case "mattername": return PropertyIds.MatterName;
                case "matternumber": return PropertyIds.MatterNumber;
                case "matterrecord": return PropertyIds.MatterRecord;
                case "mediatype": return PropertyIds.MediaType;
                case "meeting": return PropertyIds.Meeting;
                case "messageid": return PropertyIds.MessageId;
                case "mimetype": return PropertyIds.MimeType;
                case "movementhistory": return PropertyIds.MovementHistory;
                case "myauthorizationcomments": return PropertyIds.MyAuthorizationComments;
                case "myauthorizationcomplete": return PropertyIds.MyAuthorizationComplete;
                case "myreviewcomments": return PropertyIds.MyReviewComments;
                case "myreviewcomplete": return PropertyIds.MyReviewComplete;
                case "nbrpages": return PropertyIds.NbrPages;
                case "needsauthorization": return PropertyIds.NeedsAuthorization;
                case "needsdataentryform": return PropertyIds.NeedsDataEntryForm;
                case "needsreview": return PropertyIds.NeedsReview;
                case "newpartcreationrule": return PropertyIds.NewPartCreationRule;
                case "nextpartrecord": return PropertyIds.NextPartRecord;
                case "nexttaskdue": return PropertyIds.NextTaskDue;
                case "notes": return PropertyIds.Notes;
                case "number": return PropertyIds.Number;
                case "originatedfrom": return PropertyIds.OriginatedFrom;
                case "originatedfromrun": return PropertyIds.OriginatedFromRun;
                case "othercontact": return PropertyIds.OtherContact;
                case "overdueactions": return PropertyIds.OverdueActions;
                case "ownerlocation": return PropertyIds.OwnerLocation;
                case "preservehierarchyondataentry": return PropertyIds.PreserveHierarchyOnDataEntry;
                case "prevpartrecord": return PropertyIds.PrevPartRecord;
                case "primarycontact": return PropertyIds.PrimaryContact;
                case "priority": return PropertyIds.Priority;
                case "recordtype": return PropertyIds.RecordType;
                case "redactedfrom": return PropertyIds.RedactedFrom;
                case "redactionsof": return PropertyIds.RedactionsOf;
                case "relatedrecord": return PropertyIds.RelatedRecord;
                case "relatedrecs": return PropertyIds.RelatedRecs;
                case "renditioncount": return PropertyIds.RenditionCount;
                case "representative": return PropertyIds.Representative;
                case "requests": return PropertyIds.Requests;
                case "retentionschedule": return PropertyIds.RetentionSchedule;
                case "returnduedatetime": return PropertyIds.ReturnDueDateTime;
                case "reviewdate": return PropertyIds.ReviewDate;
                case "reviewduedate": return PropertyIds.ReviewDueDate;
                case "reviewstate": return PropertyIds.ReviewState;
                case "reviewstatedate": return PropertyIds.ReviewStateDate;
                case "revisioncount": return PropertyIds.RevisionCount;
                case "revisionnumber": return PropertyIds.RevisionNumber;
                case "rootpartrecord": return PropertyIds.RootPartRecord;
                // The sap and sp groups follow the same rule: each label is the member name
                // lowercased with nothing removed, so SpURL is matched by "spurl" and SapReposId
                // by "sapreposid".
                case "saparchivedate": return PropertyIds.SapArchiveDate;
                case "saparchivelinkvsn": return PropertyIds.SapArchiveLinkVsn;
                case "sapbusinessid": return PropertyIds.SapBusinessId;
                case "sapbusinessobject": return PropertyIds.SapBusinessObject;
                case "sapcreatorlocuri": return PropertyIds.SapCreatorLocUri;
                case "sapcreatorname": return PropertyIds.SapCreatorName;
                case "sapcustomername": return PropertyIds.SapCustomerName;
                case "sapcustomernumber": return PropertyIds.SapCustomerNumber;
                case "sapdocumentid": return PropertyIds.SapDocumentId;
                case "sapdocumentprotection": return PropertyIds.SapDocumentProtection;
                case "sapdocumenttype": return PropertyIds.SapDocumentType;
                case "sapmodifieddate": return PropertyIds.SapModifiedDate;
                case "sapreposid": return PropertyIds.SapReposId;
                case "scheduleddisposaldate": return PropertyIds.ScheduledDisposalDate;
                case "scheduleddisposalmethod": return PropertyIds.ScheduledDisposalMethod;
                case "scheduleddisposalstatus": return PropertyIds.ScheduledDisposalStatus;
                case "scheduledinactivestatus": return PropertyIds.ScheduledInactiveStatus;
                case "security": return PropertyIds.Security;
                case "securitylocks": return PropertyIds.SecurityLocks;
                case "seriesrecord": return PropertyIds.SeriesRecord;
                case "spfarmguid": return PropertyIds.SpFarmGUID;
                case "spguid": return PropertyIds.SpGUID;
                case "splistitemcount": return PropertyIds.SpListItemCount;
                case "splisttype": return PropertyIds.SpListType;
                case "spsitecollectionguid": return PropertyIds.SpSiteCollectionGUID;
                case "sptype": return PropertyIds.SpType;
                case "spurl": return PropertyIds.SpURL;
                case "suggestedfilename": return PropertyIds.SuggestedFileName;
                case "title": return PropertyIds.Title;
                case "toplevelactions": return PropertyIds.TopLevelActions;
                case "typedtitle": return PropertyIds.TypedTitle;
                case "uri": return PropertyIds.Uri;
                case "viewpaneid": return PropertyIds.ViewPaneId;
                // The message quotes the name as written in the template, before lowering, so the
                // user sees their own spelling of the unsupported property.
                default: throw new ArgumentException($"Record property '{property_name}' is not supported");
            }
        }

        /// <summary>
        /// Turns one placeholder's selector chain into text for a record. The first selector picks
        /// the record property. Scalar properties go to ValueFormatter. Location, record and
        /// classification references go to the matching helper, together with the selectors
        /// returned by GetSubPropertySelectorsOrDefault.
        /// </summary>
        private string GetRecordPropertyValue(Record record, IEnumerable<ObjectPropertySelector> property_selectors) {
            // A null record gives null straight away, without reading the selectors.
            if (record == null) {
                return null;
            }

            // First() throws InvalidOperationException on an empty selector sequence, which
            // ShowBrowseDialog's catch reports as Error.
            var current_property = property_selectors.First();

            // A placeholder succeeds only if its name appears both here and in GetRecordEnum. A
            // name accepted only by GetRecordEnum passes the search stage and then throws here
            // during formatting. Labels are lowercase and are compared with the lowered name.
            switch (current_property.Name.ToLowerInvariant()) {
                case "accesscontrol": return ValueFormatter(record.AccessControl);
                case "accessionnumber": return ValueFormatter(record.AccessionNumber);
                case "actions": return ValueFormatter(record.Actions);
                // Location-valued properties such as Addressee go to GetLocationRefPropertyValue
                // with the selectors after the first. A nested placeholder can therefore read a
                // field of the location rather than the reference itself.
                case "addressee": return GetLocationRefPropertyValue(record.Addressee, GetSubPropertySelectorsOrDefault(property_selectors));
                case "aggregateddisposal": return ValueFormatter(record.AggregatedDisposal);
                case "allcontacts": return ValueFormatter(record.AllContacts);
                case "allholds": return ValueFormatter(record.AllHolds);
                case "allmeetings": return ValueFormatter(record.AllMeetings);
                case "allparts": return ValueFormatter(record.AllParts);
                case "allversions": return ValueFormatter(record.AllVersions);
                case "alternatecontentscount": return ValueFormatter(record.AlternateContentsCount);
                // Record references such as AlternativeContainer go through
                // GetRecordRefPropertyValue in the same way, letting the selector chain continue
                // into the referenced record.
                case "alternativecontainer": return GetRecordRefPropertyValue(record.AlternativeContainer, GetSubPropertySelectorsOrDefault(property_selectors));
                case "alternativecontainers": return ValueFormatter(record.AlternativeContainers);
                case "alternativecontents": return ValueFormatter(record.AlternativeContents);
                case "archivepermdate": return ValueFormatter(record.ArchivePermDate);
                case "archivetransferdate": return ValueFormatter(record.ArchiveTransferDate);
                case "assignee": return GetLocationRefPropertyValue(record.Assignee, GetSubPropertySelectorsOrDefault(property_selectors));
                case "assigneestatus": return ValueFormatter(record.AssigneeStatus);
                case "attachedkeywords": return ValueFormatter(record.AttachedKeywords);
                case "author": return GetLocationRefPropertyValue(record.Author, GetSubPropertySelectorsOrDefault(property_selectors));
                case "authorizationmethod": return ValueFormatter(record.AuthorizationMethod);
                case "autoclassificationconfidencelevel": return ValueFormatter(record.AutoClassificationConfidenceLevel);
                case "autorenderstatus": return ValueFormatter(record.AutoRenderStatus);
                case "autorendertopdfonsave": return ValueFormatter(record.AutoRenderToPDFOnSave);
                case "barcode": return ValueFormatter(record.Barcode);
                case "blueprinttitle": return GetRecordRefPropertyValue(record.BlueprintTitle, GetSubPropertySelectorsOrDefault(property_selectors));
                case "bypassrecordtypeaccesscontrols": return ValueFormatter(record.BypassRecordTypeAccessControls);
                case "csdeclassifydetails": return ValueFormatter(record.CSdeclassifyDetails);
                case "csdeclassifyon": return ValueFormatter(record.CSdeclassifyOn);
                case "csdowngradedetails": return ValueFormatter(record.CSdowngradeDetails);
                case "csdowngradeon": return ValueFormatter(record.CSdowngradeOn);
                case "csguideentries": return ValueFormatter(record.CSguideEntries);
                case "csinitialsecurity": return ValueFormatter(record.CSinitialSecurity);
                case "cslastreviewed": return ValueFormatter(record.CSlastReviewed);
                case "cslastupdatedetails": return ValueFormatter(record.CSlastUpdateDetails);
                case "cssecuritydetails": return ValueFormatter(record.CSsecurityDetails);
                case "canuseclassification": return ValueFormatter(record.CanUseClassification);
                case "checkedinby": return GetLocationRefPropertyValue(record.CheckedInBy, GetSubPropertySelectorsOrDefault(property_selectors));
                case "checkedouton": return ValueFormatter(record.CheckedOutOn);
                case "checkedoutpath": return ValueFormatter(record.CheckedOutPath);
                case "checkedoutto": return GetLocationRefPropertyValue(record.CheckedOutTo, GetSubPropertySelectorsOrDefault(property_selectors));
                case "classofrecord": return ValueFormatter(record.ClassOfRecord);
                // Classification is the only property here routed to
                // GetClassificationRefPropertyValue, whereas FullClassification below is passed
                // straight to ValueFormatter.
                case "classification": return GetClassificationRefPropertyValue(record.Classification, GetSubPropertySelectorsOrDefault(property_selectors));
                case "client": return GetLocationRefPropertyValue(record.Client, GetSubPropertySelectorsOrDefault(property_selectors));
                case "clientname": return ValueFormatter(record.ClientName);
                case "clientnumber": return ValueFormatter(record.ClientNumber);
                case "clientrecord": return GetRecordRefPropertyValue(record.ClientRecord, GetSubPropertySelectorsOrDefault(property_selectors));
                case "consignment": return ValueFormatter(record.Consignment);
                case "container": return GetRecordRefPropertyValue(record.Container, GetSubPropertySelectorsOrDefault(property_selectors));
                case "containertitle": return ValueFormatter(record.ContainerTitle);
                case "contents": return ValueFormatter(record.Contents);
                case "contexturl": return ValueFormatter(record.ContextUrl);
                case "conversationid": return ValueFormatter(record.ConversationId);
                case "creator": return GetLocationRefPropertyValue(record.Creator, GetSubPropertySelectorsOrDefault(property_selectors));
                case "currentaction": return ValueFormatter(record.CurrentAction);
                case "currentversion": return GetRecordRefPropertyValue(record.CurrentVersion, GetSubPropertySelectorsOrDefault(property_selectors));
                case "dateassigned": return ValueFormatter(record.DateAssigned);
                case "dateclosed": return ValueFormatter(record.DateClosed);
                // For scalar cases like this one, any selectors after the first are not used, so a
                // name that parses into DateCreated plus further selectors yields the same text as
                // DateCreated alone.
                case "datecreated": return ValueFormatter(record.DateCreated);
                case "datedue": return ValueFormatter(record.DateDue);
                case "datefinalized": return ValueFormatter(record.DateFinalized);
                case "dateimported": return ValueFormatter(record.DateImported);
                case "dateinactive": return ValueFormatter(record.DateInactive);
                case "datemodified": return ValueFormatter(record.DateModified);
                case "datepublished": return ValueFormatter(record.DatePublished);
                case "datereceived": return ValueFormatter(record.DateReceived);
                case "dateregistered": return ValueFormatter(record.DateRegistered);
                case "datesuperseded": return ValueFormatter(record.DateSuperseded);
                case "destructiondate": return ValueFormatter(record.DestructionDate);
                case "disposaldate": return ValueFormatter(record.DisposalDate);
                case "disposalmethod": return ValueFormatter(record.DisposalMethod);
                case "disposition": return ValueFormatter(record.Disposition);
                case "dispositionchangeddate": return ValueFormatter(record.DispositionChangedDate);
                case "dispositionschedule": return ValueFormatter(record.DispositionSchedule);
                case "documentattachpending": return ValueFormatter(record.DocumentAttachPending);
                case "documentdetails": return ValueFormatter(record.DocumentDetails);
                case "documentlastaccesseddate": return ValueFormatter(record.DocumentLastAccessedDate);
                case "documentsize": return ValueFormatter(record.DocumentSize);
                case "documenttype": return ValueFormatter(record.DocumentType);
                case "editstate": return ValueFormatter(record.EditState);
                case "esource": return ValueFormatter(record.ESource);
                case "estoreid": return ValueFormatter(record.EStoreId);
                case "editor": return GetLocationRefPropertyValue(record.Editor, GetSubPropertySelectorsOrDefault(property_selectors));
                case "extension": return ValueFormatter(record.Extension);
                case "externalreference": return ValueFormatter(record.ExternalReference);
                case "filepath": return ValueFormatter(record.FilePath);
                case "finalizeonsave": return ValueFormatter(record.FinalizeOnSave);
                case "foreignbarcode": return ValueFormatter(record.ForeignBarcode);
                case "fullclassification": return ValueFormatter(record.FullClassification);
                case "generatedtitle": return ValueFormatter(record.GeneratedTitle);
                case "gpslocation": return ValueFormatter(record.GpsLocation);
                case "hasemailattachments": return ValueFormatter(record.HasEmailAttachments);
                case "hashold": return ValueFormatter(record.HasHold);
                case "haslinkeddocuments": return ValueFormatter(record.HasLinkedDocuments);
                case "history": return ValueFormatter(record.History);
                case "homelocation": return GetLocationRefPropertyValue(record.HomeLocation, GetSubPropertySelectorsOrDefault(property_selectors));
                case "homelocationstatus": return ValueFormatter(record.HomeLocationStatus);
                case "homespacenumber": return ValueFormatter(record.HomeSpaceNumber);
                case "idolmetadataxml": return ValueFormatter(record.IdolMetadataXML);
                case "ischeckedout": return ValueFormatter(record.IsCheckedOut);
                case "iscontainer": return ValueFormatter(record.IsContainer);
                case "iselectronic": return ValueFormatter(record.IsElectronic);
                case "isenclosed": return ValueFormatter(record.IsEnclosed);
                case "isinpartseries": return ValueFormatter(record.IsInPartSeries);
                case "isrootofpartseries": return ValueFormatter(record.IsRootOfPartSeries);
                case "issigned": return ValueFormatter(record.IsSigned);
                case "jurisdictions": return ValueFormatter(record.Jurisdictions);
                case "keywords": return ValueFormatter(record.Keywords);
                case "lastactiondate": return ValueFormatter(record.LastActionDate);
                // The part-series links (last, next, previous and root part records) are record
                // references, so further selectors can follow them into the linked record.
                case "lastpartrecord": return GetRecordRefPropertyValue(record.LastPartRecord, GetSubPropertySelectorsOrDefault(property_selectors));
                case "latestversion": return GetRecordRefPropertyValue(record.LatestVersion, GetSubPropertySelectorsOrDefault(property_selectors));
                case "longnumber": return ValueFormatter(record.LongNumber);
                case "makeinactivedate": return ValueFormatter(record.MakeInactiveDate);
                case "manualdestructiondate": return ValueFormatter(record.ManualDestructionDate);
                case "mattername": return ValueFormatter(record.MatterName);
                case "matternumber": return ValueFormatter(record.MatterNumber);
                case "matterrecord": return GetRecordRefPropertyValue(record.MatterRecord, GetSubPropertySelectorsOrDefault(property_selectors));
                case "mediatype": return ValueFormatter(record.MediaType);
                case "messageid": return ValueFormatter(record.MessageId);
                case "mimetype": return ValueFormatter(record.MimeType);
                case "movementhistory": return ValueFormatter(record.MovementHistory);
                case "myauthorizationcomments": return ValueFormatter(record.MyAuthorizationComments);
                case "myauthorizationcomplete": return ValueFormatter(record.MyAuthorizationComplete);
                case "myreviewcomments": return ValueFormatter(record.MyReviewComments);
                case "myreviewcomplete": return ValueFormatter(record.MyReviewComplete);
                case "nbrpages": return ValueFormatter(record.NbrPages);
                case "needsauthorization": return ValueFormatter(record.NeedsAuthorization);
                case "needsdataentryform": return ValueFormatter(record.NeedsDataEntryForm);
                case "needsreview": return ValueFormatter(record.NeedsReview);
                case "nextpartrecord": return GetRecordRefPropertyValue(record.NextPartRecord, GetSubPropertySelectorsOrDefault(property_selectors));
                case "nexttaskdue": return ValueFormatter(record.NextTaskDue);
                case "notes": return ValueFormatter(record.Notes);
                case "number": return ValueFormatter(record.Number);
                case "othercontact": return GetLocationRefPropertyValue(record.OtherContact, GetSubPropertySelectorsOrDefault(property_selectors));
                case "overdueactions": return ValueFormatter(record.OverdueActions);
                case "ownerlocation": return GetLocationRefPropertyValue(record.OwnerLocation, GetSubPropertySelectorsOrDefault(property_selectors));
                case "preservehierarchyondataentry": return ValueFormatter(record.PreserveHierarchyOnDataEntry);
                case "prevpartrecord": return GetRecordRefPropertyValue(record.PrevPartRecord, GetSubPropertySelectorsOrDefault(property_selectors));
                case "primarycontact": return GetLocationRefPropertyValue(record.PrimaryContact, GetSubPropertySelectorsOrDefault(property_selectors));
                case "priority": return ValueFormatter(record.Priority);
                case "recordtype": return ValueFormatter(record.RecordType);
                case "redactedfrom": return ValueFormatter(record.RedactedFrom);
                case "redactionsof": return ValueFormatter(record.RedactionsOf);
                case "relatedrecord": return GetRecordRefPropertyValue(record.RelatedRecord, GetSubPropertySelectorsOrDefault(property_selectors));
                case "relatedrecs": return ValueFormatter(record.RelatedRecs);
                case "renditioncount": return ValueFormatter(record.RenditionCount);
                case "representative": return GetLocationRefPropertyValue(record.Representative, GetSubPropertySelectorsOrDefault(property_selectors));
                case "requests": return ValueFormatter(record.Requests);
                case "returnduedatetime": return ValueFormatter(record.ReturnDueDateTime);
                case "reviewdate": return ValueFormatter(record.ReviewDate);
                case "reviewduedate": return ValueFormatter(record.ReviewDueDate);
                case "reviewstate": return ValueFormatter(record.ReviewState);
                case "reviewstatedate": return ValueFormatter(record.ReviewStateDate);
                case "revisioncount": return ValueFormatter(record.RevisionCount);
                case "revisionnumber": return ValueFormatter(record.RevisionNumber);
                case "rootpartrecord": return GetRecordRefPropertyValue(record.RootPartRecord, GetSubPropertySelectorsOrDefault(property_selectors));
                case "saparchivedate": return ValueFormatter(record.SapArchiveDate);
                case "saparchivelinkvsn": return ValueFormatter(record.SapArchiveLinkVsn);
                case "sapbusinessid": return ValueFormatter(record.SapBusinessId);
                case "sapbusinessobject": return ValueFormatter(record.SapBusinessObject);
                // SapCreatorLocUri is handled as a location reference and can take further
                // selectors, unlike the other sap properties, which are formatted directly.
                case "sapcreatorlocuri": return GetLocationRefPropertyValue(record.SapCreatorLocUri, GetSubPropertySelectorsOrDefault(property_selectors));
                case "sapcreatorname": return ValueFormatter(record.SapCreatorName);
                case "sapcustomername": return ValueFormatter(record.SapCustomerName);
                case "sapcustomernumber": return ValueFormatter(record.SapCustomerNumber);
                case "sapdocumentid": return ValueFormatter(record.SapDocumentId);
                case "sapdocumentprotection": return ValueFormatter(record.SapDocumentProtection);
                case "sapdocumenttype": return ValueFormatter(record.SapDocumentType);
                case "sapmodifieddate": return ValueFormatter(record.SapModifiedDate);
                case "sapreposid": return ValueFormatter(record.SapReposId);
                case "scheduleddisposaldate": return ValueFormatter(record.ScheduledDisposalDate);
                case "scheduleddisposalmethod": return ValueFormatter(record.ScheduledDisposalMethod);
                case "scheduleddisposalstatus": return ValueFormatter(record.ScheduledDisposalStatus);
                case "scheduledinactivestatus": return ValueFormatter(record.ScheduledInactiveStatus);
                case "security": return ValueFormatter(record.Security);
                case "securitylocks": return ValueFormatter(record.SecurityLocks);
                case "seriesrecord": return GetRecordRefPropertyValue(record.SeriesRecord, GetSubPropertySelectorsOrDefault(property_selectors));
                case "spfarmguid": return ValueFormatter(record.SpFarmGUID);
                case "spguid": return ValueFormatter(record.SpGUID);
                case "splistitemcount": return ValueFormatter(record.SpListItemCount);
                case "splisttype": return ValueFormatter(record.SpListType);
                case "spsitecollectionguid": return ValueFormatter(record.SpSiteCollectionGUID);
                case "sptype": return ValueFormatter(record.SpType);
                case "spurl": return ValueFormatter(record.SpURL);
                case "suggestedfilename": return ValueFormatter(record.SuggestedFileName);
                case "title": return ValueFormatter(record.Title);
                case "toplevelactions": return ValueFormatter(record.TopLevelActions);
                case "typedtitle": return ValueFormatter(record.TypedTitle);
                case "uri": return ValueFormatter(record.Uri);
                case "viewpaneid": return ValueFormatter(record.ViewPaneId);
                // The message uses the name as parsed, before lowering. The exception aborts the
                // whole Regex.Replace call and reaches ShowBrowseDialog's catch, so no partial
                // text is written to display_values.
                default: throw new ArgumentException($"Record property '{current_property.Name}' is not supported");
            }
        }
    }
}

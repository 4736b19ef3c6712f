/*
 * Finds one Content Manager Location from a configured query and writes a string built from that
 * Location's properties into the first display value of a key field. ShowBrowseDialog loads the
 * field settings and scans the return format for {name} placeholders. Each placeholder becomes a
 * PropertyIds entry through GetLocationEnum, so the search returns those properties. The first
 * acceptable result is then fed through the same placeholders to GetLocationPropertyValue, and the
 * text it produces replaces, or is appended to, the field's current value. A placeholder name
 * works only if it appears in both switches: the first picks what is requested, the second reads
 * the value back.
 */
using PriraTor.Connectors.Sdk.UI;
using HP.HPTRIM.ServiceModel;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.QuabeVex.ContentManager.Client.Shared;
using PriraTor.Connectors.QuabeVex.ContentManager.Library;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace PriraTor.Connectors.QuabeVex.ContentManager.Client.Actions
{
    /// <summary>
    /// Performs key field lookup against QuabeVex Content Manager Locations
    /// </summary>
    class KfiLookupLocationsQueryProvider : KfiLookupBaseQueryProvider, IKfiBrowse
    {
        /// <summary>
        /// Hands the connector to the base class, which keeps it as _connector; ShowBrowseDialog
        /// uses it to open a service client for each call.
        /// </summary>
        public KfiLookupLocationsQueryProvider(Connector connector) : base(connector)
        {
        }

        /// <summary>
        /// Runs the configured search straight away rather than letting the user browse, and
        /// reports the result in display_values. Outcomes: Failed when the query is empty or any
        /// exception occurs. Success when a value is written, and then display_values holds exactly
        /// one entry. Ok when the search has no acceptable result or the user cancels, and then
        /// display_values is left as it was.
        /// </summary>
        public override ActionResult ShowBrowseDialog(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values)
        {
            // Everything from opening the client to formatting sits in this try, so a failure at
            // any step ends in the catch below and returns Failed.
            try
            {
                // The using block disposes the service client on every path out, including the
                // early returns inside it and exceptions thrown to the catch.
                using (var client = _connector.CreateServiceClient(context, connection_settings))
                {
                    // Reads Query, ReturnFormat and ResultReturnDefinitive from the per-field
                    // settings. ReturnFormat is the template whose placeholders drive both the
                    // property request and the final text.
                    var settings = LoadSettings(context, kfi_field_settings);

                    // A null or empty query stops the method before any service call. The same
                    // message goes to the diagnostic logger and to the user.
                    if (string.IsNullOrEmpty(settings.Query))
                    {
                        context.Logger.LogWarning("A valid query is required to search for documents to import");
                        context.LogUserErrorMessage("A valid query is required to search for documents to import");
                        return ActionResult.Failed;
                    }

                    // Holds the properties to request, so the returned Location carries every
                    // value the template reads. It stays empty when the template has no
                    // placeholders, and duplicate placeholders add duplicate entries.
                    var propertyIds = new List<PropertyIds>();

                    // Do some basic parsing to identify the properties that should be included in the query.
                    // Find all matches for the format name pattern with '{' and '}' characters
                    var returnFormatMatches = Regex.Matches(settings.ReturnFormat, @"\{(?<name>[^\}]+)\}");

                    // Add each found property to the query properties list
                    if (returnFormatMatches.Count > 0)
                    {
                        // Each match is handled on its own. A template such as "{Surname}
                        // ({IdNumber})" gives two matches, which map to LocationSurname and
                        // LocationIdNumber. Because the pattern needs at least one character
                        // between the braces, "{}" is not a placeholder and is copied to the
                        // output as literal text.
                        foreach (var rfm in returnFormatMatches)
                        {
                            // Selector will have been validated by this point
                            var sel = ParseNestedObjectPropertySelector(((Match)rfm).Groups["name"].Value).First();
                            // Only the first selector of each parsed name is turned into a request
                            // property, so a nested path asks only for its top-level property. An
                            // unknown name makes GetLocationEnum throw ArgumentException, which
                            // the catch turns into Failed.
                            propertyIds.Add(GetLocationEnum(sel.Name));
                        }
                    }

                    // The last argument of the search is 2 when a definitive result is required
                    // and 1 otherwise. The count test below applies the rule that goes with each
                    // setting.
                    var resultType = settings.ResultReturnDefinitive ? 2 : 1;
                    // Blocks on the async search with GetAwaiter().GetResult(), so a failed call
                    // throws its own exception rather than an AggregateException, and the catch
                    // logs that exception directly.
                    var searchRequest = client.SearchLocationsAsync(settings.Query, propertyIds, PropertyIds.LocationFullFormattedName, 1, resultType).GetAwaiter().GetResult();

                    // Definitive mode accepts exactly one match. For example, three matches fall
                    // through to return Ok and nothing is written. Non-definitive mode accepts any
                    // non-empty result and uses the first one. With zero matches, both modes skip
                    // to the final return Ok.
                    if ((settings.ResultReturnDefinitive && searchRequest.Count == 1) || (!settings.ResultReturnDefinitive && searchRequest.Count > 0))
                    {
                        // Only the first Location is used, even when the search returns several in
                        // non-definitive mode.
                        var location = searchRequest.Results.First();

                        // Uses the same placeholder pattern as the scan above, so every
                        // placeholder replaced here had its property requested. Text outside
                        // braces is copied unchanged. For example, "{Surname}, {GivenNames}"
                        // becomes the surname, a comma and space, then the given names.
                        var resultValue = Regex.Replace(settings.ReturnFormat, @"\{(?<name>[^\}]+)\}", match =>
                        {
                            // This matched selector has been validated
                            var selectors = ParseNestedObjectPropertySelector(match.Groups["name"].Value).AsEnumerable();
                            // The whole parsed selector sequence is passed on, not just the first
                            // selector, so reference properties can use the rest of the path to
                            // pick a property of the referenced object.
                            return GetLocationPropertyValue(location, selectors);
                        });

                        // ElementAtOrDefault returns null for an empty list instead of throwing,
                        // so a field with no current value goes straight to the plain assignment
                        // below.
                        string propertyValue = display_values.ElementAtOrDefault(0);

                        // The user is asked only when both the new text and the current value are
                        // non-empty. In every other case the new text is assigned directly. That
                        // includes an empty result, which replaces an existing value with an empty
                        // string.
                        if (!string.IsNullOrEmpty(resultValue) && !string.IsNullOrEmpty(propertyValue))
                        {
                            // Ask user how to apply the new value
                            var customMsgBoxButtons = new List<CustomMessageBoxButton>();
                            // The switch below depends on the order these buttons are added: index
                            // 0 is append, index 1 is overwrite, and anything else acts as cancel.
                            // Reordering the buttons changes what each choice does.
                            customMsgBoxButtons.Add(new CustomMessageBoxButton("_Append To", "", isDefaultButton: true));
                            customMsgBoxButtons.Add(new CustomMessageBoxButton("_Overwrite", "", isDefaultButton: true));
                            customMsgBoxButtons.Add(new CustomMessageBoxButton("_Cancel", "", isDefaultButton: true));

                            // The result of the dialog is the index of the chosen button, and it
                            // drives the switch directly.
                            switch (context.GetService<IFormTools>().ShowCustomMessageBox("", "Existing value detected", customMsgBoxButtons, CustomMessageBoxIcons.QuestionIcon, 0, 2, context.OwnerWindowHandle))
                            {
                                case 0: // Append To
                                    // Joins the old and new text with a triple-bar separator. For
                                    // example, a current "A" and a new "B" give "A|||B", and
                                    // appending again gives "A|||B|||C".
                                    propertyValue += "|||" + resultValue;
                                    break;
                                case 1: // Overwrite
                                    // Discards the existing value completely in favour of the text
                                    // built from the template.
                                    propertyValue = resultValue;
                                    break;
                                // Cancel, or any index other than 0 or 1, leaves display_values
                                // untouched and reports Ok rather than Failed, so the caller sees
                                // it as no change and not as an error.
                                default:
                                    return ActionResult.Ok;
                            }
                        }
                        else
                        {
                            propertyValue = resultValue;
                        }

                        // The list is cleared before the single value is added. Any extra entries
                        // the caller passed in are dropped, not merged.
                        display_values.Clear();
                        display_values.Add(propertyValue);
                        // This is the only path that reports Success, and it is always paired with
                        // a display_values list of exactly one entry.
                        return ActionResult.Success;
                    }
                }
            }
            catch (Exception ex)
            {
                // The full exception text, with the stack trace, goes to the logger, while the
                // user sees only the message after a fixed prefix. This covers unsupported
                // property names, a null ReturnFormat passed to Regex, and search failures alike.
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage("ShowBrowseDialog Ex: " + ex.Message);
                return ActionResult.Failed;
            }

            // Reached when the search found no acceptable result. display_values is left unchanged
            // and the result is Ok, not Failed.
            return ActionResult.Ok;
        }

        #region Property functions

        /// <summary>
        /// Maps a placeholder name to the property identifier sent with the search. The match
        /// ignores case because the name is lowered with the invariant culture first:
        /// "FullFormattedName" and "fullformattedname" both give LocationFullFormattedName. A null
        /// name throws NullReferenceException, and an unlisted name throws ArgumentException. The
        /// caller turns both into Failed.
        /// </summary>
        private static PropertyIds GetLocationEnum(string property_name)
        {
            switch (property_name.ToLowerInvariant())
            {
                case "accesscontrol":
                    return PropertyIds.LocationAccessControl;
                case "activedescription":
                    return PropertyIds.LocationActiveDescription;
                case "activefrom":
                    return PropertyIds.LocationActiveFrom;
                case "activeto":
                    return PropertyIds.LocationActiveTo;
                case "actualbarcode":
                    return PropertyIds.LocationActualBarcode;
                case "additionallogin":
                    return PropertyIds.LocationAdditionalLogin;
                case "addressactivedescription":
                    return PropertyIds.LocationAddressActiveDescription;
                case "addressactivefrom":
                    return PropertyIds.LocationAddressActiveFrom;
                case "addressactiveto":
                    return PropertyIds.LocationAddressActiveTo;
                case "addressaddresslines":
                    return PropertyIds.LocationAddressAddressLines;
                case "addressaddresstype":
                    return PropertyIds.LocationAddressAddressType;
                case "addresscity":
                    return PropertyIds.LocationAddressCity;
                case "addresscountry":
                    return PropertyIds.LocationAddressCountry;
                case "addresscountryiso":
                    return PropertyIds.LocationAddressCountryIso;
                case "addressdescription":
                    return PropertyIds.LocationAddressDescription;
                case "addressdescriptioniso":
                    return PropertyIds.LocationAddressDescriptionIso;
                case "addressiscurrent":
                    return PropertyIds.LocationAddressIsCurrent;
                case "addresspostcode":
                    return PropertyIds.LocationAddressPostCode;
                case "addressregion":
                    return PropertyIds.LocationAddressRegion;
                case "addressstate":
                    return PropertyIds.LocationAddressState;
                case "administrator":
                    return PropertyIds.LocationAdministrator;
                case "afterhoursphonenumber":
                    return PropertyIds.LocationAfterHoursPhoneNumber;
                case "alladministrators":
                    return PropertyIds.LocationAllAdministrators;
                case "allmembers":
                    return PropertyIds.LocationAllMembers;
                case "allmemberships":
                    return PropertyIds.LocationAllMemberships;
                case "allmembershipsrecursive":
                    return PropertyIds.LocationAllMembershipsRecursive;
                case "candeliverdirect":
                    return PropertyIds.LocationCanDeliverDirect;
                case "canlogin":
                    return PropertyIds.LocationCanLogin;
                case "committee":
                    return PropertyIds.LocationCommittee;
                case "cutofftime":
                    return PropertyIds.LocationCutoffTime;
                case "dateofbirth":
                    return PropertyIds.LocationDateOfBirth;
                case "defaultjurisdiction":
                    return PropertyIds.LocationDefaultJurisdiction;
                case "delivercontainersonly":
                    return PropertyIds.LocationDeliverContainersOnly;
                case "deliverylocation":
                    return PropertyIds.LocationDeliveryLocation;
                case "eaddressactivedescription":
                    return PropertyIds.LocationEaddressActiveDescription;
                case "eaddressactivefrom":
                    return PropertyIds.LocationEaddressActiveFrom;
                case "eaddressactiveto":
                    return PropertyIds.LocationEaddressActiveTo;
                case "eaddressdescription":
                    return PropertyIds.LocationEaddressDescription;
                case "eaddressestore":
                    return PropertyIds.LocationEaddressEstore;
                case "eaddressestoreid":
                    return PropertyIds.LocationEaddressEstoreId;
                case "eaddresselectronicaddressdata":
                    return PropertyIds.LocationEaddressElectronicAddressData;
                case "eaddresselectronicaddresstype":
                    return PropertyIds.LocationEaddressElectronicAddressType;
                case "eaddressemailaddresstypestring":
                    return PropertyIds.LocationEaddressEmailAddressTypeString;
                case "eaddressispreferred":
                    return PropertyIds.LocationEaddressIsPreferred;
                case "eaddressname":
                    return PropertyIds.LocationEaddressName;
                case "emailaddress":
                    return PropertyIds.LocationEmailAddress;
                case "faxnumber":
                    return PropertyIds.LocationFaxNumber;
                case "firstinitial":
                    return PropertyIds.LocationFirstInitial;
                case "foreignbarcode":
                    return PropertyIds.LocationForeignBarcode;
                case "formalpreamble":
                    return PropertyIds.LocationFormalPreamble;
                case "formattedaddress":
                    return PropertyIds.LocationFormattedAddress;
                case "formattedaddressiso":
                    return PropertyIds.LocationFormattedAddressIso;
                case "formattedname":
                    return PropertyIds.LocationFormattedName;
                case "fullformattedname":
                    return PropertyIds.LocationFullFormattedName;
                case "gendervalue":
                    return PropertyIds.LocationGenderValue;
                case "givennames":
                    return PropertyIds.LocationGivenNames;
                case "gpslocation":
                    return PropertyIds.LocationGpsLocation;
                case "hasavalidlogin":
                    return PropertyIds.LocationHasAValidLogin;
                case "holdingorganizationname":
                    return PropertyIds.LocationHoldingOrganizationName;
                case "homedataset":
                    return PropertyIds.LocationHomeDataset;
                case "honorific":
                    return PropertyIds.LocationHonorific;
                case "idnumber":
                    return PropertyIds.LocationIdNumber;
                case "informalpreamble":
                    return PropertyIds.LocationInformalPreamble;
                case "initials":
                    return PropertyIds.LocationInitials;
                case "internetmailaddress":
                    return PropertyIds.LocationInternetMailAddress;
                case "isactive":
                    return PropertyIds.LocationIsActive;
                case "isvisitor":
                    return PropertyIds.LocationIsVisitor;
                case "iswithin":
                    return PropertyIds.LocationIsWithin;
                case "jobdescription":
                    return PropertyIds.LocationJobDescription;
                case "keepaddresshistory":
                    return PropertyIds.LocationKeepAddressHistory;
                case "ldapsynchdn":
                    return PropertyIds.LocationLdapSynchDN;
                case "ldapsynchenabled":
                    return PropertyIds.LocationLdapSynchEnabled;
                case "ldapsynchlastupdated":
                    return PropertyIds.LocationLdapSynchLastUpdated;
                case "logindetails":
                    return PropertyIds.LocationLoginDetails;
                case "loginexpires":
                    return PropertyIds.LocationLoginExpires;
                case "logsinas":
                    return PropertyIds.LocationLogsInAs;
                case "longhonorific":
                    return PropertyIds.LocationLongHonorific;
                case "mobilenumber":
                    return PropertyIds.LocationMobileNumber;
                case "nickname":
                    return PropertyIds.LocationNickName;
                case "notes":
                    return PropertyIds.LocationNotes;
                case "oldpostaladdresses":
                    return PropertyIds.LocationOldPostalAddresses;
                case "oldpostaladdressesiso":
                    return PropertyIds.LocationOldPostalAddressesIso;
                case "oldstreetaddresses":
                    return PropertyIds.LocationOldStreetAddresses;
                case "oldstreetaddressesiso":
                    return PropertyIds.LocationOldStreetAddressesIso;
                case "phonenumber":
                    return PropertyIds.LocationPhoneNumber;
                case "position":
                    return PropertyIds.LocationPosition;
                case "postnominal":
                    return PropertyIds.LocationPostNominal;
                case "postaladdress":
                    return PropertyIds.LocationPostalAddress;
                case "postaladdressiso":
                    return PropertyIds.LocationPostalAddressIso;
                case "projectteam":
                    return PropertyIds.LocationProjectTeam;
                case "providercontainer":
                    return PropertyIds.LocationProviderContainer;
                case "providerlogrecordtype":
                    return PropertyIds.LocationProviderLogRecordType;
                case "requestresponsehigh":
                    return PropertyIds.LocationRequestResponseHigh;
                case "requestresponselow":
                    return PropertyIds.LocationRequestResponseLow;
                case "requestresponsemedium":
                    return PropertyIds.LocationRequestResponseMedium;
                case "requestsneedapproval":
                    return PropertyIds.LocationRequestsNeedApproval;
                case "reviewdate":
                    return PropertyIds.LocationReviewDate;
                case "salutation":
                    return PropertyIds.LocationSalutation;
                case "securitykeys":
                    return PropertyIds.LocationSecurityKeys;
                case "securitystring":
                    return PropertyIds.LocationSecurityString;
                case "sortname":
                    return PropertyIds.LocationSortName;
                case "streetaddress":
                    return PropertyIds.LocationStreetAddress;
                case "streetaddressiso":
                    return PropertyIds.LocationStreetAddressIso;
                case "supervisor":
                    return PropertyIds.LocationSupervisor;
                case "surname":
                    return PropertyIds.LocationSurname;
                case "surnamenoprefix":
                    return PropertyIds.LocationSurnameNoPrefix;
                case "surnameprefix":
                    return PropertyIds.LocationSurnamePrefix;
                case "typeoflocation":
                    return PropertyIds.LocationTypeOfLocation;
                case "unit":
                    return PropertyIds.LocationUnit;
                // "uri" is the only name that maps to the general Uri identifier rather than a
                // Location-prefixed one.
                case "uri":
                    return PropertyIds.Uri;
                case "useaddressof":
                    return PropertyIds.LocationUseAddressOf;
                case "useprofileof":
                    return PropertyIds.LocationUseProfileOf;
                case "usedforstatistics":
                    return PropertyIds.LocationUsedForStatistics;
                case "userlicensetype":
                    return PropertyIds.LocationUserLicenseType;
                case "usertype":
                    return PropertyIds.LocationUserType;
                case "viewpaneid":
                    return PropertyIds.LocationViewPaneId;
                case "webpage":
                    return PropertyIds.LocationWebPage;
                case "workgroup":
                    return PropertyIds.LocationWorkgroup;
                // Any name not listed above is rejected, so a misspelt placeholder fails the whole
                // lookup instead of being skipped.
                default:
                    throw new ArgumentException($"Location property '{property_name}' is not supported");
            }
        }

        /// <summary>
        /// Produces the text for one placeholder from a fetched Location. The first selector picks
        /// the property, with case ignored as in GetLocationEnum. Plain properties are formatted by
        /// ValueFormatter. Properties that refer to another object hand the rest of the selector
        /// path to the matching reference helper. A null location returns null, and an empty
        /// selector sequence makes First() throw InvalidOperationException.
        /// </summary>
        private string GetLocationPropertyValue(Location location, IEnumerable<ObjectPropertySelector> property_selectors)
        {
            if (location == null)
            {
                return null;
            }

            // Only the first selector decides which Location property is read. Any further
            // selectors matter only for the reference cases, through
            // GetSubPropertySelectorsOrDefault.
            var propertySelector = property_selectors.First();

            // To make a new property usable in templates, its name has to be added both here and
            // in GetLocationEnum. If only GetLocationEnum knows the name, the request succeeds but
            // this switch throws when the value is formatted.
            switch (propertySelector.Name.ToLowerInvariant())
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
                case "administrator":
                    // Administrator refers to another Location, so its value comes from the
                    // Location reference helper, with the sub-selectors choosing which property of
                    // the referenced Location to show.
                    return GetLocationRefPropertyValue(location.Administrator, GetSubPropertySelectorsOrDefault(property_selectors));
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
                case "committee":
                    return GetLocationRefPropertyValue(location.Committee, GetSubPropertySelectorsOrDefault(property_selectors));
                case "cutofftime":
                    return ValueFormatter(location.CutoffTime);
                case "dateofbirth":
                    return ValueFormatter(location.DateOfBirth);
                case "defaultjurisdiction":
                    // DefaultJurisdiction refers to a jurisdiction, not a Location, so it goes
                    // through the jurisdiction reference helper with the same sub-selector
                    // handling.
                    return GetJurisdictionRefPropertyValue(location.DefaultJurisdiction, GetSubPropertySelectorsOrDefault(property_selectors));
                case "delivercontainersonly":
                    return ValueFormatter(location.DeliverContainersOnly);
                case "deliverylocation":
                    return GetLocationRefPropertyValue(location.DeliveryLocation, GetSubPropertySelectorsOrDefault(property_selectors));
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
                case "position":
                    // Position, like Unit, Workgroup and the other Location references in this
                    // switch, is resolved through the Location reference helper rather than
                    // ValueFormatter.
                    return GetLocationRefPropertyValue(location.Position, GetSubPropertySelectorsOrDefault(property_selectors));
                case "postnominal":
                    return ValueFormatter(location.PostNominal);
                case "postaladdress":
                    return ValueFormatter(location.PostalAddress);
                case "projectteam":
                    return GetLocationRefPropertyValue(location.ProjectTeam, GetSubPropertySelectorsOrDefault(property_selectors));
                case "providercontainer":
                    // ProviderContainer refers to a record, so the record reference helper formats
                    // it using the remaining selectors.
                    return GetRecordRefPropertyValue(location.ProviderContainer, GetSubPropertySelectorsOrDefault(property_selectors));
                case "providerlogrecordtype":
                    return ValueFormatter(location.ProviderLogRecordType);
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
                case "supervisor":
                    return GetLocationRefPropertyValue(location.Supervisor, GetSubPropertySelectorsOrDefault(property_selectors));
                case "surname":
                    return ValueFormatter(location.Surname);
                case "surnamenoprefix":
                    return ValueFormatter(location.SurnameNoPrefix);
                case "surnameprefix":
                    return ValueFormatter(location.SurnamePrefix);
                case "typeoflocation":
                    return ValueFormatter(location.TypeOfLocation);
                case "unit":
                    return GetLocationRefPropertyValue(location.Unit, GetSubPropertySelectorsOrDefault(property_selectors));
                // Uri is read from the Location itself and formatted like any plain value,
                // matching the general Uri identifier requested in GetLocationEnum.
                case "uri":
                    return ValueFormatter(location.Uri);
                case "useaddressof":
                    return GetLocationRefPropertyValue(location.UseAddressOf, GetSubPropertySelectorsOrDefault(property_selectors));
                case "useprofileof":
                    return GetLocationRefPropertyValue(location.UseProfileOf, GetSubPropertySelectorsOrDefault(property_selectors));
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
                case "workgroup":
                    return GetLocationRefPropertyValue(location.Workgroup, GetSubPropertySelectorsOrDefault(property_selectors));
                // An unrecognised name throws ArgumentException here. Inside the replacement
                // callback this aborts the whole Regex.Replace, and ShowBrowseDialog reports
                // Failed instead of writing a partly built value.
                default:
                    throw new ArgumentException($"Location property '{propertySelector.Name}' is not supported");
            }
        }

        #endregion
    }
}

/*
 * Finds existing records, containers, locations and classifications in the records database
 * through the Interop.TRIMSDK search objects and turns the hits into plain values or info
 * wrappers. The three container lookups (by title, by fields, by record number) return a bool and
 * pass any match back through a ref parameter. Record and location searches build a query from
 * SearchFilter items, run it and collect up to max_results items. SearchForObjectValue sits above
 * those searches and renders each hit through a format string of {token} placeholders. The methods
 * share the connected _database and Logger; exceptions raised inside their try blocks are logged
 * and become a false, null or error result instead of being rethrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.Extensions.Logging;
using Interop.TRIMSDK;
using PriraTor.Connectors.Shared.Core;

namespace PriraTor.Connectors.HPRecordsManager.Library
{
    public partial class RecordsManagerClient : IRecordsManagerClient, IDisposable
    {
        /// <summary>
        /// Looks up a container of record_type whose title equals title ignoring case, optionally
        /// only inside parent_container. The database word search supplies candidates, and the loop
        /// below keeps the first one whose TypedTitle equals the original title. Returns true only
        /// on such a match. A blank title, an unresolvable parent, a search error or an exception
        /// returns false.
        /// </summary>
        private bool GetExistingContainerByTitle(string title, string record_type,
                                                 string parent_container, ref Interop.TRIMSDK.Record container)
        {
            bool success = false;
            // Resetting the ref argument first keeps a failed lookup from handing back a record
            // passed in by the caller.
            container = null;

            try
            {
                // continue_exec gates each stage, so a failure skips the later stages but still
                // reaches the single return at the end.
                bool continue_exec = true;
                RecordSearch search = null;
                Interop.TRIMSDK.Record parent_record = null;

                if (continue_exec && string.IsNullOrEmpty(title))
                {
                    Logger.LogWarning("Container title must not be blank");
                    continue_exec = false;
                }

                // A parent number that does not resolve stops the lookup rather than falling back
                // to a search of the whole database.
                if (continue_exec && !string.IsNullOrEmpty(parent_container))
                {
                    parent_record = _database.GetRecord(parent_container);

                    if (parent_record == null)
                    {
                        Logger.LogWarning("Invalid parent container detected - " + parent_container);
                        continue_exec = false;
                    }
                }

                if (continue_exec)
                {
                    search = _database.NewRecordSearch();
                    search.FilterRecordType(_database.GetRecordType(record_type), true);

                    // Runs of commas and spaces collapse to one space before the word clause, e.g.
                    // "Smith, John  A" becomes "Smith John A". The unfiltered title is kept for
                    // the exact comparison further down.
                    string filtered_title = Regex.Replace(title, @"[, ]+", " ", RegexOptions.IgnoreCase);
                    Logger.LogInformation("Adding title word clause: " + filtered_title);
                    search.AddTitleWordClause(filtered_title);

                    // Clauses are stacked in postfix order: the title clause, then the container
                    // clause, then And joins the two. Without a parent, the title clause stands
                    // alone.
                    if (parent_record != null)
                    {
                        search.AddContainedWithinClause(parent_record);
                        search.And();
                    }

                    Logger.LogInformation("Searching for existing container by title = " + title);
                    search.Start();

                    // Any nonzero ErrorCode counts as failure, and the result set is not read.
                    if (search.ErrorCode != 0)
                    {
                        Logger.LogWarning("Search failed - " + search.ErrorMessage);
                        continue_exec = false;
                    }
                }

                if (continue_exec)
                {
                    int num_matches = 0;

                    Records records = search.GetRecords();
                    num_matches = records.Count;

                    Logger.LogInformation($"Search by container title found {num_matches} matches");

                    // Word search can also return titles that only contain the words, so each hit
                    // is compared in full, ignoring case, and the loop stops at the first equal
                    // one. For example, a search for "Board Minutes" may also return "Board
                    // Minutes Draft", which is passed over.
                    for (int index = 0; index < num_matches && container == null; index++)
                    {
                        if (string.Compare(records.Item(index).TypedTitle, title, true) == 0)
                        {
                            container = records.Item(index);
                        }
                    }

                    // If no title is equal, success stays false even though the search itself ran
                    // without error.
                    if (container != null)
                    {
                        Logger.LogInformation($"Using existing container {container.Number}. Title = {container.Title}");
                        success = true;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogWarning(ex, ex.ToString());
                success = false;
            }
            return success;
        }

        /// <summary>
        /// Adds one clause for field_name to record_search without a joining operator, so the
        /// caller must add And or Or itself. "CLASSIFICATION" in any case resolves field_value as a
        /// classification; any other name must resolve to a user field definition. Returns false,
        /// adding nothing, when either lookup fails.
        /// </summary>
        private bool AddRecordSearchClause(RecordSearch record_search, string field_name, string field_value)
        {
            if (field_name.ToUpper() == "CLASSIFICATION")
            {
                Classification classification = _database.GetClassification(field_value);

                if (classification == null)
                {
                    Logger.LogWarning("Invalid container search classification detected - " + field_value);
                    return false;
                }

                record_search.AddClassificationClause(classification);
            }
            else
            {
                FieldDefinition field_def = _database.GetFieldDefinition(field_name);

                if (field_def == null)
                {
                    Logger.LogWarning("Invalid container search field detected - " + field_name);
                    return false;
                }

                // For user fields that hold a location object, the value is parsed by
                // GetInfoFromLocationString, and only its id_type output becomes the clause value;
                // id_number is not used.
                if (field_def.Format == ufUserFieldFormats.ufObject &&
                   field_def.ObjectType == btyBaseObjectTypes.btyLocation)
                {
                    string id_number;
                    int id_type;

                    CommonFunctions.GetInfoFromLocationString(field_value, out id_number, out id_type);

                    field_value = id_type.ToString();
                }

                record_search.AddUserFieldClause(field_def, field_value);
            }

            return true;
        }

        /// <summary>
        /// Looks up the first container of record_type that matches every field/value pair,
        /// optionally within parent_container. field_names[i] pairs with field_values[i]; if
        /// field_values is shorter, the indexing throws, which is caught and returns false. On a
        /// hit, container receives the first result; with no hits it is not touched.
        /// </summary>
        private bool GetExistingContainerByField(string[] field_names, string[] field_values, string record_type,
                                                 string parent_container, ref Interop.TRIMSDK.Record container)
        {
            bool success = false;

            try
            {
                bool continue_exec = true;
                RecordSearch search = null;
                Interop.TRIMSDK.Record parent_record = null;

                if (!string.IsNullOrEmpty(parent_container))
                {
                    parent_record = _database.GetRecord(parent_container);

                    if (parent_record == null)
                    {
                        Logger.LogWarning("Invalid parent container detected - " + parent_container);
                        continue_exec = false;
                    }
                }

                if (continue_exec)
                {
                    search = _database.NewRecordSearch();
                    search.FilterRecordType(_database.GetRecordType(record_type), true);

                    // Each clause after the first is followed by And, so three fields stack as f0
                    // f1 And f2 And and are combined with And. An empty field_names array adds no
                    // field clause.
                    for (int index = 0; index < field_names.Length; index++)
                    {
                        Logger.LogInformation($"Adding container search clause for field {field_names[index]}={field_values[index]}");
                        // An unresolvable field ends the lookup with false at once, outside the
                        // continue_exec flow.
                        if (!AddRecordSearchClause(search, field_names[index], field_values[index]))
                        {
                            return false;
                        }

                        if (index != 0)
                        {
                            search.And();
                        }
                    }

                    // The container clause is And-ed onto whatever the field clauses produced.
                    if (parent_record != null)
                    {
                        search.AddContainedWithinClause(parent_record);
                        search.And();
                    }

                    Logger.LogInformation("Searching for existing container by field(s)");
                    search.Start();

                    if (search.ErrorCode != 0)
                    {
                        Logger.LogWarning("Search failed - " + search.ErrorMessage);
                        continue_exec = false;
                    }
                }

                if (continue_exec)
                {
                    Records records = search.GetRecords();
                    // A null Records result is treated as zero matches.
                    int num_matches = records != null ? records.Count : 0;

                    Logger.LogInformation($"{num_matches} matches found");

                    // Only the first hit is used; further matches are not reported.
                    if (num_matches > 0)
                    {
                        container = records.Item(0);

                        Logger.LogInformation($"Using existing container {container.Number}. Title = {container.Title}");
                        success = true;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogWarning(ex, ex.ToString());
                success = false;
            }
            return success;
        }

        /// <summary>
        /// Resolves container_number directly with GetRecord. Returns true when a record comes
        /// back, and false when GetRecord returns null or throws.
        /// </summary>
        private bool GetExistingContainerByRecordNumber(string container_number, ref Interop.TRIMSDK.Record container)
        {
            bool success = true;

            try
            {
                container = _database.GetRecord(container_number);

                if (container != null)
                {
                    Logger.LogInformation("Search By Record Number found 1 existing container with record number = " + container_number);
                    success = true;
                }
                else
                {
                    Logger.LogInformation("Search By Record Number found no existing container with record number = " + container_number);
                    success = false;
                }
            }
            catch (Exception ex)
            {
                Logger.LogWarning(ex, ex.ToString());
                success = false;
            }
            return success;
        }

        /// <summary>
        /// Searches for locations when object_type is "LOCATION" and for records otherwise, then
        /// renders each hit through result_format. Every {token} is replaced with the value that
        /// GetLocationValueForToken or GetObjectValueForToken returns for that token name.
        /// return_type decides how many hits are fetched and kept. A null or empty filter list
        /// throws ArgumentNullException before any search runs, and an exception during the search
        /// returns null.
        /// </summary>
        public List<string> SearchForObjectValue(string object_type, List<PriraTor.Connectors.Shared.SdkCommon.Models.SearchFilter> search_filters,
                                               string result_format, SearchResultReturnType return_type = SearchResultReturnType.First, int max_results = 200)
        {
            if (search_filters == null || search_filters.Count == 0)
            {
                throw new ArgumentNullException(nameof(search_filters));
            }

            // First needs one hit. Definitive asks for two, so a second hit can show that the
            // match is not unique. All keeps the caller's max_results, 200 by default.
            max_results = return_type switch
            {
                SearchResultReturnType.First => 1,
                SearchResultReturnType.Definitive => 2,
                _ => max_results,
            };
            List<string> search_results_list = null;

            try
            {
                string error_message;

                // Upper-casing makes the type name case-insensitive, so "location" also takes this
                // branch.
                if (object_type.ToUpper() == "LOCATION")
                {
                    if (SearchForLocations(search_filters, max_results, out List<Interop.TRIMSDK.Location> search_results, out error_message) && search_results?.Count > 0)
                    {
                        switch(return_type)
                        {
                            case SearchResultReturnType.First:
                                var location = search_results.First();
                                Logger.LogInformation($"Found location {location.Uri}");
                                // With result_format "{Name} ({Uri})", each braced name is passed
                                // without its braces to GetLocationValueForToken and replaced by
                                // the returned value; text outside the braces stays as it is.
                                search_results_list = [Regex.Replace(result_format, @"\{([^\}]+)\}", token => GetLocationValueForToken(token.Groups[1].Value, location))];
                                break;
                            case SearchResultReturnType.Definitive:
                                // Two hits make the result ambiguous. The break leaves
                                // search_results_list null, so the blanked format string below is
                                // returned.
                                if(search_results.Count > 1)
                                {
                                    Logger.LogWarning("Found multiple locations in definitive mode; returning nothing");
                                    break;
                                }
                                var definitive_location = search_results.First();
                                Logger.LogInformation($"Found location {definitive_location.Uri}");
                                search_results_list = [Regex.Replace(result_format, @"\{([^\}]+)\}", token => GetLocationValueForToken(token.Groups[1].Value, definitive_location))];
                                break;
                            case SearchResultReturnType.All:
                                Logger.LogInformation($"Found {search_results.Count} locations");
                                // Produces one rendered string per location, in search order.
                                search_results_list = [.. search_results.Select(location => Regex.Replace(result_format, @"\{([^\}]+)\}", token => GetLocationValueForToken(token.Groups[1].Value, location)))];
                                break;
                        }
                    }
                }
                else
                {
                    // When this list stays empty, SearchForRecords applies no record type filter.
                    List<string> record_type_filters = [];

                    // Add record type filter unless type is "Record" which is interpreted 
                    // as "ALL" although the record type object is actually called "record",
                    // so it won't work as a filter
                    if (object_type.ToUpper() != "RECORD") 
                    {
                        record_type_filters.Add(object_type);
                    }

                    // Passing true turns on post-filtering: TITLE filters whose operator is not
                    // ContainsWords are checked again against each record's full title.
                    if (SearchForRecords(record_type_filters, search_filters, max_results,
                                         true, out List<Interop.TRIMSDK.Record> search_results, out error_message)
                     && search_results?.Count > 0)
                    {
                        switch (return_type)
                        {
                            case SearchResultReturnType.First:
                                var record = search_results.First();
                                Logger.LogInformation("Found record " + record.Number);
                                search_results_list = [Regex.Replace(result_format, @"\{([^\}]+)\}", token => GetObjectValueForToken(token.Groups[1].Value, record))];
                                break;
                            case SearchResultReturnType.Definitive:
                                if (search_results.Count > 1)
                                {
                                    Logger.LogWarning("Found multiple records in definitive mode; returning nothing");
                                    break;
                                }
                                var definitive_record = search_results.First();
                                Logger.LogInformation("Found record " + definitive_record.Number);
                                search_results_list = [Regex.Replace(result_format, @"\{([^\}]+)\}", token => GetObjectValueForToken(token.Groups[1].Value, definitive_record))];
                                break;
                            case SearchResultReturnType.All:
                                Logger.LogInformation($"Found {search_results.Count} records");
                                search_results_list = [.. search_results.Select(record => Regex.Replace(result_format, @"\{([^\}]+)\}", token => GetObjectValueForToken(token.Groups[1].Value, record)))];
                                break;
                        }
                    }
                }

                // When nothing was rendered, First and Definitive still return one string:
                // result_format with every {token} removed, e.g. "{Number} - {Title}" becomes " -
                // ". All returns an empty list instead.
                if (return_type != SearchResultReturnType.All)
                {
                    return search_results_list ?? [Regex.Replace(result_format, @"\{([^\}]+)\}", "")];
                }
                else
                {
                    return search_results_list ?? [];
                }
            }
            catch(Exception ex)
            {
                Logger.LogWarning(ex, ex.ToString());
                return null;
            }
        }

        /// <summary>
        /// Lists up to max_results classifications that match search_query. A database reporting
        /// SdkVersion below 82 gets an error result without a search, because the search goes
        /// through the Interop.TRIMSDK82 database interface. Exceptions become error results that
        /// carry the exception.
        /// </summary>
        public ClientResult<List<ClassificationInfo>> SearchForClassifications(string search_query, int max_results)
        {
            if (_database.SdkVersion < 82)
            {
                Logger.LogWarning("Classification search can only be used with SDK version 8.2 or higher");
                return ClientResult.Error<List<ClassificationInfo>>("Classification search can only be used with SDK version 8.2 or higher");
            }

            try
            {
                Logger.LogInformation("Creating classifications search");

                var sdk82_database = (Interop.TRIMSDK82.Database)_database;
                var classification_search = sdk82_database.MakeClassifications();

                Logger.LogInformation("Search query = " + search_query);
                classification_search.SearchString = search_query;

                Logger.LogInformation("Iterating search results");
                // Next() yields one classification at a time and null once the results run out.
                // The loop stops on null or when max_results items are collected, so a max_results
                // of 0 or less gives an empty success.
                Interop.TRIMSDK.Classification classification = (Interop.TRIMSDK.Classification)classification_search.Next();
                List<ClassificationInfo> classifications = [];

                while (classification != null && classifications.Count < max_results)
                {
                    ClassificationInfo ci = ClassificationInfo.FromClassification(classification);

                    classifications.Add(ci);
                    classification = (Interop.TRIMSDK.Classification)classification_search.Next();
                }

                Logger.LogInformation($"Iterated {classifications.Count} search results");

                return ClientResult.Success(classifications);
            }
            catch (Exception ex)
            {
                Logger.LogWarning(ex, ex.ToString());
                return ClientResult.Error<List<ClassificationInfo>>(ex);
            }
        }

        /// <summary>
        /// Runs the SDK location search and wraps each Location as a LocationInfo exposed as
        /// ILocationInfo, keeping the order. On failure search_results is null and error_message
        /// comes from the inner search.
        /// </summary>
        public bool SearchForLocations(List<PriraTor.Connectors.Shared.SdkCommon.Models.SearchFilter> search_filters, int max_results, out List<ILocationInfo> search_results, out string error_message)
        {
            if (SearchForLocations(search_filters, max_results, out List<Interop.TRIMSDK.Location> result_locations, out error_message))
            {
                search_results = [.. result_locations.Select(location => LocationInfo.FromLocation(location)).Cast<ILocationInfo>()];

                return true;
            }
            else
            {
                search_results = null;

                return false;
            }
        }

        /// <summary>
        /// Builds a Locations selection from the filters, starts it and copies up to max_results
        /// items. Each filter narrows the selection; an Or operator is logged and treated as And.
        /// An unknown field or an exception returns false with error_message set. A successful
        /// search with no hits gives an empty list.
        /// </summary>
        private bool SearchForLocations(List<PriraTor.Connectors.Shared.SdkCommon.Models.SearchFilter> search_filters, int max_results, out List<Interop.TRIMSDK.Location> search_results, out string error_message)
        {
            search_results = null;
            error_message = "";

            try
            {
                Logger.LogInformation("Creating locations search");

                Locations search = _database.MakeLocations();

                for (int index = 0; index < search_filters.Count(); index++)
                {
                    var search_filter = search_filters.ElementAt(index);

                    if (search_filter.LogicalOperator == PriraTor.Connectors.Shared.SdkCommon.Models.LogicalOperators.Or)
                    {
                        Logger.LogWarning("Logical operator 'Or' is not supported by the SDK for Location queries, forcing to 'And' instead");
                    }

                    Logger.LogInformation($"Adding clause: Field={search_filter.Field} Operator={search_filter.Operator} Value={search_filter.Value}");

                    // Field names match case-insensitively. NAME, IDNUMBER, LOGINNAME,
                    // EMAILADDRESS and URI map to dedicated selectors; any other name must resolve
                    // to a user field definition.
                    switch (search_filter.Field.ToUpper())
                    {
                        case "NAME":
                            search.SelectNamesMatching(search_filter.Value, true);
                            break;

                        case "IDNUMBER":
                            search.SelectAndIdNumber(search_filter.Value);
                            break;

                        case "LOGINNAME":
                            search.SelectAndLogin(search_filter.Value);
                            break;

                        case "EMAILADDRESS":
                            search.SelectAndEmailAddress(search_filter.Value);
                            break;

                        case "URI":
                            search.SelectByUris(search_filter.Value);
                            break;

                        default:

                            FieldDefinition field_def = _database.GetFieldDefinition(search_filter.Field);

                            // One unknown field stops the whole search, and search_results stays
                            // null.
                            if (field_def == null)
                            {
                                Logger.LogWarning("Invalid location search field detected - " + search_filter.Field);
                                error_message = "Invalid location search field detected - " + search_filter.Field;
                                return false;
                            }

                            string field_value = search_filter.Value;

                            // Location-object user fields are matched on the id_type parsed from
                            // the value, as in AddRecordSearchClause.
                            if (field_def.Format == ufUserFieldFormats.ufObject
                             && field_def.ObjectType == btyBaseObjectTypes.btyLocation)
                            {
                                CommonFunctions.GetInfoFromLocationString(search_filter.Value, out var id_number, out var id_type);

                                field_value = id_type.ToString();
                            }

                            search.SelectAndUserField(field_def, field_value);
                            break;
                    }
                }

                Logger.LogInformation("Starting location search");
                search.Start();

                Logger.LogInformation($"Count = {search.Count}");

                search_results = [];

                // Copying stops at search.Count or at max_results, whichever comes first; e.g. 50
                // hits with max_results 1 copy one location.
                for (int index = 0; index < search.Count && search_results.Count < max_results; index++)
                {
                    Interop.TRIMSDK.Location location = search.Item(index);
                    search_results.Add(location);
                }
                return true;
            }
            catch (Exception ex)
            {
                Logger.LogWarning(ex, ex.ToString());
                error_message = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Runs the record search with exact_title_matching off, so TITLE filters act only as word
        /// searches. Each result is wrapped as a RecordInfo, and search_results is null on failure.
        /// </summary>
        public bool SearchForRecords(IEnumerable<string> record_type_filters, List<PriraTor.Connectors.Shared.SdkCommon.Models.SearchFilter> search_filters, int max_results,
            out List<IRecordInfo> search_results, out string error_message)
        {
            if (SearchForRecords(record_type_filters, search_filters, max_results, false, out var result_list, out error_message))
            {
                search_results = [.. result_list.Select(result => RecordInfo.FromRecord(result)).Cast<IRecordInfo>()];
                return true;
            }
            else
            {
                search_results = null;
                return false;
            }
        }

        /// <summary>
        /// Builds a RecordSearch from the filters, walks its results with GetNext and keeps up to
        /// max_results records that pass the title post-filters. An unknown user field or an
        /// exception returns false with error_message set. A successful search with no hits gives
        /// an empty list.
        /// </summary>
        private bool SearchForRecords(IEnumerable<string> record_type_filters, List<PriraTor.Connectors.Shared.SdkCommon.Models.SearchFilter> search_filters, int max_results,
			bool exact_title_matching, out List<Interop.TRIMSDK.Record> search_results, out string error_message)
		{
			search_results = null;
            error_message = "";

            try
			{
				Logger.LogInformation("Creating record search");
				
				RecordSearch search = _database.NewRecordSearch();
				
				// Clear any built-in record type filter
				search.FilterClear(sfSearchFilterTypes.sfRecordType);

				// Apply record type filters if defined
				if (record_type_filters != null && record_type_filters.Any())
				{
					foreach (string record_type_filter in record_type_filters)
					{
						Logger.LogInformation($"Setting record type filter = {record_type_filter}");
						// Each named type is resolved with rfAll and passed to FilterRecordType in
						// turn.
						search.FilterRecordType(GetRecordType(record_type_filter, rfRecordTypeFilter.rfAll), true);
					}
				}

				// Holds title checks that the word clause cannot express; they are applied to each
				// result's Title while iterating.
				var post_filters = new List<TitleMatchFilter>();

				// Build record search query
				for (int index = 0; index < search_filters.Count(); index++)
				{
					var search_filter = search_filters.ElementAt(index);

					Logger.LogInformation($"Adding clause: Field={search_filter.Field} Operator={search_filter.Operator} Value={search_filter.Value}");

					// Field names are compared in upper case, so "Title" and "TITLE" take the same
					// branch.
					switch (search_filter.Field.ToUpper())
					{
						case "NUMBER":
							// NUMBER and LONGNUMBER both pass the raw value to
							// AddRecordNumberClause.
							search.AddRecordNumberClause(search_filter.Value);
							break;

						case "LONGNUMBER":
							search.AddRecordNumberClause(search_filter.Value);
							break;

						case "BARCODE":
							search.AddBarcodeClause(search_filter.Value);
							break;

						case "INTERNALBARCODE":
							search.AddBarcodeClause(search_filter.Value, true);
							break;

						case "EXTERNALID":
							// The same value is passed as both arguments of AddExternalIDClause.
							search.AddExternalIDClause(search_filter.Value, search_filter.Value);
							break;

						case "URI":
							search.AddUrisClause(search_filter.Value);
							break;

						case "CONTAINER":
							// The value is resolved to a record with GetRecord, and the search is
							// limited to records contained in it.
							Interop.TRIMSDK.Record container_record = GetRecord(search_filter.Value);
							search.AddContainedWithinClause(container_record);
							break;

						case "CONTAINEREX":
							Interop.TRIMSDK.Record container_rec = GetRecord(search_filter.Value);
							// CONTAINEREX uses the alternative containment clause with its flag
							// set to true.
							search.AddContainedWithinAltClause(container_rec, true);
							break;

						case "DATECREATED":
							DateTime date_create = StringConverter.ConvertToDate(search_filter.Value);
							// The parsed date is passed as both ends of the range.
							search.AddDateCreatedClause(date_create, date_create);
							break;

						case "DATECLOSED":
							// "BLANK" in any case, with surrounding spaces ignored, sends
							// DateTime.MinValue as both ends instead of parsing a date.
							if(search_filter.Value.Trim().ToUpperInvariant() == "BLANK")
							{
								search.AddDateClosedClause(DateTime.MinValue, DateTime.MinValue);
							}
							else
							{
								DateTime date_closed = StringConverter.ConvertToDate(search_filter.Value);
								search.AddDateClosedClause(date_closed, date_closed);
							}
							break;

						case "TITLE":	
							// Quotes, commas and backslashes get a backslash in front, e.g. say
							// "A, B" becomes say \"A\, B\" before it goes to the word clause.
							string filtered_value = Regex.Replace(search_filter.Value, "([\",\\\\])", @"\$1");
							search.AddTitleWordClause(filtered_value);

							// As successive 'And' operations against the title word clause will fail
							// We will filter via 'contains' and then iterate the results to apply the additional
							// operators provided if required (such as equals or ends with)

							if (!search_filter.Operator.Equals("ContainsWords", StringComparison.CurrentCultureIgnoreCase)
								&& exact_title_matching)
							{
								// The lambda captures this filter's Operator and raw, unescaped
								// Value, and is run against each record's Title during iteration.
								post_filters.Add(new TitleMatchFilter()
								{
									LogicalOperator = search_filter.LogicalOperator,
									Predicate = (title) => TextMatchFound(search_filter.Operator, title, search_filter.Value)
								});
							}
							break;

						default:

							FieldDefinition field_def = _database.GetFieldDefinition(search_filter.Field);

							if (field_def == null)
							{
								Logger.LogWarning("Invalid record search field detected - " + search_filter.Field);
								error_message = "Invalid record search field detected - " + search_filter.Field;
								return false;
							}

                            // Number, boolean, decimal and currency fields get the value as both
                            // bounds of the clause. Location-object fields use only the parsed
                            // id_type. Any other format passes the value as it is.
                            switch(field_def.Format)
                            {
                                case ufUserFieldFormats.ufNumber:
                                case ufUserFieldFormats.ufBoolean:
                                case ufUserFieldFormats.ufDecimal:
                                case ufUserFieldFormats.ufCurrency:
                                    search.AddUserFieldClause(field_def, search_filter.Value, search_filter.Value);
                                    break;
                                case ufUserFieldFormats.ufObject when field_def.ObjectType == btyBaseObjectTypes.btyLocation:
                                    CommonFunctions.GetInfoFromLocationString(search_filter.Value, out var id_number, out var id_type);

                                    search.AddUserFieldClause(field_def, id_type.ToString());
                                    break;
                                default:
                                    search.AddUserFieldClause(field_def, search_filter.Value);
                                    break;
                            }							
							break;
					}

					// Operators follow the second and later clauses in postfix order: filters A, B
					// (Or) and C (And) become A B Or C And, which is (A or B) and C. The first
					// filter's LogicalOperator does not affect the query, though it still steers a
					// TITLE post-filter.
					if (index > 0)
					{
						switch (search_filter.LogicalOperator)
						{
							case PriraTor.Connectors.Shared.SdkCommon.Models.LogicalOperators.And:
								Logger.LogInformation("Adding 'And' operator");
								search.And();
								break;

							case PriraTor.Connectors.Shared.SdkCommon.Models.LogicalOperators.Or:
								Logger.LogInformation("Adding 'Or' operator");
								search.Or();
								break;
						}
					}
				}

				Logger.LogInformation("Iterating search results");

				// GetNext walks the results one at a time; the loop ends at null or once
				// max_results records are kept.
				Interop.TRIMSDK.Record record = search.GetNext();

				search_results = [];

				// Loop over results up to max_results
				int iterated_count = 0;
				int skipped_count = 0;
				// max_results counts only kept records, so skipped titles do not use up the limit
				// and reading continues.
				while (record != null && search_results.Count < max_results)
				{
					bool matched_filter = true;
					iterated_count++;

					// matched_filter starts true and is folded with each post-filter in list
					// order: And filters require their predicate, and Or filters are combined with
					// the running value.
					if (exact_title_matching && post_filters.Any())
					{
						foreach (var filter in post_filters)
						{
							switch (filter.LogicalOperator)
							{
								case PriraTor.Connectors.Shared.SdkCommon.Models.LogicalOperators.And:
									matched_filter = matched_filter && filter.Predicate(record.Title);
									break;

								case PriraTor.Connectors.Shared.SdkCommon.Models.LogicalOperators.Or:
									matched_filter = matched_filter || filter.Predicate(record.Title);
									break;
							}
						}
					}

					if (matched_filter)
					{
						search_results.Add(record);
					}
					else
					{
						skipped_count++;
					}
					record = search.GetNext();
				}

				Logger.LogInformation($"Iterated {iterated_count} search results, {skipped_count} were skipped");
                return true;
			}
			catch (Exception ex)
			{
				Logger.LogWarning(ex, ex.ToString());
                error_message = ex.Message;
				return false;
			}
		}

		/// <summary>
		/// A match_type of "Contains", in any case, tests for a substring. Any other match_type,
		/// including "Equals" or "EndsWith", compares the whole text. Both comparisons use the
		/// current culture and ignore case. For example, Contains with "plan" matches "Project
		/// Plan", but Equals does not.
		/// </summary>
		private bool TextMatchFound(string match_type, string search_text, string search_string)
		{
			if (match_type.Equals("Contains", StringComparison.CurrentCultureIgnoreCase)) 
			{
				return search_text.Contains(search_string, StringComparison.CurrentCultureIgnoreCase);
			}
			else 
			{
				return search_text.Equals(search_string, StringComparison.CurrentCultureIgnoreCase);
			}
		}

        /// <summary>
        /// _isDisposed makes repeated calls do nothing. Disconnect runs only when disposing is
        /// true, and the flag is set either way.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_isDisposed)
            {
                if (disposing)
                {
                    Disconnect();
                }

                _isDisposed = true;
            }
        }

        public void Dispose()
        {
            // Passing true releases the connection through Disconnect.
            Dispose(disposing: true);
        }

        /// <summary>
        /// Opens a dialog containing the classification tree for the record repository
        /// The user can select one of these classifications and the selected classification will be returned
        /// </summary>
        public IClassificationInfo BrowseClassifications(IntPtr parent_handle, string record_type_name)
        {
            try
            {
                // record_type stays null when no name is given, and SetPurposeFilter is then
                // called with null.
                var classifications = _database.MakeClassifications();

                RecordType record_type = null;

                // Apply purpose filter if record type is provided
                if (!string.IsNullOrEmpty(record_type_name))
                {
                    Logger.LogInformation("Lookup up record type '" + record_type_name + "' to apply for purpose filter");
                    // rfAllForCreate resolves the name among record types available for creation.
                    record_type = GetRecordType(record_type_name, rfRecordTypeFilter.rfAllForCreate);
                }

                classifications.SetPurposeFilter(cpClassificationPurpose.cpForRecordCreation, record_type);
                // The dialog starts from the top-level classifications and is owned by
                // parent_handle. The chosen classification is wrapped by
                // ClassificationInfo.FromClassification, and exceptions return null.
                classifications.SelectTopLevels();
                return ClassificationInfo.FromClassification(classifications.ChooseOneUI((int)parent_handle));
            }
            catch (Exception ex)
            {
                Logger.LogWarning(ex, ex.ToString());
                return null;
            }
        }

        /// <summary>
        /// Lets the user pick one record from the containers tray in a dialog owned by
        /// parent_handle. The pick is returned as a RecordInfo, or null if anything throws.
        /// </summary>
        public IRecordInfo BrowseContainers(IntPtr parent_handle)
        {
            try
            {
                var search = _database.NewRecordSearch();

                search.AddTrayClause(ttTrayType.ttContainers);
                return RecordInfo.FromRecord(search.GetRecords().ChooseOneUI((int)parent_handle));
            }
            catch (Exception ex)
            {
                Logger.LogWarning(ex, ex.ToString());
                return null;
            }
        }
    }
}

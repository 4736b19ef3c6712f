/*
 * Finds, creates and links containers in the records database through the TRIMSDK interop, using
 * the shared _database connection and Logger. An upload container is resolved either from a
 * barcode field or from a 'Container New' spec string. When the spec finds nothing and creation is
 * allowed, CreateNewContainer builds and saves a new container, applying fields, classification,
 * schedule, action, parent and access controls in a fixed order. AssignRecordToContainer then
 * files a record into the chosen container, tolerating a few known SDK errors. The public methods
 * check whether a record exists by field values and list child or favourite records as RecordInfo
 * objects. Every method reports through a bool result and an error message, catching exceptions
 * instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Interop.TRIMSDK;
using System.Reflection;
using PriraTor.Connectors.HPRecordsManager.Enums;
using System.Text.RegularExpressions;
using Microsoft.Extensions.Logging;

using WinDrawing = System.Drawing;
using System.Drawing.Imaging;
using RMDatabase = Interop.TRIMSDK.Database;
using System.ComponentModel;
using PriraTor.Connectors.Sdk.Utilities;

namespace PriraTor.Connectors.HPRecordsManager.Library
{
    public partial class RecordsManagerClient : IRecordsManagerClient, IDisposable
    {
        //This function grabs the container via the a given barcode field
        private bool GetUploadContainerByBarcodeField(UploadFieldInfo upload_field, string default_container_record_type, out Record container, out string error_message)
        {
            // Reports through the bool result and error_message instead of throwing. A failed
            // barcode check or any exception gives false. A barcode that passes validation gives
            // true even when container ends up null, so callers must test container as well as the
            // result.
            Logger.LogDebug("Started GetUploadContainerByBarcodeField");
            
            bool retValue = true;
            error_message = "";
            container = null;


            try
            {
                var barcode_value = upload_field.Value;
                var barcode_error = "";
                Logger.LogInformation("Validating barcode field " + barcode_value);
                // BarcodeUtil.Validate checks the raw value, with CurrentDatabaseID passed in, and
                // fills barcode_error on failure. The URI is extracted and looked up only after
                // this passes, because retValue gates the block below.
                if (!BarcodeUtil.Validate(barcode_value, "R", CurrentDatabaseID, ref barcode_error))
                {
                    error_message = string.Format("{0} value failed validation - {1}", upload_field.FieldName,
                        barcode_error);
                    Logger.LogWarning(error_message);
                    retValue = false;
                }

                if (retValue)
                {
                    // The barcode value carries the record URI. ExtractUri pulls it out and
                    // GetRecord resolves it in the shared _database.
                    var container_uri = BarcodeUtil.ExtractUri(barcode_value);

                    Logger.LogInformation("Getting container using URI: " + container_uri);
                    container = _database.GetRecord(container_uri);

                    //If this is a container barcode read we must make sure its not a record barcode
                    if (string.Equals(upload_field.FieldName, "Container Barcode/Record Barcode",
                        StringComparison.CurrentCultureIgnoreCase))
                    {
                        Logger.LogInformation("Checking if the uri is for a container");
                        // Under the combined 'Container Barcode/Record Barcode' option a barcode
                        // may point at an ordinary record. RecordIsContainer decides this using
                        // default_container_record_type, and a record that is not a container is
                        // dropped.
                        if (!RecordIsContainer(container, default_container_record_type))
                        {
                            Logger.LogInformation(
                                string.Format(
                                    "Record Barcode detected by '{0}' option. Ignoring Record Barcode value",
                                    upload_field.FieldName));
                            // Clearing the container while leaving retValue true means the barcode
                            // was valid but supplied no container, so the upload goes on without
                            // one.
                            container = null;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged in full and turned into a false result, with its message
                // appended to error_message.
                Logger.LogWarning(ex, ex.ToString());
                error_message = "Get upload container by barcode field failed - " + ex.Message;
                retValue = false;
            }

            Logger.LogDebug("Started GetUploadContainerByBarcodeValue");
            return retValue;
        }

        //This funciton gets the container via the passed in container search/or create value
        //the argument container must be blank and the db connection made before calling this function
        private bool GetUploadContainerByContainerNewField(IUploadFieldDictionary upload_fields, string default_container_record_type, bool create_missing_containers, out bool created_container, out Record container, out string error_message)
        {
            // The 'Container New' value holds one or more search terms. Each term names a record
            // type and title, plus an optional parent, number or field filters, and the number of
            // '||' parts picks the lookup format. Containers are searched first and created only
            // when create_missing_containers allows it.
            Logger.LogDebug("Started GetUploadContainerByContainerNewField");
            
            bool retValue = true;
            error_message = "";
            container = null;
            // created_container is assigned only where CreateNewContainer is called. With several
            // terms it reflects the last creation attempt, not whether any container was created.
            created_container = false;
            
            try
            {
                //Split up the values by the three delimiter signal "|||", but preserve "||||" as "||||" 
                var search_terms = Regex.Split(upload_fields["Container New"].Value, @"(?<!\|)\|\|\|(?!\|)");

                // Example: 'Folder||A|||Folder||B' yields two terms, while a run of four pipes is
                // not a split point. The loop runs only while retValue stays true, so the first
                // failing term ends the walk and later terms are never looked up.
                for (var i = 0; i < (search_terms != null ? search_terms.Length : 0) & retValue; i++)
                {
                    var container_record_type = default_container_record_type;
                    var parent_container_number = "";
                    var container_title = "";
                    
                    //split our search up into two parts
                    var args = search_terms[i].Split(new string[] { "||" }, StringSplitOptions.None);

                    if (args.Length >= 1)
                    {
                        container_record_type = args[0];
                    }

                    if (args.Length >= 2)
                    {
                        // The second part is either 'Parent\Title' or just 'Title'. A single entry
                        // gives a title with no parent. Otherwise the first two entries give the
                        // parent number and the title, and any further backslash parts are
                        // dropped. Example: 'P1\Invoices' gives parent 'P1' and title 'Invoices'.
                        var parent_container_short = args[1].Split(new string[] { @"\" }, StringSplitOptions.RemoveEmptyEntries);
                        if (parent_container_short.Length == 1)
                        {
                            parent_container_number = null;
                            container_title = parent_container_short[0];
                        }
                        else
                        {
                            parent_container_number = parent_container_short[0];
                            container_title = parent_container_short[1];
                        }
                    }

                    // For the second and later terms the parent comes from the container that the
                    // previous term found or created, replacing any parent written in the term. So
                    // 'Folder||A|||Folder||B' finds or creates B inside A. The container is then
                    // cleared so the lookup below starts empty.
                    if (i > 0) //support for double container search
                    {
                        parent_container_number = container.LongNumber;
                        container = null;
                    }
                    //FORMAT A CONTAINER TYPE (2 REQUIRED ARGUMENTS)
                    if (args.Length == 2)
                    {
                        // Format A is a title lookup, under the parent if one is given. If it
                        // finds nothing and creation is allowed, a new container is made without
                        // forcing a record number. Otherwise the term fails.
                        Logger.LogInformation("Preforming GetExistingContainerByTitle (1)");
                        //GET THE CONTAINER BY FOLDER TITLE
                        if (!GetExistingContainerByTitle(container_title, container_record_type, parent_container_number, ref container))
                        {
                            if (create_missing_containers)
                            {
                                created_container = CreateNewContainer(upload_fields, container_record_type, parent_container_number, container_title, null, ref container,
                                    ref error_message);
                                if (!created_container)
                                {
                                    // CreateNewContainer fills error_message with the step that
                                    // failed. It is prefixed here so the caller can tell a failed
                                    // creation from a failed search.
                                    error_message = "Create new container failed - " + error_message;
                                    Logger.LogWarning(error_message);
                                    retValue = false;
                                }
                            }
                            else
                            {
                                error_message = string.Format("Search by container title '{0}' found 0 results", container_title);
                                Logger.LogWarning(error_message);
                                retValue = false;
                            }
                        }
                    }

                    //FORMAT B CONTAINERTYPE||CONTAINER TITLE||OPTIONAL CONTAINER NUMBER
                    else if (args.Length == 3)
                    {
                        // The third part is either a lookup key in the form SBRN(number) or a
                        // number to give a newly created container.
                        var new_container_number = args[2];
                        if (args[2].StartsWith("SBRN("))
                        {
                            // Example: 'SBRN(ABC/15)' loses the prefix to become '(ABC/15)', and
                            // the trim then gives 'ABC/15'. The StartsWith test above is
                            // case-sensitive, while the prefix removal ignores case.
                            new_container_number = Regex.Replace(new_container_number, @"^SBRN", "", RegexOptions.IgnoreCase);
                            new_container_number = new_container_number.Trim(new char[] { '(', ')' });
                            // Here the container is found by record number rather than by title.
                            // If it has to be created, it is given that same number as its long
                            // number.
                            Logger.LogInformation("Preforming GetExistingContainerByRecordNumber");
                            //GET THE CONTAINER BY RECORD NUMBER
                            if (!GetExistingContainerByRecordNumber(new_container_number, ref container))
                            {
                                if (create_missing_containers)
                                {
                                    created_container = CreateNewContainer(upload_fields, container_record_type, parent_container_number, container_title, new_container_number, ref container,
                                        ref error_message);
                                    if (!created_container)
                                    {
                                        error_message = "Create new container failed - " + error_message;
                                        Logger.LogWarning(error_message);
                                        retValue = false;
                                    }
                                }
                                else
                                {
                                    error_message = string.Format("Search by record number found no existing container with record number = {0}", new_container_number);
                                    Logger.LogWarning(error_message);
                                    retValue = false;
                                }
                            }

                        }
                        else
                        {
                            // Without the SBRN prefix the third part is not used for searching.
                            // The container is found by title, and args[2] only becomes the long
                            // number of a container created here.
                            Logger.LogInformation("Preforming GetExistingContainerByTitle (2)");
                            if (!GetExistingContainerByTitle(container_title, container_record_type, parent_container_number, ref container))
                            {
                                if (create_missing_containers)
                                {
                                    created_container = CreateNewContainer(upload_fields, container_record_type, parent_container_number, container_title, new_container_number, ref container,
                                        ref error_message);
                                    if (!created_container)
                                    {
                                        error_message = "Create new container failed - " + error_message;
                                        Logger.LogWarning(error_message);
                                        retValue = false;
                                    }
                                }
                                else
                                {
                                   error_message = string.Format("Search by container title '{0}' found 0 results", container_title);
                                    Logger.LogWarning(error_message);
                                    retValue = false;
                                }
                            }
                        }

                    }

                    //FORMAT C CONTAINERTYPE||CONTAINER TITLE||FIELD NAME||FIELD VALUE
                    else if (args.Length == 4)
                    {
                        // Format C uses the single field name and value pair as the search key.
                        // The title in args[1] is used only if a container has to be created, and
                        // no record number is forced.
                        var fieldNames = new[] { args[2] };
                        var fieldVals = new[] { args[3] };

                        if (!GetExistingContainerByField(fieldNames, fieldVals, container_record_type, parent_container_number, ref container))
                        {
                            if (create_missing_containers)
                            {
                                created_container = CreateNewContainer(upload_fields, container_record_type, parent_container_number, container_title, null, ref container,
                                    ref error_message);
                                if (!created_container)
                                {
                                    error_message = "Create new container failed - " + error_message;
                                    Logger.LogWarning(error_message);
                                    retValue = false;
                                }
                            }
                            else
                            {
                                error_message = "Search by container field found 0 results";
                                Logger.LogWarning(error_message);
                                retValue = false;
                            }
                        }
                    }

                    //FORMAT D CONTAINERTYPE||CONTAINER TITLE||NEW CONTAINER NUMBER||FIELD NAME||FIELD VALUE
                    else if (args.Length == 5)
                    {
                        // Format D works like format C, but args[2] becomes the record number of
                        // any container created here.
                        var new_container_number = args[2];
                        var fieldNames = new[] { args[3] };
                        var fieldVals = new[] { args[4] };
                        if (!GetExistingContainerByField(fieldNames, fieldVals, container_record_type, parent_container_number, ref container))
                        {
                            if (create_missing_containers)
                            {
                                created_container = CreateNewContainer(upload_fields, container_record_type, parent_container_number, container_title, new_container_number, ref container,
                                    ref error_message);
                                if (!created_container)
                                {
                                    error_message = "Create new container failed - " + error_message;
                                    Logger.LogWarning(error_message);
                                    retValue = false;
                                }
                            }
                            else
                            {
                                error_message = "Search By Container Field found 0 results";
                                Logger.LogWarning(error_message);
                                retValue = false;
                            }
                        }
                    }

                    //FORMAT E CONTAINERTYPE||CONTAINER TITLE||FIELD NAME||FIELD VALUE||FIELD NAME2||FIELD VALUE2
                    else if (args.Length == 6)
                    {
                        // Format E passes both field pairs together to GetExistingContainerByField
                        // as one search key.
                        var fieldNames = new[] { args[2], args[4] };
                        var fieldVals = new[] { args[3], args[5] };
                        if (!GetExistingContainerByField(fieldNames, fieldVals, container_record_type, parent_container_number, ref container))
                        {
                            if (create_missing_containers)
                            {
                                created_container = CreateNewContainer(upload_fields, container_record_type, parent_container_number, container_title, null, ref container,
                                    ref error_message);
                                if (!created_container)
                                {
                                    error_message = "Create new container failed - " + error_message;
                                    Logger.LogWarning(error_message);
                                    retValue = false;
                                }
                            }
                            else
                            {
                                error_message = "Search by container field found 0 results";
                                Logger.LogWarning(error_message);
                                retValue = false;
                            }
                        }
                    }
                    else
                    {
                        // A term with only a record type, or with more than six parts, is rejected
                        // here and stops the loop.
                        error_message = "Invalid 'Container New' argument value - requires value based on Doctype||Container Title";
                        Logger.LogWarning(error_message);
                        retValue = false;
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions from any lookup or creation end the whole walk. A container found by
                // an earlier term may still be held in the out parameter.
                Logger.LogWarning(ex, ex.ToString());
                error_message = "Get upload container by container new field failed - " + ex.Message;
                retValue = false;
            }

            Logger.LogDebug("Started GetUploadContainerByContainerNewField");
            return retValue;
        }
        
        //This function applies the passed in retention scheuler name to the passed in record number
        //only if its doesn't already have one
        //note: this is now only used against containers
        private void ApplyRetentionToContainer(Record container, string retention_schedule_name)
        {
            try
            {
                // Only a container with no schedule is changed, so an existing schedule is never
                // overwritten. An unknown schedule name only logs a warning.
                if (container.RetSchedule == null)
                {
                    Logger.LogInformation("Getting retention schedule - " + retention_schedule_name);
                    var ret = _database.GetSchedule(retention_schedule_name);
                    if (ret != null)
                    {
                        Logger.LogInformation("Attempting to set Container Retention Schedule = " + retention_schedule_name);
                        container.RetSchedule = ret;
                        // Saving here persists the schedule right away, so the caller needs no
                        // separate Save for this change.
                        container.Save();
                    }
                    else
                    {
                        Logger.LogWarning("Invalid Container Retention Schedule = " + retention_schedule_name);
                    }
                }
                else
                {
                    Logger.LogInformation("Ignoring request to set Existing Containers Retention Schedule, one alreay exists");
                }
            }
            catch (Exception ex)
            {
                // Failures are logged and swallowed. The method returns nothing, so callers cannot
                // tell whether the schedule was applied.
                Logger.LogWarning("Failed to set container retention schedule - " + ex.Message);
            }
        }

        //this function applies the passed in container to the pass in record number
        //this is so we can find sub folders, etc
        //All the passed in fields are based on upload_fields, but we need to treat them special to apply the container to the record
        private bool AssignRecordToContainer(IUploadFieldDictionary upload_fields, Record container, Record record, bool latest_file_part_when_closed, ref string error_message)
        {
            // A null container means there is nothing to assign, and the result stays true.
            // error_message is written only on failure, so on success the caller's own value is
            // left as it was.
            bool retValue = true;

            try
            {


                if (container != null)
                {
                    bool container_is_enclosed = true;

                    // The record is enclosed by default. A non-empty 'Enclosed' field is parsed
                    // with ConvertBooleanString and can turn enclosing off.
                    if (!string.IsNullOrEmpty(upload_fields["Enclosed"].Value))
                    {
                        container_is_enclosed = ConvertBooleanString(upload_fields["Enclosed"].Value);
                        Logger.LogInformation("Enclose record in container = " + container_is_enclosed);
                    }

                    // When asked, a closed container part is swapped for its LastPartRecord so the
                    // record goes into the newest part. The swap happens before SetContainer, so
                    // the checks below also look at the newest part.
                    if (latest_file_part_when_closed &&
                        container.IsPart &&
                        ContainerIsClosed(container))
                    {
                        Logger.LogInformation("Container part is closed, using latest part instead");
                        Logger.LogInformation("Latest part = " + container.LastPartRecord.Number);
                        container = container.LastPartRecord;
                    }

                    // SetContainer reports problems through record.ErrorCode and ErrorMessage
                    // rather than by throwing, so the outcome is read back straight after the
                    // call.
                    record.SetContainer(container, container_is_enclosed);


                    // Zero means success. Non-zero codes are sorted by matching ErrorMessage text
                    // or the container's state, and only the cases below are tolerated.
                    if (record.ErrorCode == 0)
                    {
                        Logger.LogInformation($"SetContainer URI = {container.Uri}");
                    }

                    //5/11/2016 - fix for HPLCE-573
                    else if (record.ErrorMessage.Contains("Container Record is missing") &&
                             container.CurrentLocationStatus == lsRecLocSubTypes.lsUnknown)
                    {
                        //ignore since the container is waiting to go to stately

                        Logger.LogInformation($"Missing Container error ignored, SetContainer URI = {container.Uri}");

                        //set the return value to true since this isn't really an error
                        retValue = true;
                    }

                    //09/12/2016 - fix for container copy message
                    else if (record.ErrorMessage.Contains("The selected Container is a copy of another Record"))
                    {
                        Logger.LogInformation($"Copy of Container error ignored, SetContainer URI = {container.Uri}");

                        //set the return value to true since this isn't really an error
                        retValue = true;
                    }

                    else if (ContainerIsClosed(container))
                    {
                        // A closed container is accepted as success as well, checked after the
                        // latest-part swap above has had its chance.
                        Logger.LogInformation($"Container closed error ignored, SetContainer URI = {container.Uri}");

                        // set the return value to true since this isn't really an error
                        retValue = true;
                    }

                    else
                    {
                        // Any other SDK error fails the assignment and reports the container
                        // number along with the SDK message.
                        error_message = "Unable to set Container to " + container.Number + ", " + record.ErrorMessage;
                        Logger.LogWarning(error_message);
                        retValue = false;
                    }
                }
                Logger.LogDebug("Finished ApplyContainer");
            }
            catch (Exception ex)
            {
                // Exceptions, including any from LastPartRecord or SetContainer, give false with
                // the exception message.
                Logger.LogWarning(ex, ex.ToString());
                error_message = "Apply Container failed - " + ex.Message;
                retValue = false;
            }

            return retValue;
        }
        
        

        //this function creates a new container, and if supplied also sets the long number
        private bool CreateNewContainer(IUploadFieldDictionary upload_fields, string record_type_name, string parent_container_number,
            string container_title, string new_container_number, ref Record container, ref string error_message)
        {
            // Steps run in a fixed order and share the skipLast flag. Any failure sets it, every
            // later step is skipped, and the result is !skipLast. error_message is reset first, so
            // the caller's earlier text is lost.
            bool retValue = true;
            error_message = "";

            try
            {
                bool skipLast = false;
                Record parent_container = null;
                // A parent number that resolves to nothing stops creation before any record is
                // made, so the ref container stays as it was passed in.
                if (!string.IsNullOrEmpty(parent_container_number))
                {
                    parent_container = _database.GetRecord(parent_container_number);
                    if (parent_container == null)
                    {
                        error_message = "Invalid parent container specified " + parent_container_number;
                        Logger.LogWarning(error_message);
                        skipLast = true;
                    }
                }

                if (!skipLast)
                {
                    // The record type is looked up with the rfFolderToCreate filter, then
                    // NewRecord builds an unsaved container in the shared _database. Nothing is
                    // stored until the first Save below.
                    var newContainerRecType = GetRecordType(record_type_name, rfRecordTypeFilter.rfFolderToCreate);
                    container = _database.NewRecord(newContainerRecType);
                    newContainerRecType = null; //12.1 fix - HPLCE-477
                    container.Title = container_title;
                }

                //Pull all of Container New Fields into there own private list (store)
                var cnfs = new List<NewContainerField>();

                // Fields are split into two lists. cnfs is applied before the first save, and
                // cnfsafterSave, which takes only CurrentLoc, is applied after it.
                var cnfsafterSave = new List<NewContainerField>();
                //Pull all of Container New Fields (standard) into there own private list (after Save)


                if (!skipLast)
                {
                    
                    if (!string.IsNullOrEmpty(upload_fields["Container New Field"].Value))
                    {
                        // The value is a flat list of triples. Example: 'Title||String||Box
                        // 1||CurrentLoc||Location||Shelf A' has 6 parts, giving two fields. A
                        // value with 5 parts fails the % 3 check before any field is parsed.
                        var new_fields_args = upload_fields["Container New Field"].Value.Split(new[] { "||" }, StringSplitOptions.None);
                        if (new_fields_args.Length % 3 != 0)
                        {
                            error_message = string.Format("{0}: {1}", "Container New Field",
                                "Argument is invalid - requires format 'Field name||Field Type||Field value'");
                            Logger.LogWarning(error_message);
                            skipLast = true;
                        }

                        for (int i = 0; !skipLast && i < new_fields_args.Length; i += 3)
                        {
                            var new_field = new NewContainerField
                            {
                                Name = new_fields_args[i],
                                Type = new_fields_args[i + 1],
                                Value = new_fields_args[i + 2],
                                Processed = false
                            };
                            
                            Logger.LogDebug("Parsed container field details: Name='{Name}' Type='{Type}' Value='{Value}'", new_field.Name, new_field.Type, new_field.Value);
                            
                            // CurrentLoc, matched regardless of case, is held back until after the
                            // first Save and then handled by SetContainerStandardFieldsAfterSave.
                            if (new_field.Name.Equals("CurrentLoc", StringComparison.CurrentCultureIgnoreCase))
                            {
                                cnfsafterSave.Add(new_field);
                            }
                            else
                            {
                                cnfs.Add(new_field);
                            }
                        }
                        
                        if (!skipLast)
                        {



                            // Standard fields are set first. Each setter marks the fields it
                            // handled as Processed, and the filter after it passes on only the
                            // leftovers, so the custom pass sees only names the standard pass did
                            // not take.
                            if (!SetContainerStandardFields(cnfs, container, ref error_message))
                            {
                                error_message = string.Format("{0}: {1}", "Container New Field", error_message);
                                Logger.LogWarning(error_message);
                                skipLast = true;
                            }
                            cnfs = cnfs.Where(field => !field.Processed).ToList();
                        }

                        if (!skipLast)
                        {
                            if (!SetContainerCustomFields(cnfs, container, ref error_message))
                            {
                                error_message = string.Format("{0}: {1}", "Container New Field", error_message);
                                Logger.LogWarning(error_message);
                                skipLast = true;
                            }
                            // Fields still unprocessed after the custom pass are not used again.
                            cnfs = cnfs.Where(field => !field.Processed).ToList();
                        }

                    }
                }

                if (!skipLast)
                {
                    // Classification, retention schedule and record action are each optional. Each
                    // runs only when its upload field is non-empty, in this order, and all run
                    // before the first Save.
                    if (!string.IsNullOrEmpty(upload_fields["Container New Classification"].Value))
                    {
                        var classification_args = upload_fields["Container New Classification"].Value;
                        Logger.LogInformation("Attempting to set Container Classification = " + classification_args);

                        if (!ApplyClassificationType("Container New Classification", classification_args,
                            container, ref error_message))
                        {
                            error_message = string.Format("{0}: {1}", "Container New Classification", error_message);
                            Logger.LogWarning(error_message);
                            skipLast = true;
                        }
                    }
                }

                if (!skipLast)
                {
                    if (!string.IsNullOrEmpty(upload_fields["Container New Retention Schedule"].Value))
                    {
                        var retention_schedule_name = upload_fields["Container New Retention Schedule"].Value;
                        if (!ApplyRetentionSchedule("Container New Retention Schedule", retention_schedule_name, container, ref error_message))
                        {
                            error_message = string.Format("{0}: {1}", "Container New Retention Schedule", error_message);
                            Logger.LogWarning(error_message);
                            skipLast = true;
                        }
                    }
                }

                if (!skipLast)
                {
                    if (!string.IsNullOrEmpty(upload_fields["Container New Record Action"].Value))
                    {
                        var container_postfix = upload_fields["Container New Record Action"].Value;
                        if (!ApplyRecordAction("Container New Record Action", container_postfix, container,
                            ref error_message))
                        {
                            error_message = "Container New Record Action: " + error_message;
                            Logger.LogWarning(error_message);
                            skipLast = true;
                        }
                    }
                }

                if (!skipLast)
                {
                    // The first save persists the new container together with the fields,
                    // classification, schedule and action applied above.
                    container.Save();


                    Logger.LogInformation(
                        string.Format("Created new container {0} ({1})", container.Title, container.Number));
                }

                //fix for saving the long number
                var saved = false; //if we save it in SetContainerStandardFields, then lets not save it twice
                // When a number was requested, it is written to LongNumber after the first save
                // and saved again on its own. The log then shows the number the container ended up
                // with.
                if (!skipLast && !string.IsNullOrEmpty(new_container_number))
                {
                    var current_record_number = container.Number;
                    Logger.LogInformation("Forcing record long number = " + new_container_number);
                    container.LongNumber = new_container_number;
                    container.Save();
                    Logger.LogInformation(string.Format("Container {0} record number has been changed to {1}",
                        new_container_number, container.Number));

                }

                // Setting the parent does not save here. It only sets saved, so the change is
                // persisted by the final Save at the end.
                if (!skipLast && parent_container != null)
                {
                    Logger.LogInformation("Setting parent container to " + parent_container_number);
                    container.SetContainer(parent_container, true);
                    saved = true;
                    parent_container = null;
                }


                if (!skipLast && cnfsafterSave.Any()) // set location
                {
                    // The after-save setter receives saved by ref and can set it, which makes the
                    // final Save run.
                    if (!SetContainerStandardFieldsAfterSave(cnfsafterSave, container, ref saved, ref error_message))
                    {
                        error_message = string.Format("{0}: {1}", "Container New Field", error_message);
                        Logger.LogWarning(error_message);
                        skipLast = true;
                    }


                }

                if (!skipLast)
                {
                    if (!string.IsNullOrEmpty(upload_fields["Container New Access Controls"].Value))
                    {
                        var access_string = upload_fields["Container New Access Controls"].Value;
                        //ny default this is set to: ACCESSNONE||Administrator||WORK_GROUP

                        //note: we need to save here so we can adding new users etc
                        saved = true; // not added into SetAccessControls
                        // A failure here leaves a container that the saves above have already
                        // stored.
                        if (!SetAccessControls(access_string, container, ref error_message))
                        {
                            error_message = string.Format("{0}: {1}", "Container New Field", error_message);
                            Logger.LogWarning(error_message);
                            skipLast = true;
                        }
                    }

                }

                // Only steps that change the container after the first Save set saved, so a
                // container without them is saved once, or twice with a forced number. On any
                // failure the ref container still points at the new record, which may already be
                // stored.
                if (!skipLast & saved) // we have called container.Save() , lets do it again
                {
                    Logger.LogInformation("Saving final changes container");
                    container.Save();
                }

                retValue = !skipLast;
            }
            catch (Exception ex)
            {
                Logger.LogWarning(ex, ex.ToString());
                // Exceptions give false. The ref container may still hold the new record, saved or
                // not, depending on how far the steps got.
                error_message = "Create new container failed  - " + ex.Message;
                retValue = false;
            }

            return retValue;
        }


        /// <summary>
        /// Maps a flag string to three states. Null or empty gives Ignore, a value starting with T,
        /// Y or 1 in any case gives Finalise, and anything else gives DontFinalise. Example: 'Yes'
        /// gives Finalise, 'no' or '0' gives DontFinalise, and '' gives Ignore.
        /// </summary>
        private FinaliseOptions GetFinaliseOptionsFromFieldValue(string field_value)
        {
            if (!string.IsNullOrEmpty(field_value))
            {
                if (field_value.StartsWith("T", StringComparison.CurrentCultureIgnoreCase) |
                    field_value.StartsWith("Y", StringComparison.CurrentCultureIgnoreCase) |
                    field_value.StartsWith("1", StringComparison.CurrentCultureIgnoreCase))
                {
                    return FinaliseOptions.Finalise;
                }

                return FinaliseOptions.DontFinalise;
            }

            //Ignore
            return FinaliseOptions.Ignore;
        }


        
        /// 
        /// PUBLIC FUNCTIONS BELOW
        ///
        public bool RecordExists(string title, string record_type, string parent_container, CustomField[] fields, out string record_number)
        {

            Record existingRecord = null;

            record_number = "";
            // Names and values go into two arrays in the same order, so element i of each comes
            // from the same CustomField. A null fields array makes Select throw, and nothing in
            // this method catches it.
            string[] fieldNames = fields.Select(f => f.Name).ToArray();
            string[] fieldVals = fields.Select(f => f.Value).ToArray();

            bool result =  GetExistingContainerByField(fieldNames,fieldVals, record_type, parent_container, ref existingRecord);
                
           
            // record_number stays empty when nothing is found. It is read from existingRecord, not
            // from the result flag.
            if(existingRecord != null)
                record_number = existingRecord.Number;

            return result;
        }

        /// <summary>
        /// Gets all child records in specified record number folder
        /// </summary>
        /// <param name="record_number"></param>
        /// <param name="children"></param>
        /// <param name="error_message"></param>
        /// <returns></returns>
        public bool GetChildRecords(string record_number, out List<IRecordInfo> children, out string error_message)
        {
            
            // On failure children stays null and error_message holds the exception text. On
            // success children is a new list that may be empty, and error_message stays null.
            children = null;
            error_message= null;

            try
            {
                Logger.LogInformation("Getting parent record: " + record_number);
                Record parent = _database.GetRecord(record_number);

                Logger.LogInformation("Making records collection");
                // MakeRecords gives an empty collection, and SelectContentsOf fills it with what
                // is inside the parent. Next is then read until it returns null.
                Records records = _database.MakeRecords();

                Logger.LogInformation("Selecting contents of parent record");
                records.SelectContentsOf(parent);

                Logger.LogInformation("Reading record info");
                children = new List<IRecordInfo>();
                Record current = null;
                while ((current = records.Next()) != null)
                {
                    // Each SDK record is converted with RecordInfo.FromRecord, so callers get
                    // IRecordInfo objects rather than interop Record objects.
                    RecordInfo record = RecordInfo.FromRecord(current);
                    children.Add(record);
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
        /// Gets all favourites used by the logged in user
        /// </summary>
        /// <param name="favourites"></param>
        /// <param name="error_message"></param>
        /// <returns></returns>
        public bool GetFavouriteRecords(out List<IRecordInfo> favourites, out string error_message)
        {
            // Follows the same contract as GetChildRecords: a null list and the exception text on
            // failure, or a possibly empty list with a null error on success.
            favourites = null;
            error_message = null;

            try
            {
                Logger.LogInformation("Making records collection");
                Records records = _database.MakeRecords();

                Logger.LogInformation("Selecting favourites");
                // SelectFavorites fills the collection with the favourites list instead of a
                // container's contents. Reading it is otherwise the same as in GetChildRecords.
                records.SelectFavorites();

                Logger.LogInformation("Reading record info");
                favourites = new List<IRecordInfo>();
                Record current = null;
                while ((current = records.Next()) != null)
                {
                    RecordInfo record = RecordInfo.FromRecord(current);
                    favourites.Add(record);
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
    }
}

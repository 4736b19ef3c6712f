/*
 * Finds or creates the container record that an upload should go into, fills a container's fields,
 * and attaches an uploaded record to its container. GetOrCreateUploadContainer checks the upload
 * fields in a fixed order: Container, Container Barcode/Record Barcode, Container Barcode, then
 * Container New. The first non-empty one picks a single lookup helper, and a retention schedule is
 * then applied to a container that was found rather than created. The field-setting helpers copy
 * name/value pairs onto a Record, and standard fields are split into a before-save pass and an
 * after-save pass for CurrentLoc. Every helper reports through a bool plus an error message and
 * catches and logs exceptions instead of letting them escape.
 */
using PriraTor.Connectors.TrimNet.Library;
using PriraTor.Connectors.TrimNet.NetClient.Exceptions;
using PriraTor.Connectors.TrimNet.NetClient.Extensions;
using FluentResults;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using TRIM.SDK;

namespace PriraTor.Connectors.TrimNet.NetClient;

public partial class RecordsManagerClient : IRecordsManagerClient
{
    /// <summary>
    /// Walks the upload fields by index and applies only those flagged isUserCustom with a
    /// non-empty value, through ApplyFieldValue. It stops at the first failure and prefixes that
    /// failure's message. If no field qualifies, the loop does nothing and the method returns true.
    /// Exceptions from the indexer or the apply call are logged and turned into a false result.
    /// </summary>
    private bool SetRecordCustomFields(IUploadFieldDictionary upload_fields, Record record, ref string error_message)
    {
        var ret = true;

        try
        {
            // Clearing this flag ends the loop after the first failing field, so later fields are
            // not applied and the failing field's message is not overwritten by another call.
            var continue_field_update = true;
            for (var i = 0; i < upload_fields.Count && continue_field_update; ++i)
            {
                var upload_field = upload_fields[i];
                // An empty value is skipped, not applied, so ApplyFieldValue is never asked to
                // write a blank custom value. Whitespace-only values do pass this check, unlike in
                // the container passes below.
                if (upload_field.isUserCustom && !string.IsNullOrEmpty(upload_field.Value))
                {
                    if (!ApplyFieldValue(record, upload_field.FieldName, upload_field.SelectedType, upload_field.Value,
                            ref error_message))
                    {
                        // error_message is passed by ref into ApplyFieldValue, so the helper's own
                        // text is already in it; this line wraps that text with a prefix naming
                        // this step.
                        error_message = $"Set record custom fields failed - {error_message}";
                        continue_field_update = false;
                        ret = false;
                    }
                }
            }
        }
        catch (Exception ex)
        {
            Logger.LogWarning(ex, ex.ToString());

            error_message = $"Set record custom fields failed - {ex.Message}";
            ret = false;
        }

        return ret;
    }

    /// <summary>
    /// Maps known standard field names to dedicated apply helpers, matching names
    /// case-insensitively through ToUpper. Names that fall to the default case leave Processed
    /// untouched, so a caller can tell which fields this pass did not handle. It returns false at
    /// the first helper that reports failure, and fields after that one are not visited.
    /// </summary>
    private bool SetContainerStandardFields(IEnumerable<NewContainerField> fields, Record container,
       ref string error_message)
    {
        try
        {
            foreach (var new_container_field in fields)
            {
                // IsNullOrWhiteSpace is stricter than the custom-field check above: a value of "
                // " is skipped here and the field keeps Processed unchanged.
                if (!string.IsNullOrWhiteSpace(new_container_field.Value))
                {
                    // ok starts true, so the cases that cannot report failure (External ID, Notes
                    // and the default) always pass the check after the switch. A fresh
                    // csm_error_message per field keeps one field's text from appearing in another
                    // field's failure.
                    var ok = true;
                    var csm_error_message = "";

                    // Upper-casing makes "authorloc" and "AuthorLoc" both hit AUTHORLOC. The
                    // helper then receives the canonical mixed-case name, not the caller's
                    // spelling.
                    switch (new_container_field.Name.ToUpper())
                    {
                        // Every *LOC case goes through ApplyLocation with the field's Type.
                        // Processed is set even when ApplyLocation returns false, but the method
                        // then returns false right after the switch.
                        case "ADDRESSEELOC":
                            ok = ApplyLocation("AddresseeLoc", new_container_field.Value, new_container_field.Type, container, ref csm_error_message);
                            new_container_field.Processed = true;
                            break;
                        case "AUTHORLOC":
                            ok = ApplyLocation("AuthorLoc", new_container_field.Value, new_container_field.Type, container, ref csm_error_message);
                            new_container_field.Processed = true;
                            break;
                        case "CLIENTLOC":
                            ok = ApplyLocation("ClientLoc", new_container_field.Value, new_container_field.Type, container, ref csm_error_message);
                            new_container_field.Processed = true;
                            break;
                        case "HOMELOC":
                            ok = ApplyLocation("HomeLoc", new_container_field.Value, new_container_field.Type, container, ref csm_error_message);
                            new_container_field.Processed = true;
                            break;
                        case "OWNERLOC":
                            ok = ApplyLocation("OwnerLoc", new_container_field.Value, new_container_field.Type, container, ref csm_error_message);
                            new_container_field.Processed = true;
                            break;
                        case "OTHERLOC":
                            ok = ApplyLocation("OtherLoc", new_container_field.Value, new_container_field.Type, container, ref csm_error_message);
                            new_container_field.Processed = true;
                            break;
                        case "CUSTOM1LOC":
                            ok = ApplyLocation("Custom1Loc", new_container_field.Value, new_container_field.Type, container, ref csm_error_message);
                            new_container_field.Processed = true;
                            break;
                        case "CUSTOM2LOC":
                            ok = ApplyLocation("Custom2Loc", new_container_field.Value, new_container_field.Type, container, ref csm_error_message);
                            new_container_field.Processed = true;
                            break;
                        case "CUSTOM3LOC":
                            ok = ApplyLocation("Custom3Loc", new_container_field.Value, new_container_field.Type, container, ref csm_error_message);
                            new_container_field.Processed = true;
                            break;
                        case "CUSTOM4LOC":
                            ok = ApplyLocation("Custom4Loc", new_container_field.Value, new_container_field.Type, container, ref csm_error_message);
                            new_container_field.Processed = true;
                            break;
                        case "CUSTOM5LOC":
                            ok = ApplyLocation("Custom5Loc", new_container_field.Value, new_container_field.Type, container, ref csm_error_message);
                            new_container_field.Processed = true;
                            break;
                        case "CUSTOM6LOC":
                            ok = ApplyLocation("Custom6Loc", new_container_field.Value, new_container_field.Type, container, ref csm_error_message);
                            new_container_field.Processed = true;
                            break;
                        case "CUSTOM7LOC":
                            ok = ApplyLocation("Custom7Loc", new_container_field.Value, new_container_field.Type, container, ref csm_error_message);
                            new_container_field.Processed = true;
                            break;
                        case "CUSTOM8LOC":
                            ok = ApplyLocation("Custom8Loc", new_container_field.Value, new_container_field.Type, container, ref csm_error_message);
                            new_container_field.Processed = true;
                            break;
                        case "CUSTOM9LOC":
                            ok = ApplyLocation("Custom9Loc", new_container_field.Value, new_container_field.Type, container, ref csm_error_message);
                            new_container_field.Processed = true;
                            break;
                        case "CUSTOM10LOC":
                            ok = ApplyLocation("Custom10Loc", new_container_field.Value, new_container_field.Type, container, ref csm_error_message);
                            new_container_field.Processed = true;
                            break;
                        case "PRIMARYCONTACTLOC":
                            ok = ApplyLocation("PrimaryContactLoc", new_container_field.Value, new_container_field.Type, container, ref csm_error_message);
                            new_container_field.Processed = true;
                            break;
                        // Classification is applied without the field's Type, unlike the location
                        // cases.
                        case "CLASSIFICATION":
                            ok = ApplyClassificationType("Classification", new_container_field.Value, container, ref csm_error_message);
                            new_container_field.Processed = true;
                            break;
                        // The value is assigned straight to ExternalReference with no helper, so
                        // this case never sets ok to false.
                        case "EXTERNAL ID":
                            container.ExternalReference = new_container_field.Value;
                            new_container_field.Processed = true;
                            break;
                        case "NOTES":
                            // Notes are added with NotesUpdateType.AppendWithNewLine rather than
                            // replacing the existing notes, and the value and mode are then
                            // logged.
                            container.SetNotes(new_container_field.Value, NotesUpdateType.AppendWithNewLine);

                            Logger.LogInformation($"Notes updated with = {new_container_field.Value}, Mode = AppendWithNewLine");
                            new_container_field.Processed = true;
                            break;
                        case "RECORD ACTION":
                            ok = ApplyRecordAction("Record Action", new_container_field.Value, container, ref csm_error_message);
                            new_container_field.Processed = true;
                            break;
                        // The three link cases differ only in the relationship type passed to
                        // ApplyRecordLink: ParentAttachment for attached-to, Synonym for
                        // related-to and OriginalRedacted for redaction-of.
                        case "RECORD IS ATTACHED TO":
                            ok = ApplyRecordLink("Record Is Attached To", new_container_field.Value, container, TRIM.SDK.RecordRelationshipType.ParentAttachment, ref csm_error_message);
                            new_container_field.Processed = true;
                            break;
                        case "RECORD IS RELATED TO":
                            ok = ApplyRecordLink("Record Is Related To", new_container_field.Value, container, TRIM.SDK.RecordRelationshipType.Synonym, ref csm_error_message);
                            new_container_field.Processed = true;
                            break;
                        case "RECORD IS REDACTION OF":
                            ok = ApplyRecordLink("Record Is Redaction Of", new_container_field.Value, container, TRIM.SDK.RecordRelationshipType.OriginalRedacted, ref csm_error_message);
                            new_container_field.Processed = true;
                            break;
                        case "SECURITY CAVEAT":
                            ok = ApplySecurityCaveats("Security Caveat", new_container_field.Value, container, ref csm_error_message);
                            new_container_field.Processed = true;
                            break;
                        case "SECURITY LEVEL":
                            ok = ApplySecurityLevel("Security Level", new_container_field.Value, container, ref csm_error_message);
                            new_container_field.Processed = true;
                            break;
                        default:
                            break;
                    }

                    // The helper's message replaces whatever the caller had in error_message.
                    // Returning here leaves later fields unvisited and their Processed flags
                    // unchanged.
                    if (!ok)
                    {
                        error_message = $"Set container standard fields failed - {csm_error_message}";
                        return false;
                    }
                }
            }

            return true;
        }
        catch (Exception ex)
        {
            Logger.LogWarning(ex, ex.ToString());

            error_message = $"Set container standard fields failed - {ex.Message}";
            return false;
        }
    }

    /// <summary>
    /// Handles only CURRENTLOC, in a pass kept apart from SetContainerStandardFields. updated_items
    /// is only ever set to true and never reset, so the caller must set it beforehand; it then
    /// shows whether this pass applied at least one field. Every other name falls to the default
    /// case and is ignored.
    /// </summary>
    private bool SetContainerStandardFieldsAfterSave(IEnumerable<NewContainerField> fields, Record container, ref bool updated_items, ref string error_message)
    {
        try
        {
            foreach (var new_container_field in fields)
            {
                if (!string.IsNullOrWhiteSpace(new_container_field.Value))
                {
                    var ok = true;
                    var csm_error_message = "";

                    switch (new_container_field.Name.ToUpper())
                    {
                        case "CURRENTLOC":
                            ok = ApplyLocation("CurrentLoc", new_container_field.Value, new_container_field.Type, container, ref csm_error_message);
                            new_container_field.Processed = true;
                            // updated_items is set even when ApplyLocation fails, but in that case
                            // the method returns false right after the switch.
                            updated_items = true;
                            break;
                        default:
                            break;
                    }

                    if (!ok)
                    {
                        error_message = $"Set container standard fields after save failed - {csm_error_message}";
                        return false;
                    }
                }
            }

            return true;
        }
        catch (Exception ex)
        {
            Logger.LogWarning(ex, ex.ToString());

            error_message = $"Set container standard fields after save failed - {ex.Message}";
            return false;
        }
    }

    /// <summary>
    /// Applies every field with a non-whitespace value through ApplyFieldValue, whatever its name.
    /// It neither reads nor sets Processed, so leaving out fields already handled by the standard
    /// pass is up to the caller. It stops at the first failure.
    /// </summary>
    private bool SetContainerCustomFields(IEnumerable<NewContainerField> fields, Record container,
        ref string error_message)
    {
        try
        {
            foreach (var new_container_field in fields)
            {
                if (!string.IsNullOrWhiteSpace(new_container_field.Value))
                {
                    if (!ApplyFieldValue(container, new_container_field.Name, new_container_field.Type,
                            new_container_field.Value, ref error_message))
                    {
                        // As in SetRecordCustomFields, error_message already holds
                        // ApplyFieldValue's text by ref and is only wrapped here.
                        error_message = $"Set container custom fields failed - {error_message}";
                        return false;
                    }
                }
            }

            return true;
        }
        catch (Exception ex)
        {
            Logger.LogWarning(ex, ex.ToString());

            error_message = $"Set container custom fields failed - {ex.Message}";
            return false;
        }
    }

    /// <summary>
    /// Public entry point that throws away the resolved container and exposes only success and the
    /// message. The ref error_message is passed as out, so it is always overwritten, starting with
    /// "" in the private overload.
    /// </summary>
    public bool GetOrCreateUploadContainer(IUploadFieldDictionary upload_fields, string default_container_record_type, bool create_missing_containers, ref string error_message)
    {
        return GetOrCreateUploadContainer(upload_fields, default_container_record_type, create_missing_containers,
            out _, out error_message);
    }

    /// <summary>
    /// A record counts as a container if the SDK flags it as one or if its record type name equals
    /// the default container type, ignoring case. For example, with a default of "Folder", a record
    /// of type "FOLDER" counts even when IsContainer is false.
    /// </summary>
    private static bool RecordIsContainer(Record record, string default_container_record_type)
    {
        return record.IsContainer || string.Equals(record.RecordType.Name, default_container_record_type,
            StringComparison.CurrentCultureIgnoreCase);
    }

    /// <summary>
    /// Only the first non-empty source field is used: if both Container and Container New are
    /// filled, Container New is never read. If none is filled, the method returns true with
    /// container null, so an upload with no container is not an error.
    /// </summary>
    private bool GetOrCreateUploadContainer(IUploadFieldDictionary upload_fields, string default_container_record_type, bool create_missing_containers, out Record container, out string error_message)
    {
        var ret = true;
        error_message = "";
        container = null;

        Logger.LogDebug("Started GetOrCreateUploadContainer"); 

        try
        {
            var created_container = false;

            if (!string.IsNullOrEmpty(upload_fields["Container"].Value))
            {
                ret = GetUploadContainerByContainerField(upload_fields["Container"], out container, out error_message);
            }
            else if (!string.IsNullOrEmpty(upload_fields["Container Barcode/Record Barcode"].Value))
            {
                ret = GetUploadContainerByBarcodeField(upload_fields["Container Barcode/Record Barcode"], default_container_record_type, out container, out error_message);
            }
            else if (!string.IsNullOrEmpty(upload_fields["Container Barcode"].Value))
            {
                ret = GetUploadContainerByBarcodeField(upload_fields["Container Barcode"], default_container_record_type, out container, out error_message);
            }
            else if (!string.IsNullOrEmpty(upload_fields["Container New"].Value))
            {
                ret = GetUploadContainerByContainerNewField(upload_fields, default_container_record_type, create_missing_containers, out created_container, out container, out error_message);
            }

            // Apply Retention Schedule
            if (ret && container != null && !created_container)
            {
                string retention_sch = upload_fields["Retention Schedule"].Value;

                if (container != null && !string.IsNullOrEmpty(retention_sch))
                {
                    // ApplyRetentionToContainer catches its own errors and returns nothing, so a
                    // bad schedule name never changes ret.
                    ApplyRetentionToContainer(container, retention_sch);
                }
            }
        }
        catch (Exception ex)
        {
            Logger.LogWarning(ex, ex.ToString());

            error_message = $"Get upload container failed - {ex.Message}";
            ret = false;
        }

        Logger.LogDebug("Finished GetOrCreateUploadContainer");

        return ret;
    }

    /// <summary>
    /// Reads the Container field either as a numeric URI or as a record number.
    /// CalculateIfFieldValueIsNumericURI returns the string to look up and sets valid_uri. If
    /// valid_uri is set, that string is parsed as a long for a TrimURI; otherwise it is passed as a
    /// number. A parse or lookup exception is caught and reported as false.
    /// </summary>
    private bool GetUploadContainerByContainerField(UploadFieldInfo upload_field, out Record container, out string error_message)
    {
        var ret = true;
        error_message = "";
        container = null;

        Logger.LogDebug("Started GetUploadContainerByContainerField");

        try
        {
            var valid_uri = false;
            var found_by = CommonFunctions.CalculateIfFieldValueIsNumericURI(upload_field.Value, ref valid_uri);

            if (valid_uri)
            {
                Logger.LogInformation("Getting container using URI: " + found_by);
                container = new Record(_database, new TrimURI(long.Parse(found_by)));
            }
            else
            {
                Logger.LogInformation("Getting container using Number: " + found_by);
                container = new Record(_database, found_by);
            }

            if (container == null)
            {
                error_message = $"Get container {_database.ErrorMessage} failed";
                Logger.LogWarning(error_message);
                ret = false;
            }
        }
        catch (Exception ex)
        {
            Logger.LogWarning(ex, ex.ToString());

            error_message = $"Get upload container by container field failed - {ex.Message}";
            ret = false;
        }

        Logger.LogDebug("Started GetUploadContainerByContainerField");

        return ret;
    }

    /// <summary>
    /// Finds a container from a barcode: it validates the barcode, extracts the URI and loads the
    /// record. For the combined "Container Barcode/Record Barcode" field only, a record that is not
    /// a container is dropped. In that case container becomes null but ret stays true, so the
    /// upload goes on with no container rather than failing.
    /// </summary>
    private bool GetUploadContainerByBarcodeField(UploadFieldInfo upload_field, string default_container_record_type, out Record container, out string error_message)
    {
        var ret = true;
        error_message = "";
        container = null;

        Logger.LogDebug("Started GetUploadContainerByBarcodeField");

        try
        {
            var barcode = upload_field.Value;
            var barcode_validation_message = "";

            Logger.LogInformation("Validating barcode field " + barcode);

            // Validation uses the "R" kind and the current database ID. On failure, ret turns
            // false and the block below is skipped, so no URI is extracted from a bad barcode.
            if (!BarcodeUtil.Validate(barcode, "R", CurrentDatabaseID, ref barcode_validation_message))
            {
                error_message = $"{upload_field.FieldName} value failed validation - {barcode_validation_message}";
                Logger.LogWarning(error_message);
                ret = false;
            }

            if (ret)
            {
                // Valid barcode - get container
                var uri = BarcodeUtil.ExtractUri(barcode);

                Logger.LogInformation("Getting container using URI: " + uri);

                container = new Record(_database, new TrimURI(uri));

                // Container Barcode/Record Barcode supports container or any other record type
                if (string.Equals(upload_field.FieldName, "Container Barcode/Record Barcode",
                        StringComparison.CurrentCultureIgnoreCase))
                {
                    Logger.LogInformation("Checking if the uri is for a container");

                    if (!RecordIsContainer(container, default_container_record_type))
                    {
                        Logger.LogInformation($"Record Barcode detected by '{upload_field.FieldName}' option. Ignoring Record Barcode value");
                        container = null;
                    }
                }
            }
        }
        catch (Exception ex)
        {
            Logger.LogWarning(ex, ex.ToString());

            error_message = $"Get upload container by barcode field failed - {ex.Message}";
            ret = false;
        }

        Logger.LogDebug("Started GetUploadContainerByBarcodeValue");

        return ret;
    }

    /// <summary>
    /// Parses Container New and finds or creates one or more containers, each nested in the one
    /// before. The value holds specs joined by exactly three pipes. Each spec is split on "||" into
    /// doctype, title and optional extra parts, and the part count picks the lookup mode. When a
    /// lookup finds nothing, a container is created if create_missing_containers is set; otherwise
    /// the spec fails. The loop stops at the first failing spec.
    /// </summary>
    private bool GetUploadContainerByContainerNewField(IUploadFieldDictionary upload_fields, string default_container_record_type, bool create_missing_containers, out bool created_container, out Record container, out string error_message)
    {
        var ret = true;
        error_message = "";
        container = null;
        created_container = false;

        Logger.LogDebug("Started GetUploadContainerByContainerNewField");

        try
        {
            var upload_field = upload_fields["Container New"];

            // <Doctype>|<Title> or <Doctype>|<Title>|<Container Number> or <Doctype>|<Title>|<FieldName>|<FieldValue>
            var new_containers = Regex.Split(upload_field.Value, @"(?<!\|)\|\|\|(?!\|)");

            // ret is part of the loop condition, so a spec that fails stops the remaining nested
            // specs from being processed.
            for (var x = 0; x < new_containers?.Length && ret; x++)
            {
                var doctype = "";
                var container_number = "";
                var volume_title = "";
                // StringSplitOptions.None keeps empty parts, so "Folder||" gives two parts with an
                // empty title, and the part count stays fixed by position. For example,
                // "Folder||Alpha||SBRN(ABC/1)" gives three parts.
                var new_container = new_containers[x].Split(new[]
                {
                    "||"
                }, StringSplitOptions.None);

                if (new_container.Length >= 1)
                    doctype = new_container[0];

                if (new_container.Length >= 2)
                {
                    // support fq_volume_title
                    var fq_volume_title = new_container[1];
                    // The title part may be "Number\Title". For example, "ABC/1\Alpha" gives
                    // number "ABC/1" and title "Alpha", while "Alpha" alone gives a null number.
                    // Empty pieces are dropped, and pieces after the second are ignored.
                    var parts = fq_volume_title.Split(new[]
                    {
                        "\\"
                    }, StringSplitOptions.RemoveEmptyEntries);
                    if (parts.Length == 1)
                    {
                        container_number = null;
                        volume_title = parts[0];
                    }
                    else
                    {
                        container_number = parts[0];
                        volume_title = parts[1];
                    }
                }

                // From the second spec on, the parent is the container resolved in the previous
                // iteration. Its LongNumber overrides any number written in the title, and
                // container is cleared so this spec's lookup starts fresh.
                if (x > 0)
                {
                    // Support for Nested Containers
                    container_number = container.LongNumber;
                    container = null;
                }

                // Two parts means a search by title within the doctype and optional parent number.
                // created_container is assigned only when creation is attempted, so it keeps its
                // value from an earlier spec when a later spec finds an existing container.
                if (new_container.Length == 2)
                {
                    // title only
                    Logger.LogInformation("Preforming GetExistingContainerByTitle (1)");

                    if (!GetExistingContainerByTitle(volume_title, doctype, container_number, ref container))
                    {
                        if (create_missing_containers)
                        {
                            created_container = CreateNewContainer(
                                upload_fields, doctype, container_number, volume_title, null,
                                ref container, ref error_message);

                            if (!created_container)
                            {
                                error_message = "Create new container failed - " + error_message;
                                Logger.LogWarning(error_message);
                                ret = false;
                            }
                        }
                        else
                        {
                            error_message = $"Search by container title '{volume_title}' found 0 results";
                            Logger.LogWarning(error_message);
                            ret = false;
                        }
                    }
                }
                else if (new_container.Length == 3)
                {
                    // title + category or title + <RecordNumber>
                    var category = new_container[2];

                    // StartsWith here is case-sensitive, while the Replace below ignores case.
                    // Only an upper-case "SBRN(" reaches this branch, and lower-case forms fall to
                    // the title search.
                    if (new_container[2].StartsWith("SBRN("))
                    {
                        // title + Superceded By Record Number
                        category = Regex.Replace(category, "^SBRN", "", RegexOptions.IgnoreCase);
                        category = category.Trim('(', ')');

                        Logger.LogInformation("Preforming GetExistingContainerByRecordNumber");

                        if (!GetExistingContainerByRecordNumber(category, ref container))
                        {
                            if (create_missing_containers)
                            {
                                created_container = CreateNewContainer(
                                    upload_fields, doctype, container_number, volume_title, category,
                                    ref container, ref error_message);

                                if (!created_container)
                                {
                                    error_message = "Create new container failed - " + error_message;
                                    Logger.LogWarning(error_message);
                                    ret = false;
                                }
                            }
                            else
                            {
                                error_message = $"Search by record number found no existing container with record number = {category}";
                                Logger.LogWarning(error_message);
                                ret = false;
                            }
                        }
                    }
                    else
                    {
                        // title + category
                        Logger.LogInformation("Preforming GetExistingContainerByTitle (2)");

                        if (!GetExistingContainerByTitle(volume_title, doctype, container_number, ref container))
                        {
                            if (create_missing_containers)
                            {
                                created_container = CreateNewContainer(
                                    upload_fields, doctype, container_number, volume_title, category,
                                    ref container, ref error_message);

                                if (!created_container)
                                {
                                    error_message = "Create new container failed - " + error_message;
                                    Logger.LogWarning(error_message);
                                    ret = false;
                                }
                            }
                            else
                            {
                                error_message = $"Search by container title '{volume_title}' found 0 results";
                                Logger.LogWarning(error_message);
                                ret = false;
                            }
                        }
                    }
                }
                else if (new_container.Length == 4)
                {
                    // title + field + field value
                    var names = new[] { new_container[2] };
                    var values = new[] { new_container[3] };
                    if (!GetExistingContainerByField(names, values, doctype, container_number, ref container))
                    {
                        if (create_missing_containers)
                        {
                            created_container = CreateNewContainer(
                                upload_fields, doctype, container_number, volume_title, null,
                                ref container, ref error_message);

                            if (!created_container)
                            {
                                error_message = "Create new container failed - " + error_message;
                                Logger.LogWarning(error_message);
                                ret = false;
                            }
                        }
                        else
                        {
                            error_message = "Search by container field found 0 results";
                            Logger.LogWarning(error_message);
                            ret = false;
                        }
                    }
                }
                else if (new_container.Length == 5)
                {
                    // title + category + field + field value
                    var category = new_container[2];
                    var names = new[] { new_container[3] };
                    var values = new[] { new_container[4] };
                    if (!GetExistingContainerByField(names, values, doctype, container_number, ref container))
                    {
                        if (create_missing_containers)
                        {
                            created_container = CreateNewContainer(
                                upload_fields, doctype, container_number, volume_title, category,
                                ref container, ref error_message);

                            if (!created_container)
                            {
                                error_message = "Create new container failed - " + error_message;
                                Logger.LogWarning(error_message);
                                ret = false;
                            }
                        }
                        else
                        {
                            error_message = "Search By Container Field found 0 results";
                            Logger.LogWarning(error_message);
                            ret = false;
                        }
                    }
                }
                else if (new_container.Length == 6)
                {
                    // title + field + field value + field + field value
                    var names = new[] { new_container[2], new_container[4] };
                    var values = new[] { new_container[3], new_container[5] };
                    if (!GetExistingContainerByField(names, values, doctype, container_number, ref container))
                    {
                        if (create_missing_containers)
                        {
                            created_container = CreateNewContainer(
                                upload_fields, doctype, container_number, volume_title, null,
                                ref container, ref error_message);

                            if (!created_container)
                            {
                                error_message = "Create new container failed - " + error_message;
                                Logger.LogWarning(error_message);
                                ret = false;
                            }
                        }
                        else
                        {
                            error_message = "Search by container field found 0 results";
                            Logger.LogWarning(error_message);
                            ret = false;
                        }
                    }
                }
                else
                {
                    // One part, or more than six, cannot be mapped to a lookup mode and fails the
                    // whole Container New value.
                    error_message = "Invalid 'Container New' argument value - requires value based on Doctype||Container Title";
                    Logger.LogWarning(error_message);
                    ret = false;
                }
            }
        }
        catch (Exception ex)
        {
            Logger.LogWarning(ex, ex.ToString());

            error_message = $"Get upload container by container new field failed - {ex.Message}";
            ret = false;
        }

        Logger.LogDebug("Started GetUploadContainerByContainerNewField");

        return ret;
    }

    /// <summary>
    /// Sets a retention schedule only on a container that has none, and never replaces an existing
    /// one. The schedule is loaded by name and the container is saved right away, so this change is
    /// stored apart from the caller's later saves. Any exception is only logged as a warning and
    /// never reaches the caller.
    /// </summary>
    private void ApplyRetentionToContainer(Record container, string retention_schedule_name)
    {
        try
        {
            if (container.RetentionSchedule == null)
            {
                Logger.LogInformation("Getting retention schedule - " + retention_schedule_name);

                var schedule = new Schedule(_database, retention_schedule_name);

                if (schedule != null)
                {
                    Logger.LogInformation("Attempting to set Container Retention Schedule = " + retention_schedule_name);
                    container.RetentionSchedule = schedule;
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
            Logger.LogWarning("Failed to set container retention schedule - " + ex.Message);
        }
    }

    /// <summary>
    /// Puts the record in the container and returns true when container is null, treating that as
    /// nothing to do. Enclosed defaults to true and is overridden only by a non-empty Enclosed
    /// field. When latest_file_part_when_closed is set and the container is a closed part, the
    /// record goes into the last part instead. Some SDK errors after SetContainer are tolerated and
    /// still return true.
    /// </summary>
    private bool AssignRecordToContainer(IUploadFieldDictionary upload_fields,
        Record container, Record record, bool latest_file_part_when_closed, ref string error_message)
    {
        var ret = true;

        try
        {
            if (container != null)
            {
                var enable_enclosed = true;
                if (!string.IsNullOrEmpty(upload_fields["Enclosed"].Value))
                {
                    // ConvertBooleanString decides how the text maps to true or false; the field
                    // is read only when it is non-empty, so a blank field keeps the default of
                    // true.
                    enable_enclosed = ConvertBooleanString(upload_fields["Enclosed"].Value);
                    Logger.LogInformation("Enclose record in container = " + enable_enclosed);
                }

                // This file part is closed, automatically move to the latest file part record
                if (latest_file_part_when_closed &&
                    container.IsInPartSeries &&
                    !container.DateClosed.IsClear)
                {
                    // get latest file part
                    Logger.LogInformation("Container part is closed, using latest part instead");
                    Logger.LogInformation("Latest part = " + container.LastPartRecord.Number);
                    container = container.LastPartRecord;
                }

                // Success is judged from record.Error.ErrorCode afterwards rather than by a return
                // value or an exception. A non-zero code leads to the message checks below.
                record.SetContainer(container, enable_enclosed);
                if (record.Error.ErrorCode == 0)
                {
                    Logger.LogInformation("SetContainer URI = " + container.Uri);
                }
                else
                {
                    // The message checks use string.Contains, which is ordinal and case-sensitive,
                    // so they depend on the SDK's exact wording. A missing-container error is
                    // tolerated only when the container's AssigneeStatus is ReadOnly.
                    if (record.ErrorMessage.Contains("Container Record is missing") &&
                        container.AssigneeStatus == RecLocSubTypes.ReadOnly)
                    {
                        Logger.LogInformation("Missing Container error ignored, SetContainer URI = " + container.Uri);
                        ret = true;
                    }
                    else if (record.ErrorMessage.Contains("The selected Container is a copy of another Record"))
                    {
                        Logger.LogInformation("Copy of Container error ignored, SetContainer URI = " + container.Uri);
                        ret = true;
                    }
                    else if (!container.DateClosed.IsClear)
                    {
                        Logger.LogInformation("Container closed error ignored, SetContainer URI = " + container.Uri);
                        ret = true;
                    }
                    else
                    {
                        // Any other SDK error fails the assignment. The message names the
                        // container number and the SDK's own text.
                        error_message = "Unable to set Container to " + container.Number + ", " +
                                         record.ErrorMessage;
                        Logger.LogWarning(error_message);
                        ret = false;
                    }
                }
            }

            Logger.LogDebug("Finished ApplyContainer");
        }
        catch (Exception ex)
        {
            Logger.LogWarning(ex, ex.ToString());

            error_message = $"Apply Container failed - {ex.Message}";
            ret = false;
        }

        return ret;
    }
}

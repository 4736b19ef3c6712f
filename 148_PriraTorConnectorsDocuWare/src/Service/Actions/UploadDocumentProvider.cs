/*
 * Uploads a file to a DocuWare file cabinet, either as a new document with index values or as a
 * new version of an existing document. GetBuiltinUploadFieldsAsync offers the File Cabinet and
 * Parent Document fields. GetCustomUploadFieldsAsync then reads the chosen cabinet from those
 * builtin fields and adds one field per cabinet field. UploadDocumentAsync converts each filled-in
 * custom field to a typed value, calls the server and records the returned ID as a document
 * reference. Each method turns exceptions into an ActionResult status rather than throwing.
 */
using PriraTor.Connectors.DocuWare.Library;
using PriraTor.Connectors.DocuWare.Library.Exceptions;
using PriraTor.Connectors.DocuWare.Library.Models;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Upload;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using PriraTor.Connectors.Shared.Core;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.Connectors.DocuWare.Service.Actions
{
  internal class UploadDocumentProvider : IUpload
  {
    // Source Fields

    private const string FILE_CABINET = "File Cabinet";
    /// <summary>
    /// Builtin field names. UploadDocumentAsync matches field names against these exactly, and
    /// treats any other name as a cabinet index field.
    /// </summary>
    private const string PARENT_DOCUMENT = "Parent Document";

    // Data Types

    private readonly string[] STRING_FIELD_TYPES = [ FIELD_TYPE_STRING ];

    /// <summary>
    /// Type names users can pick per field. GetCustomUploadFieldsAsync uses the same literals
    /// "Date", "Number" and "Text" when mapping cabinet field types, so both places must change
    /// together.
    /// </summary>
    private const string FIELD_TYPE_DATE = "Date";
    private const string FIELD_TYPE_KEYWORD = "Keywords";
    private const string FIELD_TYPE_NUMBER = "Number";
    private const string FIELD_TYPE_STRING = "String";
    private const string FIELD_TYPE_TEXT = "Text";

    /// <summary>
    /// The type choices offered for every builtin and custom field; the builtin fields default to
    /// Text.
    /// </summary>
    private readonly string[] CUSTOM_FIELD_TYPES = [FIELD_TYPE_DATE, FIELD_TYPE_NUMBER, FIELD_TYPE_TEXT];

    private readonly Connector _connector;

    public UploadDocumentProvider(Connector connector)
    {
      _connector = connector;
    }

    public bool SettingDefinitions(IContext context, ISettings upload_settings)
    {
      return true;
    }

    public Task<ActionResult> GetBuiltinUploadFieldsAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings upload_settings, IFieldSetDefinition upload_field_set, CancellationToken cancellation_token)
    {
      // Allowing arbitrary names lets users add index fields that the cabinet lookup does not
      // list. UploadDocumentAsync passes those on by name like the rest.
      upload_field_set.AvailableFieldTypes = CUSTOM_FIELD_TYPES;
      upload_field_set.AllowArbitraryFieldNameEntry = true;
      upload_field_set.AddField(FILE_CABINET, "", true, CUSTOM_FIELD_TYPES, FIELD_TYPE_TEXT);
      upload_field_set.AddField(PARENT_DOCUMENT, "", false, CUSTOM_FIELD_TYPES, FIELD_TYPE_TEXT);
      return Task.FromResult(new ActionResult(StatusCodes.SUCCESS));
    }

    public Task<ActionResult> GetCustomUploadFieldsAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings upload_settings, IFieldSet current_field_set, ICustomFields custom_fields, CancellationToken cancellation_token)
    {
      try
      {
        using (var docuwareapi = _connector.CreateClient(context, connection_settings))
        {
          //Get file cabinet
          var file_cabinet = current_field_set.BuiltinFields[FILE_CABINET].Value;

          context.Logger.LogInformation($"Retrieving custom fields for FileCabinet: {file_cabinet}");

          // Depends on the builtin File Cabinet value already being set. The cabinet's fields
          // arrive through the out parameter; a false result adds nothing and still reports
          // SUCCESS.
          var success = docuwareapi.GetFileCabinetFields(file_cabinet, out var fields);
          if (success)
          {
            foreach (var field in fields)
            {
              var field_type = "";
              // Cabinet types map onto the offered type names. Any other type leaves field_type
              // empty, so that field is added with no default type.
              switch (field.FieldType)
              {
                case CabinetFieldTypes.DateTime:
                  field_type = "Date"; break;
                case CabinetFieldTypes.Numeric:
                  field_type = "Number"; break;
                case CabinetFieldTypes.String:
                  field_type = "Text"; break;
              }

              // Fields are keyed by DatabaseName and existing ones are left untouched. Calling
              // this again for the same cabinet adds no duplicates and keeps whatever type is
              // already set.
              if (!custom_fields.Fields.Contains(field.DatabaseName))
              {
                context.Logger.LogInformation($"Adding custom field: DatabaseName='{field.DatabaseName}' FileType={field.FieldType}");
                custom_fields.AddField(field.DatabaseName, "", false, CUSTOM_FIELD_TYPES, field_type);
              }
          }
        }

          return Task.FromResult(new ActionResult(StatusCodes.SUCCESS));
        }
      }
      catch (UnauthorisedException unauthorised_ex)
      {
        context.Logger.LogWarning(unauthorised_ex, unauthorised_ex.ToString());
        return Task.FromResult(new ActionResult(StatusCodes.UNAUTHORISED, unauthorised_ex.Message));
      }
      catch (ForbiddenException forbidden_ex)
      {
        context.Logger.LogWarning(forbidden_ex, forbidden_ex.ToString());
        return Task.FromResult(new ActionResult(StatusCodes.FORBIDDEN, forbidden_ex.Message));
      }
      catch (System.Exception ex)
      {
        context.Logger.LogWarning(ex, ex.ToString());
        return Task.FromResult(new ActionResult(StatusCodes.ERROR, $"GetCustomUploadFieldsAsync Ex: {ex.Message}"));
      }
    }

    public Task<ActionResult> UploadDocumentAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings upload_settings, IFieldSet upload_field_set, string document_path, string index_file_path, IDocumentReferenceCollection document_references, CancellationToken cancellation_token)
    {
      // Only assigned inside the try, and every non-throwing path there sets it. Each catch
      // returns directly, so the final return always sees a value from one of the upload branches.
      ActionResult results = null;
      try
      {
        using (var docuwareapi = _connector.CreateClient(context, connection_settings))
        {
          var file_cabinet = "";
          // -1 means no parent. Any ID of 0 or more selects the new-version path below.
          long parent_document_id = -1;
          long new_document_id = 0;

          var index_fields = new List<CabinetPrimitiveFieldValue>();

          foreach (ITargetField field in upload_field_set.Fields)
          {
            var field_name = field.Name;
            // Builtin names configure the upload. Every other field becomes an index value named
            // after field.Name, which for discovered fields is the cabinet DatabaseName.
            switch (field_name)
            {
              case FILE_CABINET: file_cabinet = field.Value; break;
              // Converted with -1 as the fallback argument. For example, "42" targets document 42,
              // while a value that falls back to -1 stays on the new-document path.
              case PARENT_DOCUMENT: parent_document_id = field.Value.ForceConvertToInteger(-1); break;
              default:
              {
                // Ignore empty values
                if (string.IsNullOrEmpty(field.Value))
                  continue;

                // Only non-empty values reach this point; the continue above skips straight to the
                // next field.
                object typed_value = null;
                var value = field.Value;
                var validationError = "";

                context.Logger.LogInformation("Processing field - Name:'{Name}', Value:'{Value}', Type:'{Type}'", field.Name, field.Value, field.SelectedType);
                // SelectedType decides how the string is converted. A conversion failure throws
                // here, which aborts the whole upload before any server call; it surfaces through
                // the general catch as "Upload document failed: …".
                switch (field.SelectedType)
                {
                  case FIELD_TYPE_KEYWORD:
                  {
                    context.Logger.LogWarning("Keyword fields are currently not supported.");
                    break;
                  }
                  case FIELD_TYPE_DATE:
                  {
                    try
                    {
                      // DateTime.Parse reads the text with the current culture, so the accepted
                      // day and month order depends on where the service runs. The error message
                      // therefore shows that culture's short date pattern as a hint.
                      typed_value = DateTime.Parse(value);
                    }
                    catch
                    {
                      validationError = $"Field '{field.Name}' value of '{value}' is invalid.";
                      validationError += $"\nThe date/time value should be in the format '{CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern}'";
                      throw new Exception(validationError);
                    }

                    break;
                  }

                  case FIELD_TYPE_NUMBER:
                  {

                    try
                    {
                      // Group and decimal separators follow the current culture, so "1,234.50"
                      // becomes 1234.50 in en-US and "1,5" becomes 1.5 where comma is decimal.
                      typed_value = decimal.Parse(value, NumberStyles.Number, CultureInfo.CurrentCulture);
                    }
                    catch
                    {
                      validationError += $"Field '{field.Name}' value of '{value}' can't be converted to a number.";
                      throw new Exception(validationError);
                    }

                    break;
                  }
                  case FIELD_TYPE_TEXT:
                  {
                    typed_value = value;
                    break;
                  }
                }

                var typed_field = new CabinetPrimitiveFieldValue()
                {
                  FieldName = field.Name,
                  FieldValue = typed_value
                };

                index_fields.Add(typed_field);

                break;
              }
            }
          }

          // New Version or New Document?

          if (parent_document_id > -1)
          {
            // Create New Version
            context.Logger.LogInformation("Uploading version to DocuWare server");
            // Only the file path, the cabinet and the parent ID are sent for a version; the
            // collected index_fields are used only by StoreDocument below.
            if (docuwareapi.UploadNewVersion(document_path, file_cabinet, parent_document_id, out new_document_id))
            {
              context.Logger.LogInformation("Upload version successful");
              {
                context.Logger.LogDebug($"Adding document reference: DocumentId={new_document_id}");
                var new_document_id_string = new_document_id.ToString();
                // The new ID, as a string, fills all three value slots of the DOCID reference. The
                // new-document path makes the same call.
                document_references.Add("DOCID", "Document ID", new_document_id_string, new_document_id_string, new_document_id_string, DocumentReferenceTypes.File);
              }
              results = new ActionResult(StatusCodes.SUCCESS);
            }
            else
            {
              context.Logger.LogWarning("Upload version failed");
              results = new ActionResult(StatusCodes.ERROR, "Upload version failed");
            }
          }
          else
          {
            // Create New Document
            context.Logger.LogInformation("Uploading document to DocuWare server");
            // ToArray passes the typed values in the order the fields were listed.
            if (docuwareapi.StoreDocument(document_path, file_cabinet, index_fields.ToArray(), out new_document_id))
            {
              context.Logger.LogInformation("Upload document successful");
              {
                context.Logger.LogDebug($"Adding document reference: DocumentId={new_document_id}");
                var new_document_id_string = new_document_id.ToString();
                document_references.Add("DOCID", "Document ID", new_document_id_string, new_document_id_string, new_document_id_string, DocumentReferenceTypes.File);
              }
              results = new ActionResult(StatusCodes.SUCCESS);
            }
            else
            {
              context.Logger.LogWarning("Upload document failed");
              results = new ActionResult(StatusCodes.ERROR, "Upload document failed");
            }
          }
        }
      }
      catch (UnauthorisedException unauthorised_ex)
      {
        // These catches must precede System.Exception, as C# requires, so authorisation and
        // permission failures keep their own status codes.
        context.Logger.LogWarning(unauthorised_ex, unauthorised_ex.ToString());
        return Task.FromResult(new ActionResult(StatusCodes.UNAUTHORISED, unauthorised_ex.Message));
      }
      catch (ForbiddenException forbidden_ex)
      {
        context.Logger.LogWarning(forbidden_ex, forbidden_ex.ToString());
        return Task.FromResult(new ActionResult(StatusCodes.FORBIDDEN, forbidden_ex.Message));
      }
      catch (System.Exception ex)
      {
        context.Logger.LogWarning(ex, ex.ToString());
        // Conversion errors thrown while reading field values also land here, with their message
        // prefixed.
        return Task.FromResult(new ActionResult(StatusCodes.ERROR, $"Upload document failed: {ex.Message}"));
      }

      return Task.FromResult(results);
    }
  }
}

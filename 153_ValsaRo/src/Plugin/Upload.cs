/*
 * Defines a voucher upload target. The constructor builds one FormatType lookup parameter (PO, GL
 * or JOB, defaulting to PO) and a fixed array of named fields, which the host fetches through
 * GetBuiltinUploadFields, GetUploadFieldTypes and UploadParameters. At upload time UploadDocument
 * looks up each mapped field by the same names, chooses a GST rate from whether the taxable amount
 * is zero, and fills a VoucherHeader with the values as strings. When the PO or GL "XML Record"
 * field holds an XPath, the matching reader loads the index file and builds one expense line per
 * selected node from the other XPath fields. The header then goes, with the profile's upload
 * options, to LanlaRioOutput.ExecuteUpload, whose result becomes the return value.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PriraTor.Interfaces;
using ValsaRo.Library;
using ValsaRo.PriratorPluginUtils;
using ValsaRo.Library.Models;

namespace ValsaRo.Plugin
{
    /// <summary>
    /// Upload target for vouchers. It defines the fields and the format-type parameter that the
    /// host shows, then builds a VoucherHeader from the mapped values and hands it to
    /// LanlaRioOutput.
    /// </summary>
    internal class Upload : IUpload
    {
        /// <summary>
        /// This is the shared start of every GL expense field name. ReadGLExpenseLinesFromXml uses
        /// it to pick which fields to evaluate, so each GL_EXPENSES_* constant below must begin
        /// with it.
        /// </summary>
        private const string GL_EXPENSES_PREFIX = "GL Expenses - ";
        /// <summary>
        /// Names the field whose value is the XPath that selects GL expense records. UploadDocument
        /// reads it to decide whether to build GL lines, and the GL reader excludes it from
        /// per-record evaluation.
        /// </summary>
        private const string GL_EXPENSES_XML_RECORD = "GL Expenses - XML Record";
        /// <summary>
        /// The remaining GL constants serve both as field names in the constructor and as case
        /// labels in ReadGLExpenseLinesFromXml, so renaming one constant updates both places at
        /// once.
        /// </summary>
        private const string GL_EXPENSES_ACCOUNT = "GL Expenses - Account";
        private const string GL_EXPENSES_COMMENT1 = "GL Expenses - Comment 1";
        private const string GL_EXPENSES_COMMENT2 = "GL Expenses - Comment 2";
        private const string GL_EXPENSES_EXPENSE_AMOUNT = "GL Expenses - Expense Amount";
        private const string GL_EXPENSES_GST_CODE = "GL Expenses - GST Code";

        /// <summary>
        /// Built once in the constructor and handed out as the same array by UploadParameters.
        /// </summary>
        private UserConfigurableParameter[] _uploadParameters;
        /// <summary>
        /// Built once in the constructor; GetBuiltinUploadFields returns this array itself, not a
        /// copy.
        /// </summary>
        private UploadTargetField[] _builtinFields;
        /// <summary>
        /// UploadDocument uses this to reach the session's connection profile and config, and
        /// passes its session on to LanlaRioOutput.
        /// </summary>
        private Connection _connection;

        /// <summary>
        /// These are the choices for the FormatType lookup, and the first entry, "PO", is the
        /// default passed to CreateLookupParameter. The chosen string is copied into
        /// VoucherHeader.FormatType without being checked against this list here.
        /// </summary>
        private readonly string[] FORMAT_TYPES = new[] { "PO", "GL", "JOB" };

        /// <summary>
        /// Returned as-is by GetUploadFieldTypes; it lists the same six type names as the one-entry
        /// arrays below.
        /// </summary>
        private readonly string[] _fieldTypes = new string[]
		{
			"String",
			"Boolean",
			"Currency",
			"Date",
			"Integer",
			"Decimal"
		};

        private readonly string[] _systemFieldTypes = new string[]
        {
			"String",
			"Boolean",
			"Currency",
			"Date",
			"Integer",
			"Decimal"
        };

        /// <summary>
        /// One-entry type lists passed by ref to CreateField in the constructor, which C# allows
        /// for readonly fields only inside a constructor. Each field below is given the list that
        /// matches its type-name argument.
        /// </summary>
        private readonly string[] _stringFieldType = new string[] { "String" };
        private readonly string[] _booleanFieldType = new string[] { "Boolean" };
        private readonly string[] _currencyFieldType = new string[] { "Currency" };
        private readonly string[] _dateFieldType = new string[] { "Date" };
        private readonly string[] _integerFieldType = new string[] { "Integer" };
        private readonly string[] _decimalFieldType = new string[] { "Decimal" };

        /// <summary>
        /// Builds everything the host later asks for, once per instance. The connection is only
        /// stored here and is first used in UploadDocument.
        /// </summary>
        public Upload(Connection connection)
        {
            _connection = connection;

            // The helper is local to the constructor and is used only to create the parameter and
            // field objects.
            Helper helper = new Helper();

            // Setup Upload parameters

            List<UserConfigurableParameter> upload_parameters = new List<UserConfigurableParameter>
            {
                helper.CreateLookupParameter(
                    "FormatType",
                    "Format Type",
                    ParameterType.New,
                    FORMAT_TYPES.First(),
                    "Choose Invoice entry format for LanlaRio to create XML?",
                    ref FORMAT_TYPES,
                    false
                    )
            };
            // The id "FormatType" used above is the key UploadDocument passes to
            // GetParameterValue, so both strings must stay identical.
            _uploadParameters = upload_parameters.ToArray();


            // Field names here are the keys UploadDocument and the XML readers look up, so
            // renaming one here needs the same change there. The plain fields carry voucher data
            // directly. Fields starting "PO Expenses - " or "GL Expenses - " are read as XPath
            // expressions instead: each "XML Record" field selects the repeating nodes in the
            // index file, and the others are evaluated against each selected node. Each field's
            // type-name argument matches the one-entry list it is given by ref.
            List<UploadTargetField> fields = new List<UploadTargetField>
            {
                helper.CreateField
                (
                    "Batch ID",
                    "",
                    true,
                    ref _stringFieldType,
                    "String",
                    true,
                    true,
                    15,
                    15,
                    false
                ),
                helper.CreateField
                (
                    "Vendor Code",
                    "",
                    true,
                    ref _stringFieldType,
                    "String",
                    true,
                    true,
                    8,
                    8,
                    false
                ),
                helper.CreateField
                (
                    "Invoice Number",
                    "",
                    true,
                    ref _stringFieldType,
                    "String",
                    true,
                    true,
                    15,
                    15,
                    false
                ),
                helper.CreateField
                (
                    "Invoice Description 1",
                    "",
                    true,
                    ref _stringFieldType,
                    "String",
                    false,
                    false,
                    30,
                    30,
                    false
                ),
                helper.CreateField
                (
                    "Invoice Description 2",
                    "",
                    true,
                    ref _stringFieldType,
                    "String",
                    false,
                    false,
                    30,
                    30,
                    false
                ),
                helper.CreateField
                (
                    "Voucher Date",
                    "",
                    true,
                    ref _dateFieldType,
                    "Date",
                    true,
                    true,
                    10,
                    10,
                    false
                ),
                helper.CreateField
                (
                    "Invoice Date",
                    "",
                    true,
                    ref _dateFieldType,
                    "Date",
                    true,
                    true,
                    10,
                    10,
                    false
                ),
                helper.CreateField
                (
                    "Invoice Received Date",
                    "",
                    true,
                    ref _dateFieldType,
                    "Date",
                    false,
                    false,
                    10,
                    10,
                    false
                ),
                helper.CreateField
                (
                    "Net Total",
                    "",
                    true,
                    ref _decimalFieldType,
                    "Decimal",
                    true,
                    true,
                    10,
                    10,
                    false
                ),
                helper.CreateField
                (
                    "Gross Total",
                    "",
                    true,
                    ref _decimalFieldType,
                    "Decimal",
                    true,
                    true,
                    10,
                    10,
                    false
                ),
                helper.CreateField
                (
                    "Tax Total",
                    "",
                    true,
                    ref _decimalFieldType,
                    "Decimal",
                    true,
                    true,
                    10,
                    10,
                    false
                ),
                helper.CreateField
                (
                    "Taxable Amount",
                    "",
                    true,
                    ref _decimalFieldType,
                    "Decimal",
                    true,
                    true,
                    10,
                    10,
                    false
                ),
                helper.CreateField
                (
                    "Tax Free Amount",
                    "",
                    true,
                    ref _decimalFieldType,
                    "Decimal",
                    true,
                    true,
                    10,
                    10,
                    false
                ),
                helper.CreateField
                (
                    "Invoice Status",
                    "",
                    true,
                    ref _stringFieldType,
                    "String",
                    false,
                    false,
                    1,
                    1,
                    false
                ),
                helper.CreateField
                (
                    "Purchase Order Number",
                    "",
                    true,
                    ref _stringFieldType,
                    "String",
                    false,
                    false,
                    15,
                    15,
                    false
                ),
                helper.CreateField
                (
                    "Invoice Distributions",
                    "",
                    true,
                    ref _stringFieldType,
                    "String",
                    false,
                    false,
                    9999,
                    9999,
                    false
                ),
                helper.CreateField
                (
                    "Document Comment",
                    "",
                    true,
                    ref _stringFieldType,
                    "String",
                    false,
                    false,
                    30,
                    30,
                    false
                ),
                helper.CreateField
                (
                    "ETS Code",
                    "",
                    true,
                    ref _stringFieldType,
                    "String",
                    false,
                    false,
                    8,
                    8,
                    false
                ),
                helper.CreateField
                (
                    "ETS Amount",
                    "",
                    true,
                    ref _decimalFieldType,
                    "Decimal",
                    false,
                    false,
                    10,
                    10,
                    false
                ),
                helper.CreateField
                (
                    "ETS Description",
                    "",
                    true,
                    ref _stringFieldType,
                    "String",
                    false,
                    false,
                    30,
                    30,
                    false
                ),
                helper.CreateField
                (
                    "ETS Description 2",
                    "",
                    true,
                    ref _stringFieldType,
                    "String",
                    false,
                    false,
                    40,
                    40,
                    false
                ),
                helper.CreateField
                (
                    "ETS Person",
                    "",
                    true,
                    ref _stringFieldType,
                    "String",
                    false,
                    false,
                    30,
                    30,
                    false
                ),
                helper.CreateField
                (
                    "GL Account",
                    "",
                    true,
                    ref _stringFieldType,
                    "String",
                    false,
                    true,
                    15,
                    15,
                    false
                ),
                helper.CreateField
                (
                    "GL Comment 1",
                    "",
                    true,
                    ref _stringFieldType,
                    "String",
                    false,
                    false,
                    30,
                    30,
                    false
                ),
                helper.CreateField
                (
                    "GL Comment 2",
                    "",
                    true,
                    ref _stringFieldType,
                    "String",
                    false,
                    false,
                    30,
                    30,
                    false
                ),
                helper.CreateField
                (
                    "GL Expense Amount",
                    "",
                    true,
                    ref _decimalFieldType,
                    "Decimal",
                    false,
                    true,
                    10,
                    10,
                    false
                ),
                helper.CreateField
                (
                    "GL GST Code",
                    "G",
                    true,
                    ref _stringFieldType,
                    "String",
                    false,
                    false,
                    1,
                    1,
                    false
                ),
                helper.CreateField
                (
                    "Job Number",
                    "",
                    true,
                    ref _stringFieldType,
                    "String",
                    false,
                    true,
                    8,
                    8,
                    false
                ),
                helper.CreateField
                (
                    "Job Section",
                    "",
                    true,
                    ref _stringFieldType,
                    "String",
                    false,
                    false,
                    2,
                    2,
                    false
                ),
                helper.CreateField
                (
                    "Job Department",
                    "",
                    true,
                    ref _stringFieldType,
                    "String",
                    false,
                    false,
                    2,
                    2,
                    false
                ),
                helper.CreateField
                (
                    "Job Cost Centre",
                    "",
                    true,
                    ref _stringFieldType,
                    "String",
                    false,
                    false,
                    3,
                    3,
                    false
                ),
                helper.CreateField
                (
                    "Job Cost Type",
                    "",
                    true,
                    ref _stringFieldType,
                    "String",
                    false,
                    false,
                    1,
                    1,
                    false
                ),
                helper.CreateField
                (
                    "Job Cost Code",
                    "",
                    true,
                    ref _stringFieldType,
                    "String",
                    false,
                    false,
                    2,
                    2,
                    false
                ),
                helper.CreateField
                (
                    "Job Description",
                    "",
                    true,
                    ref _stringFieldType,
                    "String",
                    false,
                    false,
                    30,
                    30,
                    false
                ),
                helper.CreateField
                (
                    "Job Expense Amount",
                    "",
                    true,
                    ref _decimalFieldType,
                    "Decimal",
                    false,
                    true,
                    10,
                    10,
                    false
                ),
                helper.CreateField
                (
                    "Job GST Code",
                    "G",
                    true,
                    ref _stringFieldType,
                    "String",
                    false,
                    false,
                    1,
                    1,
                    false
                ),
                helper.CreateField
                (
                    "PO Expenses - XML Record",
                    string.Empty,
                    false,
                    ref _stringFieldType,
                    "String",
                    false,
                    false,
                    0,
                    0,
                    false
                ),
                helper.CreateField
                (
                    "PO Expenses - Purchase Order Number",
                    string.Empty,
                    false,
                    ref _stringFieldType,
                    "String",
                    false,
                    false,
                    15,
                    15,
                    false
                ),
                helper.CreateField
                (
                    "PO Expenses - Amount",
                    string.Empty,
                    false,
                    ref _decimalFieldType,
                    "Decimal",
                    false,
                    false,
                    10,
                    10,
                    false
                ),
                helper.CreateField
                (
                    "PO Expenses - GST Code",
                    string.Empty,
                    false,
                    ref _stringFieldType,
                    "String",
                    false,
                    false,
                    1,
                    1,
                    false
                ),
                helper.CreateField
                (
                    "PO Expenses - ETS Code",
                    string.Empty,
                    true,
                    ref _stringFieldType,
                    "String",
                    false,
                    false,
                    8,
                    8,
                    false
                ),
                helper.CreateField
                (
                    "PO Expenses - ETS Amount",
                    string.Empty,
                    true,
                    ref _decimalFieldType,
                    "Decimal",
                    false,
                    false,
                    10,
                    10,
                    false
                ),
                helper.CreateField
                (
                    "PO Expenses - ETS Description",
                    string.Empty,
                    true,
                    ref _stringFieldType,
                    "String",
                    false,
                    false,
                    30,
                    30,
                    false
                ),
                helper.CreateField
                (
                    "PO Expenses - ETS Description 2",
                    string.Empty,
                    true,
                    ref _stringFieldType,
                    "String",
                    false,
                    false,
                    40,
                    40,
                    false
                ),
                helper.CreateField
                (
                    "PO Expenses - ETS Person",
                    string.Empty,
                    true,
                    ref _stringFieldType,
                    "String",
                    false,
                    false,
                    30,
                    30,
                    false
                ),
                helper.CreateField
                (
                    GL_EXPENSES_XML_RECORD,
                    string.Empty,
                    false,
                    ref _stringFieldType,
                    "String",
                    false,
                    false,
                    0,
                    0,
                    false
                ),
                helper.CreateField
                (
                    GL_EXPENSES_ACCOUNT,
                    string.Empty,
                    false,
                    ref _stringFieldType,
                    "String",
                    false,
                    false,
                    15,
                    15,
                    false
                ),
                helper.CreateField
                (
                    GL_EXPENSES_COMMENT1,
                    string.Empty,
                    false,
                    ref _stringFieldType,
                    "String",
                    false,
                    false,
                    30,
                    30,
                    false
                ),
                helper.CreateField
                (
                    GL_EXPENSES_COMMENT2,
                    string.Empty,
                    false,
                    ref _stringFieldType,
                    "String",
                    false,
                    false,
                    30,
                    30,
                    false
                ),
                helper.CreateField
                (
                    GL_EXPENSES_EXPENSE_AMOUNT,
                    string.Empty,
                    false,
                    ref _decimalFieldType,
                    "Decimal",
                    false,
                    false,
                    10,
                    10,
                    false
                ),
                helper.CreateField
                (
                    GL_EXPENSES_GST_CODE,
                    string.Empty,
                    false,
                    ref _stringFieldType,
                    "String",
                    false,
                    false,
                    1,
                    1,
                    false
                )
            };

            // Stored for GetBuiltinUploadFields. UploadDocument reads the host-supplied
            // upload_fields, not this array.
            _builtinFields = fields.ToArray();
        }

        /// <summary>
        /// Collects every mapped value up front, builds the voucher header, optionally attaches PO
        /// and GL expense lines from the index file, then runs the upload. It returns false only
        /// when ExecuteUpload reports failure. Exceptions from number parsing or XML loading are
        /// not caught here and leave the method early. Status moves through 10, 30 and 100, so a
        /// failed upload stops at the 30 message.
        /// </summary>
        public bool UploadDocument(
            string document_path,
            string index_file_path,
            ref UploadTargetField[] upload_fields,
            ref UserConfigurableParameter[] upload_parameters,
            ref IStatusProvider upload_status)
        {
            // Upload options come from the session's connection profile on each call rather than
            // from upload_parameters, so a profile change takes effect on the next upload.
            bool uploadUsesApi = _connection.Session.ConnectionProfile.UploadUsesApi;
            bool uploadAttachDocument = _connection.Session.ConnectionProfile.UploadAttachDocument;
            string uploadOutputPath = _connection.Session.ConnectionProfile.UploadOutputPath;

            // Each lookup below expects a field of that exact name in upload_fields; the names
            // mirror the constructor's list.
            string batch_id = PluginHelper.GetFieldByName(upload_fields, "Batch ID").Value;
            string vendor_code = PluginHelper.GetFieldByName(upload_fields, "Vendor Code").Value;
            // The invoice number is upper-cased, so "inv-12a" is stored as "INV-12A". A null Value
            // throws NullReferenceException at this call.
            string inv_no = PluginHelper.GetFieldByName(upload_fields, "Invoice Number").Value.ToUpper();
            string desc1 = PluginHelper.GetFieldByName(upload_fields, "Invoice Description 1").Value;
            string desc2 = PluginHelper.GetFieldByName(upload_fields, "Invoice Description 2").Value;
            string vch_date = PluginHelper.GetFieldByName(upload_fields, "Voucher Date").Value;
            string inv_date = PluginHelper.GetFieldByName(upload_fields, "Invoice Date").Value;
            string inv_rec_date = PluginHelper.GetFieldByName(upload_fields, "Invoice Received Date").Value;
            // Totals stay as the raw strings from the fields; only taxable_amount is parsed,
            // further down.
            string net_total = PluginHelper.GetFieldByName(upload_fields, "Net Total").Value;
            string gross_total = PluginHelper.GetFieldByName(upload_fields, "Gross Total").Value;
            string tax_total = PluginHelper.GetFieldByName(upload_fields, "Tax Total").Value;
            string taxable_amount = PluginHelper.GetFieldByName(upload_fields, "Taxable Amount").Value;
            string tax_free_amount = PluginHelper.GetFieldByName(upload_fields, "Tax Free Amount").Value;
            string invoice_distributions = PluginHelper.GetFieldByName(upload_fields, "Invoice Distributions").Value;
            string invoice_status = PluginHelper.GetFieldByName(upload_fields, "Invoice Status").Value;
            string purchase_order_number = PluginHelper.GetFieldByName(upload_fields, "Purchase Order Number").Value;
            string doc_comment = PluginHelper.GetFieldByName(upload_fields, "Document Comment").Value;
            string ets_code = PluginHelper.GetFieldByName(upload_fields, "ETS Code").Value;
            string ets_amount = PluginHelper.GetFieldByName(upload_fields, "ETS Amount").Value;
            string ets_description = PluginHelper.GetFieldByName(upload_fields, "ETS Description").Value;
            string ets_description_2 = PluginHelper.GetFieldByName(upload_fields, "ETS Description 2").Value;
            string ets_person = PluginHelper.GetFieldByName(upload_fields, "ETS Person").Value;
            // The format type comes from the FormatType upload parameter, not from a field.
            string format_type = PluginHelper.GetParameterValue(upload_parameters, "FormatType");
            string gl_account = PluginHelper.GetFieldByName(upload_fields, "GL Account").Value;
            string gl_comment1 = PluginHelper.GetFieldByName(upload_fields, "GL Comment 1").Value;
            string gl_comment2 = PluginHelper.GetFieldByName(upload_fields, "GL Comment 2").Value;
            string gl_expense_amount = PluginHelper.GetFieldByName(upload_fields, "GL Expense Amount").Value;
            string gl_gst_code = PluginHelper.GetFieldByName(upload_fields, "GL GST Code").Value;
            string job_number = PluginHelper.GetFieldByName(upload_fields, "Job Number").Value;
            string job_section = PluginHelper.GetFieldByName(upload_fields, "Job Section").Value;
            string job_department = PluginHelper.GetFieldByName(upload_fields, "Job Department").Value;
            string job_cost_centre = PluginHelper.GetFieldByName(upload_fields, "Job Cost Centre").Value;
            string job_cost_type = PluginHelper.GetFieldByName(upload_fields, "Job Cost Type").Value;
            string job_cost_code = PluginHelper.GetFieldByName(upload_fields, "Job Cost Code").Value;
            string job_description = PluginHelper.GetFieldByName(upload_fields, "Job Description").Value;
            string job_expense_amount = PluginHelper.GetFieldByName(upload_fields, "Job Expense Amount").Value;
            string job_gst_code = PluginHelper.GetFieldByName(upload_fields, "Job GST Code").Value;

            // Create VoucherHeader

            upload_status.SetStatus("UploadDocument(): Creating voucher header", 10);

            // decimal.Parse uses the current culture and throws on a null, empty or non-numeric
            // taxable amount. An amount equal to zero selects the config's GST-free code, and any
            // other value selects the GST-inclusive code. For example, "0.00" parses to 0 and
            // picks GstFreeCode, while "150.00" picks GstIncCode. The rate comes from
            // Session.Config, not from the profile read above.
            decimal gst_percent = _connection.Session.Config.GetGstRate(decimal.Parse(taxable_amount) == decimal.Zero ? _connection.Session.Config.GstFreeCode : _connection.Session.Config.GstIncCode);

            // Copies the mapped strings one to one. GstPercent is the only value computed here,
            // and the expense line lists are set afterwards only when their XPath fields are
            // filled.
            var voucherHeader = new VoucherHeader
            {
                BatchId = batch_id,
                VendorCode = vendor_code,
                InvNo = inv_no.ToUpper(),
                Desc1 = desc1,
                Desc2 = desc2,
                VchDate = vch_date,
                InvDate = inv_date,
                InvRecDate = inv_rec_date,
                NetTotal = net_total,
                GrossTotal = gross_total,
                TaxTotal = tax_total,
                TaxableAmount = taxable_amount,
                TaxFreeAmount = tax_free_amount,
                InvStatus = invoice_status,
                GstPercent = gst_percent,
                PoNumber = purchase_order_number,
                ETSCode = ets_code,
                ETSAmount = ets_amount,
                ETSDescription = ets_description,
                ETSDescription2 = ets_description_2,
                ETSPerson = ets_person,
                FormatType = format_type,
                GLAccount = gl_account,
                GLComment1 = gl_comment1,
                GLComment2 = gl_comment2,
                GLExpenseAmount = gl_expense_amount,
                GLGSTCode = gl_gst_code,
                JobNumber = job_number,
                JobSection = job_section,
                JobDepartment = job_department,
                JobCostCentre = job_cost_centre,
                JobCostType = job_cost_type,
                JobCostCode = job_cost_code,
                JobDescription = job_description,
                JobExpenseAmount = job_expense_amount,
                JobGSTCode = job_gst_code,
                DocComment = doc_comment
            };

            // An empty PO "XML Record" value means no PO lines are read, and PoExpenseLines keeps
            // whatever the new header holds.
            string po_expense_record_xpath = PluginHelper.GetFieldByName(upload_fields, "PO Expenses - XML Record").Value;

            if (!string.IsNullOrEmpty(po_expense_record_xpath))
            {
                // index_file_path is loaded as XML, and each node the XPath selects becomes one
                // POExpenseLine.
                voucherHeader.PoExpenseLines = ReadPOExpenseLinesFromXml(index_file_path, po_expense_record_xpath, upload_fields);
            }

            // GL lines follow the same rule independently of the PO lines, so both, either or
            // neither list may be filled.
            string gl_expenses_record_xpath = PluginHelper.GetFieldByName(upload_fields, GL_EXPENSES_XML_RECORD).Value;

            if (!string.IsNullOrEmpty(gl_expenses_record_xpath))
            {
                voucherHeader.GLExpenseLines = ReadGLExpenseLinesFromXml(index_file_path, gl_expenses_record_xpath, upload_fields);
            }

            // Create LanlaRioOutput object

            var BCOutput = new LanlaRioOutput(_connection.Session);

            // Perform upload to LanlaRio using the method as defined by UploadUsesApi - 24JUN2022
            upload_status.SetStatus("UploadDocument(): Executing LanlaRio upload", 30);
            // ExecuteUpload receives the header, the API-or-file choice, the attach flag, the
            // document and output paths, and the Invoice Distributions text, which is passed
            // separately rather than on the header.
            if (!BCOutput.ExecuteUpload(voucherHeader, uploadUsesApi, uploadAttachDocument, document_path, uploadOutputPath, invoice_distributions))
            {
                // Returns without a further status update, so the last status shown is the 30
                // step.
                return false;
            }

            upload_status.SetStatus("UploadDocument(): Upload complete", 100);

            return true;
        }

        /// <summary>
        /// Loads the index file, selects record nodes with record_xpath, and builds one
        /// POExpenseLine per node in document order. For each record, every field whose name starts
        /// with "PO Expenses - " and whose value is non-empty has that value evaluated as an XPath
        /// relative to the record. The "XML Record" field passes this test too: its XPath is
        /// evaluated and logged, but no case matches it, so nothing is stored. A record XPath that
        /// selects nothing yields an empty list.
        /// </summary>
        private static IList<POExpenseLine> ReadPOExpenseLinesFromXml(string xml_file, string record_xpath, UploadTargetField[] upload_fields)
        {
            // The logger is reached through the Connection type itself, which lets this static
            // reader log without an instance.
            Connection.Logger.LogInfoNormal($"Reading XML file '{xml_file}' for PO Expense lines");

            var xmlDocument = new XmlDocument();
            // With no resolver, loading does not fetch external resources such as DTDs or entities
            // the file refers to.
            xmlDocument.XmlResolver = null;
            // A missing file or malformed XML throws here, and the exception leaves UploadDocument
            // uncaught.
            xmlDocument.Load(xml_file);

            Connection.Logger.LogInfoNormal($"Selecting records using xpath '{record_xpath}'");

            // record_xpath is evaluated from the document node, and an invalid expression throws
            // XPathException.
            var records = xmlDocument.SelectNodes(record_xpath);

            Connection.Logger.LogInfoNormal($"Found {records.Count} records");

            var result = new List<POExpenseLine>();

            foreach (XmlNode record in records)
            {
                // Using result.Count + 1 before the Add gives a 1-based line number.
                Connection.Logger.LogInfoNormal($"Reading line #{result.Count + 1}");

                var expenseLine = new POExpenseLine();
                // The line is added before it is filled. The list holds the same object, so later
                // assignments still show in the result.
                result.Add(expenseLine);

                foreach (var field in upload_fields)
                {
                    // Fields with empty values are skipped, so any unmapped property stays null on
                    // the line.
                    if (field.FieldName.StartsWith("PO Expenses - ") && !string.IsNullOrEmpty(field.Value))
                    {
                        string xpath = field.Value;

                        Connection.Logger.LogInfoNormal($"Reading value using xpath '{xpath}'");

                        // The XPath is relative to the record, so "Amount" against
                        // <Line><Amount>12.50</Amount></Line> gives "12.50". InnerText joins all
                        // descendant text, and a miss gives null through the ?. operator.
                        string value = record.SelectSingleNode(xpath)?.InnerText;

                        Connection.Logger.LogInfoNormal($"Value = '{value}'");

                        // Maps the field name to the line property, and names without a case are
                        // ignored. These string labels must match the constructor's field names
                        // exactly.
                        switch (field.FieldName)
                        {
                            case "PO Expenses - Amount":
                                expenseLine.Amount = value;
                                break;
                            case "PO Expenses - ETS Amount":
                                expenseLine.ETSAmount = value;
                                break;
                            case "PO Expenses - ETS Code":
                                expenseLine.ETSCode = value;
                                break;
                            case "PO Expenses - ETS Description":
                                expenseLine.ETSDescription = value;
                                break;
                            case "PO Expenses - ETS Description 2":
                                expenseLine.ETSDescription2 = value;
                                break;
                            case "PO Expenses - ETS Person":
                                expenseLine.ETSPerson = value;
                                break;
                            case "PO Expenses - GST Code":
                                expenseLine.GstCode = value;
                                break;
                            case "PO Expenses - Purchase Order Number":
                                expenseLine.PurchaseOrderNumber = value;
                                break;
                        }
                    }
                }
            }

            // Empty when record_xpath matched no nodes.
            return result;
        }

        /// <summary>
        /// Follows the same procedure as the PO reader, but for GL lines and using the
        /// GL_EXPENSES_* constants. Here the XML Record field is excluded up front, so only the
        /// account, comment, amount and GST code XPaths are evaluated per record.
        /// </summary>
        private static IList<GLExpenseLine> ReadGLExpenseLinesFromXml(string xml_file, string record_xpath, UploadTargetField[] upload_fields)
        {
            Connection.Logger.LogInfoNormal($"Reading XML file '{xml_file}' for GL Expense lines");

            var xmlDocument = new XmlDocument();
            xmlDocument.XmlResolver = null;
            xmlDocument.Load(xml_file);

            Connection.Logger.LogInfoNormal($"Selecting records using xpath '{record_xpath}'");

            var records = xmlDocument.SelectNodes(record_xpath);

            Connection.Logger.LogInfoNormal($"Found {records.Count} records");

            var result = new List<GLExpenseLine>();

            foreach (XmlNode record in records)
            {
                int lineNumber = result.Count + 1;

                Connection.Logger.LogInfoNormal($"Reading line #{lineNumber}");

                var expenseLine = new GLExpenseLine();
                result.Add(expenseLine);

                foreach (var field in upload_fields)
                {
                    // Three tests apply: the GL prefix, a non-empty XPath, and not the record
                    // selector itself.
                    if (field.FieldName.StartsWith(GL_EXPENSES_PREFIX) && !string.IsNullOrEmpty(field.Value) && !field.FieldName.Equals(GL_EXPENSES_XML_RECORD))
                    {
                        string xpath = field.Value;

                        Connection.Logger.LogInfoNormal($"Reading value using xpath '{xpath}'");

                        // A miss leaves the value null and the property unset; a match yields the
                        // node's concatenated text.
                        string value = record.SelectSingleNode(xpath)?.InnerText;

                        Connection.Logger.LogInfoNormal($"Value = '{value}'");

                        // The case labels are the same constants used for the field names, so the
                        // two cannot drift apart.
                        switch (field.FieldName)
                        {
                            case GL_EXPENSES_ACCOUNT:
                                expenseLine.Account = value;
                                break;
                            case GL_EXPENSES_COMMENT1:
                                expenseLine.Comment1 = value;
                                break;
                            case GL_EXPENSES_COMMENT2:
                                expenseLine.Comment2 = value;
                                break;
                            case GL_EXPENSES_EXPENSE_AMOUNT:
                                expenseLine.ExpenseAmount = value;
                                break;
                            case GL_EXPENSES_GST_CODE:
                                expenseLine.GstCode = value;
                                break;
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Returning false declines entry of arbitrary field names, whatever the parameters hold.
        /// </summary>
        public bool AllowArbitraryFieldNameEntry(ref UserConfigurableParameter[] upload_parameters)
        {
            return false;
        }

        /// <summary>
        /// Leaves field_value and both arrays untouched and returns 0.
        /// </summary>
        public int BrowseStaticFieldValue(string field_name, ref string field_value, ref UserConfigurableParameter[] upload_parameters, ref UploadTargetField[] upload_fields)
        {
            //In this example, do nothing
            return 0;
        }

        /// <summary>
        /// Leaves value_out unchanged and returns 0.
        /// </summary>
        public int EditCustomParameter(string parameter_id, ref UserConfigurableParameter[] upload_parameters, ref string value_out)
        {
            //In this example, do nothing
            return 0;
        }

        /// <summary>
        /// Hands out the stored array itself and returns 1, so changes made through it are visible
        /// to later calls.
        /// </summary>
        public int GetBuiltinUploadFields(ref UploadTargetField[] upload_fields)
        {
            upload_fields = _builtinFields;
            return 1;
        }

        /// <summary>
        /// Adds no custom fields: custom_fields is not assigned, and the result is 0.
        /// </summary>
        public int GetCustomUploadFields(ref UploadTargetField[] upload_fields, ref UserConfigurableParameter[] upload_parameters, ref UploadTargetField[] custom_fields)
        {
            return 0;
        }

        /// <summary>
        /// Gives out the shared six-entry type list and returns 1.
        /// </summary>
        public int GetUploadFieldTypes(ref string[] upload_field_types)
        {
            upload_field_types = _fieldTypes;
            return 1;
        }

        /// <summary>
        /// Returns the array built in the constructor, the same instance on every read.
        /// </summary>
        public UserConfigurableParameter[] UploadParameters
        {
            get
            {
                return this._uploadParameters;
            }
        }
    }
}

using PriraTor;
using ValsaRo.PriratorPluginUtils;
using ValsaRo.Library.Models;
using ValsaRo.Properties;
using static ValsaRo.Plugin.Connection;
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using System.IO;


/// <summary>
/// LanlaRio Output Library
/// </summary>
namespace ValsaRo.Library
{
    /// <summary>
    /// LanlaRio Output class that is responsible for generating the Xml output to LanlaRio.
    /// </summary>
    public class LanlaRioOutput
    {
        private BcSession _session;
        private decimal _gstRate;
        private string _gstCalcOption;
        private string _errMsg = "";



        /// <summary>
        /// GST rate and calculation option are copied from the session config here, so later
        /// changes to that config are not seen through these fields.
        /// </summary>
        public LanlaRioOutput(BcSession session) 
        {
            _session = session;
            _gstRate = session.Config.GstRate;
            _gstCalcOption = session.Config.GstCalcOption;
        }

        /// <summary>
        /// The Factory method can be used to generate and save the xml file.
        /// </summary>
        /// <param name="voucher_header_data">VoucherHeader object with all relevant data to generate xml</param>
        /// <param name="use_api">Determines whether the API to upload data to B&C or save to location</param>
        /// <param name="attach_doc">Determines whether to attach a document</param>
        /// <param name="document_path">The path to the document. If no doc is attached, then it will be an empty string.</param>
        /// <param name="output_directory">The directory to export the Xml to or the location of the shared folder if the API is not used</param>
        /// <param name="distributions">The Json string representing the Po, GL or Job Distributions</param>
        public bool ExecuteUpload(VoucherHeader voucher_header_data, bool use_api, bool attach_doc, string document_path, string output_directory, string distributions)
        {
            // Only the source extension is kept; the name itself is rebuilt from vendor code and
            // invoice number.
            var filename = System.IO.Path.GetFileName(document_path);
            filename = GetDefaultFilename(voucher_header_data, filename);
            // generate 2 unique file paths, API does not like having the digit in the filename
            Tuple<string, string> filenames = GetUniqueFilenames(output_directory, filename);
            var uniqueDocFilepath = Path.Combine(output_directory, filenames.Item1);
            var uniqueXmlFilepath = Path.Combine(output_directory,  filenames.Item2);

            // The XML is built before any file is copied, so a failure while building leaves
            // nothing behind in the output folder.
            XDocument xml = GenerateInvoiceXml(voucher_header_data, distributions); // create xml

            if (attach_doc)
            {
                Logger.LogInfoNormal("Copying document file " + document_path + " to " + uniqueDocFilepath);
                // File.Copy does not overwrite, so it throws if another process creates the name
                // after the uniqueness check.
                File.Copy(document_path, uniqueDocFilepath);

                // Adding a hack to force the API to copy the doc. It is dependent on the modified date.
                File.SetLastWriteTime(uniqueDocFilepath, DateTime.Now);

                // The upload references the document by full path, while the saved XML holds only
                // the file name, resolved beside it in the shared folder.
                if (use_api)
                {
                    xml.Root.Element("VCHHDRA").Add(CreateDocImageXmlElement(uniqueDocFilepath, voucher_header_data.DocComment)); // insert doc into xml

                    Logger.LogInfoNormal("Uploading XML data to API"); // upload via API
                    // A false result is turned into an exception carrying the message the session
                    // filled in; the copied document stays in the folder.
                    var result = _session.UploadXmlString(xml.ToString(), ref _errMsg);
                    if (result == false)
                    {
                        throw new Exception(_errMsg);
                    }
                }
                else
                {
                    xml.Root.Element("VCHHDRA").Add(CreateDocImageXmlElement(Path.GetFileName(uniqueDocFilepath), voucher_header_data.DocComment)); // insert doc into xml
                    
                    Logger.LogInfoNormal("Saving XML data to " + uniqueXmlFilepath);
                    xml.Save(uniqueXmlFilepath); // save xml to shared location
                }

                // Returns true only on success; every failure leaves by an exception instead.
                return true;
            }


            // Without a document no APIDOCA element is added and no document file is written.
            if (use_api)
            {
                Logger.LogInfoNormal("Uploading XML data to API");
                var result = _session.UploadXmlString(xml.ToString(), ref _errMsg);
                if (result == false)
                {
                    throw new Exception(_errMsg);
                }
            }
            else
            {
                Logger.LogInfoNormal("Saving XML data to " + uniqueXmlFilepath);
                xml.Save(uniqueXmlFilepath); // save xml to shared location
            }
            return true;
        }

        /// <summary>
        /// Generates a complete XML document with document and invoice data
        /// </summary>
        /// <param name="voucher_header_data">VoucherHeader object with all relevant data</param>
        /// <param name="distributions">The Po, GL or Job Distributions</param>
        private XDocument GenerateInvoiceXml(VoucherHeader voucher_header_data, string distributions)
        {
            Logger.LogInfoDetail("GenerateInvoiceXml(): Generating Xml");
            XDocument xmlDocument = CreateBaseInvoiceXmlDocument();
            XElement voucherHeader = CreateVoucherHeaderXmlElement(voucher_header_data);

            // append PO, Job or GL Distributions
            var distributionsList = GetInvoiceDistributions(voucher_header_data, distributions);
            foreach (var line in distributionsList)
            {
                voucherHeader.Add(line);
            }

            xmlDocument.Element("LANLARIO_DATA_IMPORT").Add(voucherHeader);

            return xmlDocument;
        }

        /// <summary>
        /// Returns the list of XML elements of the PO, GL or Job distribution lines of the voucher
        /// </summary>
        /// <param name="voucher_header">The VoucherHeader object</param>
        /// <param name="xml">The Po, GL or Job Distributions</param>
        private List<XElement> GetInvoiceDistributions(VoucherHeader voucher_header, string xml)
        {
            Logger.LogInfoDetail("GetInvoiceDistributions(): Parsing distributions json");
            
            List<System.Xml.Linq.XElement> invoiceDetails = new List<System.Xml.Linq.XElement>();
            // Multi-line lists take priority over the single header values; for PO and GL, empty
            // lists and empty header values both yield no lines.
            if (voucher_header.FormatType == "PO")                      // If a PO is supplied
            {

                // multi lines
                if (voucher_header.PoExpenseLines != null && voucher_header.PoExpenseLines.Count > 0) 
                {
                    foreach (var register_line in voucher_header.PoExpenseLines)
                    {
                        
                        var invoiceElement = this.CreatePoXmlElement(
                             register_line.PurchaseOrderNumber,
                             register_line.Amount,
                             register_line.GstCode,
                        register_line.ETSCode, register_line.ETSAmount, register_line.ETSDescription, register_line.ETSDescription2, register_line.ETSPerson);

                        invoiceDetails.Add(invoiceElement);
                    }
                }
                // single line
                else if (!string.IsNullOrEmpty(voucher_header.PoNumber))
                {
                    Logger.LogInfoDetail("GetInvoiceDistributions(): PO number is supplied in voucher header");
                    // if bc calc method is line then split taxable and tax free amounts
                    if (_session.Config.GstCalcOption == "L")
                    {
                        // check if there is a taxable amount
                        if (voucher_header.TaxableAmount != "0.00")
                        {
                            invoiceDetails.Add(this.CreatePoXmlElement(
                               voucher_header.PoNumber,
                               voucher_header.TaxableAmount,
                               _session.Config.GstIncCode,
                               voucher_header.ETSCode, voucher_header.ETSAmount, voucher_header.ETSDescription, voucher_header.ETSDescription2, voucher_header.ETSPerson));
                        }
                        // check if there are tax free lines
                        if (voucher_header.TaxFreeAmount != "0.00")
                        {
                            invoiceDetails.Add(this.CreatePoXmlElement(
                               voucher_header.PoNumber,
                               voucher_header.TaxFreeAmount,
                               _session.Config.GstFreeCode,
                               voucher_header.ETSCode, voucher_header.ETSAmount, voucher_header.ETSDescription, voucher_header.ETSDescription2, voucher_header.ETSPerson));
                        }

                    }
                    else // otherwise a single line for the net total
                    {
                        // Under any other option a single net-total line is written, coded free
                        // only when the taxable amount is exactly "0.00".
                        var gstCode = _session.Config.GstIncCode;

                        // use the tax free code when there is no taxable amount
                        if (voucher_header.TaxableAmount != "0.00")
                        {
                            gstCode = _session.Config.GstIncCode;
                        }
                        else
                        {
                            gstCode = _session.Config.GstFreeCode;
                        }

                        invoiceDetails.Add(this.CreatePoXmlElement(
                             voucher_header.PoNumber,
                             voucher_header.NetTotal,
                             gstCode,
                             voucher_header.ETSCode, voucher_header.ETSAmount, voucher_header.ETSDescription, voucher_header.ETSDescription2, voucher_header.ETSPerson));
                    }
                }
            }
            else if (voucher_header.FormatType == "GL") // if a GL account is supplied
            {
                // multi lines
                if (voucher_header.GLExpenseLines != null && voucher_header.GLExpenseLines.Count > 0)
                {

                    foreach (var register_line in voucher_header.GLExpenseLines)
                    {
                        var invoiceElement = this.CreateGlXmlElement(
                            register_line.Account,
                            register_line.ExpenseAmount, 
                            register_line.GstCode,
                            register_line.Comment1, 
                            register_line.Comment2);

                        invoiceDetails.Add(invoiceElement);
                    }
                }
                // single line
                else if (!string.IsNullOrEmpty(voucher_header.GLAccount))
                {
                    Logger.LogInfoDetail("GetInvoiceDistributions(): GL Account");
                    // if bc calc method is line then split taxable and tax free amounts
                    if (_session.Config.GstCalcOption == "L")
                    {
                        // check if there is a taxable amount
                        if (voucher_header.TaxableAmount != "0.00")
                        {
                            invoiceDetails.Add(this.CreateGlXmlElement(
                               voucher_header.GLAccount,
                               voucher_header.TaxableAmount,
                               _session.Config.GstIncCode,
                               voucher_header.GLComment1, voucher_header.GLComment2));
                        }
                        // check if there are tax free lines
                        if (voucher_header.TaxFreeAmount != "0.00")
                        {
                            invoiceDetails.Add(this.CreateGlXmlElement(
                               voucher_header.GLAccount,
                               voucher_header.TaxFreeAmount,
                               _session.Config.GstFreeCode,
                               voucher_header.GLComment1, voucher_header.GLComment2));
                        }

                    }
                    else // otherwise a single line for the net total
                    {
                        var gstCode = _session.Config.GstIncCode;

                        // use the tax free code when there is no taxable amount
                        if (voucher_header.TaxableAmount != "0.00")
                        {
                            gstCode = _session.Config.GstIncCode;
                        }
                        else
                        {
                            gstCode = _session.Config.GstFreeCode;
                        }

                        invoiceDetails.Add(this.CreateGlXmlElement(
                             voucher_header.GLAccount,
                             voucher_header.NetTotal,
                             gstCode,
                             voucher_header.GLComment1, voucher_header.GLComment2));
                    }
                }
            }
            else if (!string.IsNullOrEmpty(voucher_header.JobNumber))  // job number is supplied
            {
                Logger.LogInfoDetail("GetInvoiceDistributions(): Job Number is supplied");
                // if bc calc method is line then split taxable and tax free amounts
                if (_session.Config.GstCalcOption == "L")
                {
                    // check if there is a taxable amount
                    if (voucher_header.TaxableAmount != "0.00")
                    {
                        invoiceDetails.Add(this.CreateJobXmlElement(
                           voucher_header.JobNumber,
                           voucher_header.TaxableAmount,
                           _session.Config.GstIncCode,
                           voucher_header.JobSection, voucher_header.JobDepartment, voucher_header.JobCostCentre, voucher_header.JobCostType, voucher_header.JobCostCode, voucher_header.JobDescription,
                           voucher_header.ETSCode, voucher_header.ETSAmount, voucher_header.ETSDescription, voucher_header.ETSDescription2, voucher_header.ETSPerson));
                    }
                    // check if there are tax free lines
                    if (voucher_header.TaxFreeAmount != "0.00")
                    {
                        invoiceDetails.Add(this.CreateJobXmlElement(
                           voucher_header.JobNumber,
                           voucher_header.TaxFreeAmount,
                           _session.Config.GstFreeCode,
                           voucher_header.JobSection, voucher_header.JobDepartment, voucher_header.JobCostCentre, voucher_header.JobCostType, voucher_header.JobCostCode, voucher_header.JobDescription,
                           voucher_header.ETSCode, voucher_header.ETSAmount, voucher_header.ETSDescription, voucher_header.ETSDescription2, voucher_header.ETSPerson));
                    }

                }
                else // otherwise a single line for the net total
                {
                    var gstCode = _session.Config.GstIncCode;

                    // use the tax free code when there is no taxable amount
                    if (voucher_header.TaxableAmount != "0.00")
                    {
                        gstCode = _session.Config.GstIncCode;
                    }
                    else
                    {
                        gstCode = _session.Config.GstFreeCode;
                    }

                    invoiceDetails.Add(this.CreateJobXmlElement(
                         voucher_header.JobNumber,
                         voucher_header.NetTotal,
                         gstCode ,
                         voucher_header.JobSection, voucher_header.JobDepartment, voucher_header.JobCostCentre, voucher_header.JobCostType, voucher_header.JobCostCode, voucher_header.JobDescription,
                         voucher_header.ETSCode, voucher_header.ETSAmount, voucher_header.ETSDescription, voucher_header.ETSDescription2, voucher_header.ETSPerson));
                }
            }

            return invoiceDetails;
        }

        /// <summary>
        /// Creates the base XML document structure
        /// </summary>
        /// <returns>The base XML document structure for LanlaRio</returns>
        private XDocument CreateBaseInvoiceXmlDocument()
        {
            var document = new XDocument();
            var root = new XElement("LANLARIO_DATA_IMPORT");
            root.Add(new XAttribute("import_type", "AP"));
            document.Add(root);
            return document;
        }

        /// <summary>
        /// Creates the element for the voucher header
        /// </summary>
        /// <param name="voucher_header_data">VoucherHeader object with all the relevant data</param>
        /// <returns>The element for VoucherHeader node</returns>
        private XElement CreateVoucherHeaderXmlElement(VoucherHeader voucher_header_data)
        {
            var voucherHeader = new XElement("VCHHDRA");
            voucherHeader.Add(new XElement("VH_BATCHID", voucher_header_data.BatchId));
            voucherHeader.Add(new XElement("VH_VENNO", voucher_header_data.VendorCode));
            voucherHeader.Add(new XElement("VH_INVNO", voucher_header_data.InvNo));
            voucherHeader.Add(new XElement("VH_VCHDTE", voucher_header_data.VchDate));
            voucherHeader.Add(new XElement("VH_INVDTE", voucher_header_data.InvDate));
            voucherHeader.Add(new XElement("VH_RECDTE", voucher_header_data.InvRecDate));
            voucherHeader.Add(new XElement("VH_INVAMT", voucher_header_data.NetTotal));
            voucherHeader.Add(new XElement("VH_DESC1", voucher_header_data.Desc1));
            voucherHeader.Add(new XElement("VH_DESC2", voucher_header_data.Desc2));
            // Status and PO number are written only for PO vouchers, and each at its own fixed
            // place in the element order.
            if (voucher_header_data.FormatType == "PO")
            {
                voucherHeader.Add(new XElement("VH_STATUS", voucher_header_data.InvStatus));
            }
            voucherHeader.Add(new XElement("VH_GST_AMT", voucher_header_data.TaxTotal));
            voucherHeader.Add(new XElement("VH_GST_PCT", voucher_header_data.GstPercent));
            voucherHeader.Add(new XElement("VH_GST_TXBL_INV", voucher_header_data.TaxableAmount));
            voucherHeader.Add(new XElement("VH_GST_FREE_INV", voucher_header_data.TaxFreeAmount));
            voucherHeader.Add(new XElement("VH_GST_TOTL_INV", voucher_header_data.GrossTotal));
            if (voucher_header_data.FormatType == "PO")
            {
                voucherHeader.Add(new XElement("VH_PONUM", voucher_header_data.PoNumber));
            }
            return voucherHeader;
        }

        /// <summary>
        /// Creates the element for the voucher line with purchase order data
        /// </summary>
        /// <param name="po_number">PO number</param>
        /// <param name="taxable_amount">Taxable total</param>
        /// <param name="gst_code">Gst Code for the element</param>
        /// <param name="ets_code">ETS Code</param>
        /// <param name="ets_amount">ETS amount</param>
        /// <param name="ets_desc">ETS description</param>
        /// <param name="ets_desc2">ETS description 2</param>
        /// <param name="ets_pers">ETS person</param>
        /// <returns>The element for the voucher line with PO data</returns>
        private XElement CreatePoXmlElement(string po_number, string taxable_amount, string gst_code, string ets_code, string ets_amount, string ets_desc, string ets_desc2, string ets_pers)
        {
            Logger.LogInfoDetail("CreatePoXmlElement(): Creating element");
            // The same amount is written to both the amount and the unit cost fields.
            XElement voucherLine = new XElement("VCHLINC");
            voucherLine.Add(new XElement("VCLC_PONUM", po_number));
            voucherLine.Add(new XElement("VCLC_AMOUNT", taxable_amount));
            voucherLine.Add(new XElement("VCLC_UCOST", taxable_amount));
            voucherLine.Add(new XElement("VCLC_GSTCDE", gst_code));
            voucherLine.Add(new XElement("VCLC_ETSCODE", ets_code));
            voucherLine.Add(new XElement("VCLC_ETSAMOUNT", ets_amount));
            voucherLine.Add(new XElement("VCLC_ETSDESC", ets_desc));
            voucherLine.Add(new XElement("VCLC_ETSDESC2", ets_desc2));
            voucherLine.Add(new XElement("VCLC_ETSPERS", ets_pers));
            return voucherLine;
        }

        /// <summary>
        /// Creates the element for the voucher line with GL Account data
        /// </summary>
        /// <param name="gl_account">GL Account</param>
        /// <param name="taxable_amount">Taxable total</param>
        /// <param name="gst_code">Gst Code for the element</param>
        /// <param name="comment">First line comment</param>
        /// <param name="comment2">Second line comment</param>
        /// <returns>The element for the voucher line with GL Account data</returns>
        private XElement CreateGlXmlElement(string gl_account, string taxable_amount, string gst_code, string comment, string comment2)
        {
            Logger.LogInfoDetail("CreateGlXmlElement(): Creating element");
            XElement voucherLine = new XElement("VCHLINA");
            voucherLine.Add(new XElement("VCLA_ACCOUNT", gl_account));
            voucherLine.Add(new XElement("VCLA_AMOUNT", taxable_amount));
            voucherLine.Add(new XElement("VCLA_GSTCDE", gst_code));
            // Empty comments are left out entirely rather than written as empty elements.
            if (!string.IsNullOrEmpty(comment))
            {
                voucherLine.Add(new XElement("VCLA_COMMENT", comment));
            }
            if (!string.IsNullOrEmpty(comment2))
            {
                voucherLine.Add(new XElement("VCLA_COMMENT2", comment2));
            }
            
            return voucherLine;
        }

        /// <summary>
        /// Creates the element for the voucher line with Job data
        /// </summary>
        /// <param name="job_number">Job Number</param>
        /// <param name="taxable_amount">Taxable total</param>
        /// <param name="gst_code">Gst Code for the element</param>
        /// <returns>The element for the voucher line with Job data</returns>
        private XElement CreateJobXmlElement(string job_number, string taxable_amount, string gst_code, string job_section, string job_department, string job_cost_centre, string job_cost_type, string job_cost_code, string job_description, string ets_code, string ets_amount, string ets_desc, string ets_desc2, string ets_pers)
        {
            Logger.LogInfoDetail("CreateJobXmlElement(): Creating element");
            XElement voucherLineOne = new XElement("VCHLINB");
            voucherLineOne.Add(new XElement("VCLB_JOBNUM", job_number));
            voucherLineOne.Add(new XElement("VCLB_AMOUNT", taxable_amount));
            voucherLineOne.Add(new XElement("VCLB_GSTCDE", gst_code));
            voucherLineOne.Add(new XElement("VCLB_SECTION", job_section));
            voucherLineOne.Add(new XElement("VCLB_DEPT", job_department));
            voucherLineOne.Add(new XElement("VCLB_CSTCTR", job_cost_centre));
            voucherLineOne.Add(new XElement("VCLB_CSTTYP", job_cost_type));
            voucherLineOne.Add(new XElement("VCLB_CODE", job_cost_code));
            voucherLineOne.Add(new XElement("VCLB_DESCR", job_description));
            voucherLineOne.Add(new XElement("VCLB_ETSCODE", ets_code));
            voucherLineOne.Add(new XElement("VCLB_ETSAMOUNT", ets_amount));
            voucherLineOne.Add(new XElement("VCLB_ETSDESC", ets_desc));
            voucherLineOne.Add(new XElement("VCLB_ETSDESC2", ets_desc2));
            voucherLineOne.Add(new XElement("VCLB_ETSPERS", ets_pers));
            return voucherLineOne;
        }

        /// <summary>
        /// Creates the element for the image (if available) associated to the invoice
        /// </summary>
        /// <param name="doc_path">Created when the document is copied to a shared network drive</param>
        /// <param name="doc_comment">Doc comment that will be stored in the API doc comments field</param>
        /// <returns>The element for the image</returns>
        private XElement CreateDocImageXmlElement(string doc_path, string doc_comment)
        {
            Logger.LogInfoDetail("CreateDocImageXmlElement(): Creating element");
            XElement doc_image = new XElement("APIDOCA");
            doc_image.Add(new XElement("DOCUMENT", doc_path));

            doc_image.Add(new XElement("APIDA_COMMENT", doc_comment));
            return doc_image;
        }

        /// <summary>
        /// Creates a default filename for the scanned doc based on the voucher header data
        /// </summary>
        /// <param name="voucher_header_data">VoucherHeader object with all relevant data</param>
        /// <param name="filename">The original filename of the doc associated to the invoice</param>
        /// <returns>The generated filename</returns>
        private string GetDefaultFilename(VoucherHeader voucher_header_data, string filename)
        {
            var ext = Path.GetExtension(filename);
            // The name is "{VendorCode}_{InvNo}{ext}", sanitised, e.g. vendor V001 with invoice 55
            // and .pdf gives V001_55.pdf.
            filename = CommonFunctions.SanitizeFileName(string.Format("{0}_{1}{2}", voucher_header_data.VendorCode, voucher_header_data.InvNo, ext));
            return filename;
        }

        /// <summary>
        /// Numbers accumulate on the base name, e.g. a(1) then a(1)(2), because each pass renames
        /// the current, already numbered name.
        /// </summary>
        private string GetUniqueFilename(string filepath)
        {
            var dirPath = Path.GetDirectoryName(filepath);
            int count = 1;
            // When the path is rooted, Path.Combine returns it unchanged, so the check tests the
            // full path.
            while (File.Exists(Path.Combine(dirPath, filepath)))
            {
                filepath = Path.Combine(dirPath,
                    Path.GetFileNameWithoutExtension(filepath)
                    + "(" + count.ToString() + ")"
                    + Path.GetExtension(filepath));
                count++;
            }
            return filepath;
        }

        /// <summary>
        /// Generates a unique filename for the document and xml files
        /// </summary>
        private Tuple<string, string> GetUniqueFilenames(string directory, string filename)
        {
            int count = 1;
            string doc_filename = filename;
            string xml_filename = Path.ChangeExtension(filename, "xml");
            string base_name = Path.GetFileNameWithoutExtension(filename);
            string doc_extension = Path.GetExtension(filename);
            
            // while one of the files exists
            while (File.Exists(Path.Combine(directory, doc_filename)) || File.Exists(Path.Combine(directory, xml_filename)))
            {
                doc_filename = base_name
                    + "(" + count.ToString() + ")"
                    + doc_extension;

                // The numbered document name is reused with the XML extension, so numbering is
                // shared, e.g. a(2).pdf and a(2).xml.
                xml_filename = Path.ChangeExtension(doc_filename, Path.GetExtension(xml_filename));
                count++;
            }

            return new Tuple<string, string>(doc_filename, xml_filename);
        }

    }
}

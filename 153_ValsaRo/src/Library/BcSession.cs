/*
 * Wraps one ODBC connection to an accounting database and, when the connection profile carries an
 * API host, port, user and password, a logged-in session on a remote import API. The constructor
 * opens ODBC, then connects and logs in to the API, and only then builds the session
 * configuration. Reads go through GetOdbcDataTable or its async twin. Both bind positional
 * parameters and run the command, and on an OdbcException they refresh both connections and rerun
 * it under one retry counter that the two paths share. Invoice, purchase order and voucher date
 * validation combine such queries with Config values, while Search builds a filtered SELECT from a
 * model's search and filter properties. XML uploads reuse the ticket from login, and Dispose
 * closes ODBC and disconnects the API.
 */
using LanlaRio;
using ValsaRo.Library.Enums;
using ValsaRo.Library.Exceptions;
using ValsaRo.Library.Interfaces;
using ValsaRo.Library.Models;
using static ValsaRo.Plugin.Connection;
using ValsaRo.Properties;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.Odbc;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace ValsaRo.Library
{
    /// <summary>
    /// Holds one session's connections and their state; the owner disposes it to close ODBC and
    /// disconnect the API.
    /// </summary>
    public class BcSession : IDisposable
    {
        /// <summary>
        /// Created lazily by OdbcConnect and kept for the session's life; refreshes close and
        /// reopen this same instance, so commands already holding it stay bound to it.
        /// </summary>
        private OdbcConnection _odbcConn;
        /// <summary>
        /// Built once in the constructor from the profile's DSN and company, in the form
        /// DSN=x;DBQ=y;.
        /// </summary>
        private string _odbcConnString;
        private BsnWeb _apiConn;
        /// <summary>
        /// Filled by ApiLogin through a ref argument and passed to logout and both upload methods,
        /// so uploads depend on a successful login.
        /// </summary>
        private Xf_authticket _authTicket;
        /// <summary>
        /// True only when the profile has a non-empty API host, a nonzero port, and a non-empty
        /// user and password; it gates every API step in Connect, RefreshConnections and the upload
        /// methods.
        /// </summary>
        private bool _useApi;
        /// <summary>
        /// Set by ApiConnect and cleared by ApiDisconnect even when the disconnect fails;
        /// ApiDisconnect returns early while it is false.
        /// </summary>
        private bool _apiConnected;
        /// <summary>
        /// Lets ApiLogout return at once when not logged in, and tells ApiDisconnect whether to log
        /// out first.
        /// </summary>
        private bool _apiLoggedIn;
        private string _computerName;
        private string _computerIp;
        private int _apiSessId;
        private int _apiConnectId;
        /// <summary>
        /// Last return code from an API login or logout call, where 0 means success.
        /// </summary>
        private int _result;
        /// <summary>
        /// Counts reruns after an OdbcException; the sync and async readers share it.
        /// </summary>
        private int _retryAttempts;
        /// <summary>
        /// Holds the message from the last failed connect, disconnect, login or logout step;
        /// Connect and RefreshConnections put it into the SessionException they throw.
        /// </summary>
        private string _errTxt = String.Empty;
        /// <summary>
        /// This field and the next are filled by the login call through ref arguments.
        /// </summary>
        private string _fullName = "";
        private string _initials = "";
        public BcSessionConfig Config { get; }
        public BcConnProfile ConnectionProfile { get; }        
        public DateTime SessionTimestamp { get; }
        /// <summary>
        /// Set by Dispose(bool); once true, further Dispose calls return at once.
        /// </summary>
        public bool IsDisposed = false;      
        /// <summary>
        /// Connect throws a SessionException on any failure, so the constructor either returns a
        /// connected session or throws. SessionTimestamp is taken last, after all connecting is
        /// done.
        /// </summary>
        public BcSession(BcConnProfile conn_profile)
        {         
            ConnectionProfile = conn_profile;
            _apiConn = new BsnWeb();
            _authTicket = new Xf_authticket();
            _computerName = Environment.MachineName;
            // The first address that the DNS lookup returns for the machine name is the IP
            // reported at API login.
            _computerIp = Dns.GetHostEntry(_computerName).AddressList.First().ToString();
            _odbcConnString = String.Format("DSN={0};DBQ={1};", ConnectionProfile.OdbcDsn, ConnectionProfile.Company);
            // All four API settings must be present. If any is missing, the session works over
            // ODBC only and the upload methods return false with a message.
            if (!String.IsNullOrEmpty(conn_profile.ApiHost) && conn_profile.ApiPort != 0 && !String.IsNullOrEmpty(conn_profile.BizCraftUser) && !String.IsNullOrEmpty(conn_profile.BizCraftPassword))
            {
                _useApi = true;
            }
            Connect();
            // Config receives this session only after Connect has succeeded, so both connections
            // are already open when it is constructed.
            Config = new BcSessionConfig(this);
            SessionTimestamp = DateTime.Now;
        }
        /// <summary>
        /// ODBC is opened before the API. A failed API connect or login therefore throws while ODBC
        /// is already open.
        /// </summary>
        private void Connect()
        {
            if (!OdbcConnect())
            {
                throw new SessionException(_errTxt);
            }
            if (_useApi)
            {
                if (!ApiConnect())
                {
                    throw new SessionException("Api connect failed: " + _errTxt);
                }
                if (!ApiLogin())
                {
                    throw new SessionException("API login failed: " + _errTxt);
                }
            }
        }
        /// <summary>
        /// Called by the readers after an OdbcException. Closes and reopens the same ODBC
        /// connection object. For API sessions it then logs out, disconnects, reconnects and logs
        /// in again, so a new ticket replaces the old one. Any failed step throws a
        /// SessionException, which ends the retry in the caller.
        /// </summary>
        private void RefreshConnections()
        {
            Logger.LogInfoDetail("RefreshConnections(): Refreshing ODBC Connections");
            if (!OdbcDisconnect())
            {
                throw new SessionException(_errTxt);
            }
            if (!OdbcConnect())
            {
                throw new SessionException(_errTxt);
            }
            if (_useApi)
            {
                if (!ApiLogout())
                {
                    throw new SessionException(_errTxt);
                }
                if (!ApiDisconnect())
                {
                    throw new SessionException(_errTxt);
                }
                if (!ApiConnect())
                {
                    throw new SessionException(_errTxt);
                }
                if (!ApiLogin())
                {
                    throw new SessionException(_errTxt);
                }
            }
        }
        /// <summary>
        /// Returns true only when each of the nine compared profile fields, passwords included,
        /// equals the corresponding field of this session's profile.
        /// </summary>
        public bool IsSessionValid(BcConnProfile t)
        {
            if(t.ApiHost == ConnectionProfile.ApiHost && t.ApiPort == ConnectionProfile.ApiPort   &&
                t.BizCraftPassword == ConnectionProfile.BizCraftPassword  &&
                t.BizCraftUser == ConnectionProfile.BizCraftUser   &&
                t.Company == ConnectionProfile.Company &&
                t.CompanyPassword == ConnectionProfile.CompanyPassword   &&
                t.OdbcDsn == ConnectionProfile.OdbcDsn   &&
                t.GstFreeCode == ConnectionProfile.GstFreeCode   &&
                t.GstIncCode == ConnectionProfile.GstIncCode)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Returns true when the connection is already open. Otherwise it opens it, and on any
        /// exception it stores the message in _errTxt, logs it and returns false instead of
        /// throwing.
        /// </summary>
        private bool OdbcConnect()
        {
            Logger.LogInfoDetail("OdbcConnect(): Attempting to connect to ODBC. Connection String: {0}", _odbcConnString);
            // Created once; later calls, including those from RefreshConnections, reopen the same
            // object.
            if (_odbcConn == null)
            {
                _odbcConn = new OdbcConnection(_odbcConnString);
            }
            if (_odbcConn.State != ConnectionState.Open)
            {
                try
                {
                    this._odbcConn.Open();
                    string server_version = _odbcConn.ServerVersion;
                    Logger.LogInfoDetail("OdbcConnect(): ODBC connect successful");
                    return true;
                }
                catch (Exception ex)
                {
                    _errTxt = ex.Message;
                    Logger.LogException(ex);
                    Logger.LogInfoDetail("OdbcConnect(): ODBC connect failed. Error: {0}", _errTxt);
                    return false;
                }
            }
            else
            {
                return true;
            }
        }
        /// <summary>
        /// A connection that was never created counts as disconnected, and so does one already
        /// closed; only a failed Close returns false.
        /// </summary>
        private bool OdbcDisconnect()
        {
            Logger.LogInfoDetail("OdbcDisconnect(): Attempting to disconnect from ODBC");
            if (_odbcConn == null)
            {
                Logger.LogInfoDetail("OdbcDisconnect(): ODBC disconnect successful");
                return true;
            }
            if (_odbcConn.State != ConnectionState.Closed)
            {
                try
                {
                    this._odbcConn.Close();
                    Logger.LogInfoDetail("OdbcDisconnect(): ODBC disconnect successful");
                    return true;
                }
                catch (Exception ex)
                {
                    _errTxt = ex.Message;
                    Logger.LogException(ex);
                    Logger.LogInfoDetail("OdbcDisconnect(): ODBC disconnect failed. Error: {0}", _errTxt);
                    return false;
                }
            }
            else
            {
                return true;
            }
        }
        /// <summary>
        /// The connected flag follows the outcome, so a later ApiDisconnect calls disconnect only
        /// after a successful connect.
        /// </summary>
        private bool ApiConnect()
        {
            Logger.LogInfoDetail("ApiConnect(): Attempting to connect to API. Host: {0}; Port: {1};", ConnectionProfile.ApiHost, ConnectionProfile.ApiPort);
            try
            {
                _apiConn.connect(ConnectionProfile.ApiHost, ConnectionProfile.ApiPort);
                Logger.LogInfoDetail("ApiConnect(): API Connect successful");
                _apiConnected = true;
                return true;
            }
            catch (Exception ex)
            {
                _errTxt = ex.Message;
                _apiConnected = false;
                Logger.LogException(ex);
                Logger.LogInfoDetail("ApiConnect(): API connect failed. Error: {0}", _errTxt);
                return false;
            }
        }
        /// <summary>
        /// Returns true at once if not connected. Otherwise it logs out first when logged in,
        /// ignoring that result, then disconnects. The connected flag is cleared on success and on
        /// failure, so a second call does not try the disconnect again.
        /// </summary>
        private bool ApiDisconnect()
        {
            Logger.LogInfoDetail("ApiDisconnect(): Checking if Api connected");
            if (_apiConn == null || !_apiConnected)
            {
                Logger.LogInfoDetail("ApiDisconnect(): Api already disconnected");
                _apiConnected = false;
                return true;
            }
            try
            {
                Logger.LogInfoDetail("ApiDisconnect(): Checking if Api Logged In before disconnection");
                if (_apiLoggedIn)
                {
                    ApiLogout();
                }
                Logger.LogInfoDetail("ApiDisconnect(): Attempting to disconnect from API");
                _apiConn.disconnect();
                Logger.LogInfoDetail("ApiDisconnect(): API disconnect successful");
                _apiConnected = false;
                return true;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                _errTxt = ex.Message;
                Logger.LogInfoDetail("ApiDisconnect(): API disconnect failed. Error: {0}", _errTxt);
                _apiConnected = false;
                return false;
            }
        }
        /// <summary>
        /// The login call fills the ticket, session id, connect id, full name and initials through
        /// ref arguments, and writes any error into _errTxt. A return code of 0 is success, and the
        /// warning text is discarded.
        /// </summary>
        private bool ApiLogin()
        {
            Logger.LogInfoDetail("ApiLogin(): Attempting to log in to API");
            string strWarning = "";
            _result = _apiConn.qr_login(ConnectionProfile.BizCraftUser, ConnectionProfile.BizCraftPassword, ref _fullName, ref _initials, ConnectionProfile.Company, ConnectionProfile.CompanyPassword, _computerName, _computerIp, ref _apiSessId, ref _apiConnectId, ref _authTicket, ref _errTxt, ref strWarning);
            if (_result == 0)
            {
                Logger.LogInfoDetail("ApiLogin(): API Login successful");
                _apiLoggedIn = true;
                return true;
            }
            else
            {
                Logger.LogInfoDetail("ApiLogin(): API Login failed. Error: {0}", _errTxt);
                _apiLoggedIn = false;
                return false;
            }
        }
        /// <summary>
        /// Logs out with the ticket from the last login. A failed logout keeps the logged-in flag
        /// set, so a later ApiDisconnect tries to log out again.
        /// </summary>
        private bool ApiLogout()
        {
            Logger.LogInfoDetail("ApiLogout(): Attempting to log out of API");
            if (!_apiLoggedIn)
            {
                Logger.LogInfoDetail("ApiLogout(): API Logout successful");
                return true;
            }
            _result = _apiConn.qr_logout(_authTicket, ref _errTxt);
            if (_result == 0)
            {
                Logger.LogInfoDetail("ApiLogout(): API Logout successful");
                _apiLoggedIn = false;
                return true;
            }
            else
            {
                Logger.LogInfoDetail("ApiLogout(): API Logout failed. Error: {0}", _errTxt);
                _apiLoggedIn = true;
                return false;
            }
        }
        /// <summary>
        /// Copies the XML into a local because the import call takes it by ref, which leaves the
        /// caller's string untouched. Returns true only for return code 0; on failure the API
        /// writes its message into err_msg.
        /// </summary>
        public bool UploadXmlString(string xml_string, ref string err_msg)
        {          
            if (!_useApi)
            {
                err_msg = "UploadXmlString(): Session not configured for API usage";
                return false;
            }
            string str = xml_string;
            return (_apiConn.qr_import(_authTicket, ref str, ref err_msg) == 0);
        }
        /// <summary>
        /// Gated like UploadXmlString, but the API reads the XML from the given file path; any
        /// warnings it returns are discarded.
        /// </summary>
        public bool UploadXmlFile(string xml_file_path, ref string err_msg)
        {          
            if (!_useApi)
            {   
                err_msg = "UploadXmlFile(): Session not configured for API usage";
                return false;
            }
            string strwarnings = "";
            return (_apiConn.qr_import_xmlfile(_authTicket, xml_file_path, ref strwarnings, ref err_msg) == 0);
        }
        /// <summary>
        /// Runs synchronously through the retrying reader; BuildSearchQuery forms the WHERE clause
        /// and its parameters.
        /// </summary>
        public List<T> Search<T>(T search_obj, SearchMode search_mode = SearchMode.Equals) where T : ISearchableModel
        {
            Query sql_query = BuildSearchQuery(search_obj, search_mode);
            return GetOdbcObjects<T>(sql_query);
        }
        /// <summary>
        /// Maps only the first row to T, or returns null when the query gives no rows.
        /// </summary>
        private T GetOdbcObject<T>(Query sql_query) where T : class
        {
            DataTable dt = GetOdbcDataTable(sql_query);
            if (dt.Rows.Count > 0)
            {
                return Utilities.MapToClass<T>(dt.Rows[0]);
            }
            return null;
        }
        /// <summary>
        /// Maps every row in order; an empty result gives an empty list, not null.
        /// </summary>
        private List<T> GetOdbcObjects<T>(Query sql_query)
        {
            List<T> return_obj = new List<T>();
            DataTable dt = GetOdbcDataTable(sql_query);
            foreach(DataRow row in dt.Rows)
            {
                return_obj.Add(Utilities.MapToClass<T>(row));
            }
            return return_obj;
        }
        public DataTable GetOdbcDataTable(Query sql_query)
        {
            using (var cmd = new OdbcCommand())
            {
                cmd.Connection = this._odbcConn;
                cmd.CommandText = sql_query.SqlQuery;
                foreach(QueryParameter queryParameter in sql_query.SqlParameters)
                {
                    try
                    {
                        object value = Convert.ChangeType(queryParameter.Value, queryParameter.Type);
                        cmd.Parameters.AddWithValue("@param", value);
                    }
                    catch { 
                    
                    }
                }
                return GetDataTable(cmd);
            }
        }
        private DataTable GetDataTable(OdbcCommand cmd)
        {
            try
            {
                // The command may run for at most 10 seconds.
                cmd.CommandTimeout = 10;
                Logger.LogInfoDetail("BcSession.ExecuteReader(): Executing ODBC command");
                using (var dataReader = cmd.ExecuteReader())
                {
                    Logger.LogInfoDetail("BcSession.ExecuteReader(): Filling datatable");
                    var dataTable = new DataTable();
                    dataTable.Load(dataReader);
                    return dataTable;
                }
            }
            catch (OdbcException ex)
            {
                Logger.LogErrorSevere("BcSession.ExecuteReader(): OdbcException thrown\r\n{0}", ex.Message);
                // Retry rule: on an OdbcException, connections are refreshed and the same command
                // runs again. Because the counter is checked before it is incremented, the command
                // runs at most three times (0 → 1 → 2) before a SessionException is thrown. The
                // counter goes back to 0 after a retry succeeds or when that exception is thrown.
                if (_retryAttempts > 1)
                {
                    _retryAttempts = 0;
                    throw new SessionException(ex.Message, ex);
                }
                // The refresh reopens the same connection object the command already holds, so
                // this cmd can be rerun without rebinding its connection or parameters.
                RefreshConnections();
                _retryAttempts++;
                DataTable return_dt = GetDataTable(cmd);
                _retryAttempts = 0;
                return return_dt;
            }
        }
        /// <summary>
        /// Checks two tables in turn, voucher entry (VCHHDRA) first and then AP history (APHISTA),
        /// each by vendor and invoice number. The first hit returns false with the matching
        /// resource message. True means the number is in neither table. Both input fields must be
        /// non-empty.
        /// </summary>
        public bool ValidateInvoiceNumber(InvoiceNumberValidation obj, ref string err_msg)
        {
            if(string.IsNullOrEmpty(obj.InvoiceNumber) || string.IsNullOrEmpty(obj.VendorCode))
            {
                err_msg = "Couldn't validate: Missing one or more items";
                return false; 
            }
            Query query = new Query();
            query.SqlQuery = "SELECT VH_INVNO FROM VCHHDRA WHERE VH_VENNO = ? AND VH_INVNO = ?";
            query.SqlParameters = new List<QueryParameter>();
            query.SqlParameters.Add(new QueryParameter { Type = obj.VendorCode.GetType(), Value = obj.VendorCode });
            query.SqlParameters.Add(new QueryParameter { Type = obj.InvoiceNumber.GetType(), Value = obj.InvoiceNumber });
            if(GetOdbcDataTable(query).Rows.Count > 0)
            {
                err_msg = Resources.INV_NumberExistsVchEnt;
                return false;
            }
            query.SqlQuery = "SELECT APHI_APLNO FROM APHISTA WHERE APHI_VENNO = ? AND APHI_APLNO = ?";
            // A fresh list stops the first query's two parameters from binding to the second
            // query's placeholders.
            query.SqlParameters = new List<QueryParameter>();
            query.SqlParameters.Add(new QueryParameter { Type = obj.VendorCode.GetType(), Value = obj.VendorCode });
            query.SqlParameters.Add(new QueryParameter { Type = obj.InvoiceNumber.GetType(), Value = obj.InvoiceNumber });
            if (GetOdbcDataTable(query).Rows.Count > 0)
            {
                err_msg = Resources.INV_NumberExistsAPHist;
                return false;
            }
            return true;
        }
        /// <summary>
        /// Checks run in this order: required fields, PO lookup, amount already vouchered against
        /// the PO, completion status, vendor match, tolerance, then the job-number rule. Any
        /// failing step sets err_msg and returns false at once. A zero net amount counts as
        /// missing.
        /// </summary>
        public bool ValidatePurchaseOrder(PurchaseOrderValidation obj, ref string err_msg)
        {
            if (string.IsNullOrEmpty(obj.PoNumber) || string.IsNullOrEmpty(obj.VendorCode) || obj.NetAmount == 0M)
            {
                err_msg = "Couldn't validate: Missing one or more items";
                return false;
            }
            PurchaseOrder po = GetPurchaseOrder(obj.PoNumber);
            if(po == null)
            {
                err_msg = Resources.PO_Invalid;
                return false;
            }
            Query query = new Query();
            query.SqlQuery = "SELECT SUM(VCLC_AMOUNT) AS VCLC_AMOUNT FROM VCHLINC WHERE VCLC_PONUM = ?";
            query.SqlParameters.Add(new QueryParameter { Type = typeof(string), Value = obj.PoNumber });
            DataTable dt = GetOdbcDataTable(query);
            decimal po_amount = 0M;
            // SUM over no matching lines gives null, whose ToString is empty, so TryParse fails
            // and po_amount stays 0. For example, voucher lines of 200 and 300 give 500.
            decimal.TryParse(dt.Rows[0].Field<decimal?>("VCLC_AMOUNT").ToString(), out po_amount);
            // Validation continues for N when AllowNonIssued is set, and for any value other than
            // N, Y, X, empty and null.
            switch (po.PoComplete)
            {                
                case "N":
                    if (!obj.AllowNonIssued)
                    {
                        err_msg = Resources.PO_NotIssued;
                        return false;
                    }
                    break;
                case "Y":
                    err_msg = Resources.PO_Completed;
                    return false;
                case "X":
                    err_msg = Resources.PO_Cancelled;
                    return false;
                case "":
                case null:
                    err_msg = Resources.PO_Invalid;
                    return false;               
            }
            if (!obj.IgnorePoVendor)
            {
                // Vendors are compared without regard to case. On a mismatch the PO vendor's
                // category match type decides: N allows it, Y rejects it, and C allows it only
                // when both vendors share a category. Any other value, including null when no row
                // matches, allows it.
                if (!obj.VendorCode.ToUpper().Equals(po.PoVenNo.ToUpper()))
                {
                    switch (GetVendorMatchingType(po.PoVenNo))
                    {                        
                        case "N":
                            break;
                        case "Y":
                            err_msg = Resources.PO_WrongVendor;
                            return false;
                        case "C":
                            if (!IsVendorInSameCategory(obj.VendorCode, po.PoVenNo))
                            {
                                err_msg = Resources.PO_WrongVendorCategory;
                                return false;
                            }
                            break;
                    }
                }
            }
            bool threshold_exceeded = IsPoThresholdExceeded(po, obj.NetAmount, po_amount, ref err_msg);
            if (threshold_exceeded)
            {
                // threshold_exceeded is true here, so this returns false with err_msg already set
                // by IsPoThresholdExceeded.
                return !threshold_exceeded;
            }
            // Reached only after the tolerance check passes; a PO with an empty job number is
            // rejected when DenyNonJobPo is set.
            if (obj.DenyNonJobPo && string.IsNullOrEmpty(po.PoJobNo))
            {
                err_msg = "Non-Job PO's not allowed";
                return false;
            }
            return true;
        }
        /// <summary>
        /// The open period starts on day 1 of Config's period month. PeriodAdvDays sets its end:
        /// empty or null ends on that month's last day, M on the last day of the following month,
        /// and any other value adds that many days after month end. Both ends are inclusive. For
        /// example, period month 4 with "5" runs from the 1st of month 4 to the 5th of month 5.
        /// </summary>
        public bool ValidateVoucherDate(DateTime vch_date, ref string err_msg)
        {
            int year = Config.PeriodYear;
            int month = Config.PeriodMonth;
            DateTime start_date = new DateTime(year, month, 1);
            DateTime end_date;
            switch (Config.PeriodAdvDays)
            {
                case "":
                case null:
                    end_date = new DateTime(year, month, DateTime.DaysInMonth(year, month));
                    break;
                case "M":
                    // AddMonths rolls month 12 into month 1 of the next year, so the end lands in
                    // the right year.
                    DateTime next_month = start_date.AddMonths(1);
                    end_date = new DateTime(next_month.Year, next_month.Month, DateTime.DaysInMonth(next_month.Year, next_month.Month));
                    break;
                default:
                    int adv_days;
                    // A value that does not parse as an int leaves adv_days at 0, which gives the
                    // plain month end; a negative number moves the end before month end.
                    int.TryParse(Config.PeriodAdvDays, out adv_days);
                    end_date = new DateTime(year, month, DateTime.DaysInMonth(year, month));
                    end_date = end_date.AddDays(adv_days);
                    break;
            }
            if (vch_date >= start_date && vch_date <= end_date)
            {
                return true;
            }
            err_msg = Resources.DATE_VchDteNotInCurrentPeriod;
            return false;
        }
        /// <summary>
        /// Returns null when no PO row has that number.
        /// </summary>
        public PurchaseOrder GetPurchaseOrder(string po_number)
        {
            Query query = new Query();
            query.SqlParameters = new List<QueryParameter>();
            query.SqlQuery = "SELECT * FROM POHEADA WHERE PO_PONUM = ?";
            query.SqlParameters.Add(new QueryParameter { Type = po_number.GetType(), Value = po_number });
            return GetOdbcObject<PurchaseOrder>(query);
        }
        /// <summary>
        /// Returns null when no vendor row has that code.
        /// </summary>
        public Vendor GetVendor(string vendor_code)
        {
            Query query = new Query();
            query.SqlParameters = new List<QueryParameter>();
            query.SqlQuery = "SELECT * FROM VENMASA WHERE VM_VENNO = ?";
            query.SqlParameters.Add(new QueryParameter { Type = vendor_code.GetType(), Value = vendor_code });
            return GetOdbcObject<Vendor>(query);
        }
        private string GetVendorMatchingType(string vendor_code)
        {
            Query query = new Query();
            query.SqlQuery = @"SELECT TABLES_D.VCT_MATCH FROM TABLES_D 
                                LEFT JOIN VENMASA
                                ON VENMASA.VM_CATG = TABLES_D.VCT_CODE
                                WHERE VENMASA.VM_VENNO = ?";
            query.SqlParameters = new List<QueryParameter>();
            query.SqlParameters.Add(new QueryParameter { Type = typeof(string), Value = vendor_code });
            // Returns null when no vendor or category row matches.
            DataTable dt = GetOdbcDataTable(query);
            if (dt.Rows.Count == 0)
            {
                return null;
            }
            DataRow dr = dt.Rows[0];
            return dr.Field<string>("VCT_MATCH");
        }
        /// <summary>
        /// True when a vendor1 row exists whose category equals vendor2's category, looked up
        /// through the subquery. When either vendor is missing, no row matches and the result is
        /// false.
        /// </summary>
        private bool IsVendorInSameCategory(string vendor1, string vendor2)
        {
            Query query = new Query();
            query.SqlQuery = "SELECT * FROM VENMASA WHERE VM_VENNO = ? AND VM_CATG = (SELECT VM_CATG FROM VENMASA WHERE VM_VENNO = ?)";
            query.SqlParameters = new List<QueryParameter>();
            query.SqlParameters.Add(new QueryParameter { Type = vendor1.GetType(), Value = vendor1 });
            query.SqlParameters.Add(new QueryParameter { Type = vendor2.GetType(), Value = vendor2 });
            return GetOdbcObject<Vendor>(query) != null;
        }
        /// <summary>
        /// Returns true, with err_msg set, when net_amount is above the allowed limit, and false
        /// otherwise. It is always false when PoToleranceMatching is N. The available amount comes
        /// from one of three formulas, chosen by issued value and status.
        /// </summary>
        private bool IsPoThresholdExceeded(PurchaseOrder po, decimal net_amount, decimal po_vch_amount, ref string err_msg)
        {
            decimal available_po_amount = 0M;
            decimal residual_po_amount = 0M;           
            // Example: issued value 1000, matched 300 and vouchered 200 leave a residual of 500.
            // When PoIssuedAgainst is Y or the PO is cancelled (X), the cancelled value is used
            // instead.
            if (po.PoIssuedAgainst != "Y" && po.PoComplete != "X")
            {
                residual_po_amount = po.PoIssuedValue - po.PoMatched - po_vch_amount;
            }
            else
            {
                residual_po_amount = po.PoCancValue;
            }
            // With a nonzero issued value, the residual is the available amount. With zero issued
            // value, a cancelled PO offers cancelled value minus write-off, and any other PO
            // offers total GST cost minus matched, cancelled, written-off and vouchered amounts,
            // e.g. 1200 - 100 - 0 - 50 - 250 = 800.
            if (po.PoIssuedValue != 0M)
            {
                available_po_amount = residual_po_amount;
            }
            else
            {
                if (po.PoComplete == "X")
                {
                    available_po_amount = po.PoCancValue - po.PoWriteOff;
                }
                else
                {
                    available_po_amount = po.PoTotalGstCost - po.PoMatched - po.PoCancValue - po.PoWriteOff - po_vch_amount;
                }
            }
            decimal tolerance_amount = Config.PoToleranceAmount;
            // Converts a configured percentage to a fraction, so 10 becomes 0.10.
            decimal tolerance_percentage = Config.PoTolerancePercentage / 100M;
            decimal lenience_amount = 0M;
            if (Config.PoToleranceMatching != "N")
            {
                if (tolerance_amount != 0M && tolerance_percentage != 0M)
                {
                    // Uses whichever allowance is larger. Example: with available 1000 and
                    // tolerance amount 50, the amount-based limit is 1050.
                    // Config.PoTolerancePercentage 10 becomes 0.10 at the line above, which gives
                    // 1000 + 1000 * 0.10 = 1100. The limit is therefore 1100.
                    lenience_amount = ((available_po_amount + tolerance_amount > available_po_amount + available_po_amount * tolerance_percentage) ? (available_po_amount + tolerance_amount) : (available_po_amount + available_po_amount * tolerance_percentage));
                }
                else
                {
                    // When only one tolerance is set, only that one forms the limit. When both are
                    // zero, the limit is the available amount.
                    lenience_amount = available_po_amount;
                    if (tolerance_amount != 0M)
                    {
                        lenience_amount = available_po_amount + tolerance_amount;
                    }
                    if (tolerance_percentage != 0M)
                    {
                        lenience_amount = available_po_amount + available_po_amount * tolerance_percentage;
                    }
                }
                if (net_amount > lenience_amount)
                {
                    // The message puts the available amount after a literal dollar sign, e.g.
                    // "...is $500".
                    err_msg = $"Invoice amount exceeds PO tolerance. Available PO Amount is ${available_po_amount}";
                    return true;
                }
            }
            return false;
        }       
        /// <summary>
        /// Each search property adds one "condition AND " fragment, with its parameters in the same
        /// order as its ? marks. Filter properties then add one parenthesised OR group. The query
        /// selects at most 50 rows of the model's columns from its table name in brackets.
        /// </summary>
        private Query BuildSearchQuery<T>(T search_obj, SearchMode search_mode) where T : ISearchableModel
        {          
            List<SearchProperty> properties = search_obj.GetSearchProperties();
            List<SearchProperty> filter_properties = search_obj.GetFilterProperties();
            List<QueryParameter> sql_parameters = new List<QueryParameter>();
            string substring = "";
            foreach(SearchProperty sp in properties)
            {                
                // For string columns, Like wraps the value as %value% and Equals binds it
                // unchanged; any other mode adds no condition. When CaseSensitive is set, both the
                // column and the value go through UCASE.
                if (sp.ColumnType == typeof(string))
                {
                    switch (search_mode)
                    {
                        case SearchMode.Like:
                            if (sp.CaseSensitive)
                            {
                                substring += $"UCASE({sp.ColumnName}) LIKE UCASE(?) AND ";
                            }
                            else
                            {
                                substring += $"{sp.ColumnName} LIKE ? AND ";
                            }
                            sql_parameters.Add(new QueryParameter { Type = typeof(string), Value = $"%{sp.Value}%" });
                            break;
                        case SearchMode.Equals:
                            if (sp.CaseSensitive)
                            {
                                substring += $"UCASE({sp.ColumnName}) = UCASE(?) AND ";
                            }
                            else
                            {
                                substring += $"{sp.ColumnName} = ? AND ";
                            }
                            sql_parameters.Add(new QueryParameter { Type = typeof(string), Value = $"{sp.Value}" });
                            break;
                        case SearchMode.BeginsWith:
                            if (sp.CaseSensitive)
                            {
                                // BeginsWith becomes a range from the value to the value followed
                                // by ~, which sorts after the other printable ASCII characters.
                                // For example, AB matches AB, ABC and AB1 but not AC.
                                substring += $"UCASE({sp.ColumnName}) BETWEEN UCASE(?) AND UCASE(?) AND ";
                            }
                            else
                            {
                                substring += $"{sp.ColumnName} BETWEEN ? AND ? AND ";
                            }
                            sql_parameters.Add(new QueryParameter { Type = typeof(string), Value = $"{sp.Value}" });
                            sql_parameters.Add(new QueryParameter { Type = typeof(string), Value = $"{sp.Value}~" });
                            break;
                        default:
                            break;
                    }
                }
                else if (sp.ColumnType == typeof(long))
                {
                    // A value that does not parse as a long leaves this property out of the query
                    // entirely, with no parameter added.
                    bool success = long.TryParse(sp.Value.ToString(), out long value);
                    if (!success)
                    {
                        continue;
                    }
                    switch (search_mode)
                    {
                        // For numeric BeginsWith and Like, the column is compared with LIKE
                        // against a string pattern, so 12 becomes 12% or %12%; only Equals binds
                        // the parsed long.
                        case SearchMode.BeginsWith:
                            substring += $"{ sp.ColumnName } LIKE ? AND ";
                            sql_parameters.Add(new QueryParameter { Type = typeof(string), Value = $"{sp.Value}%" });
                            break;                        
                        case SearchMode.Like:
                            substring += $"{ sp.ColumnName } LIKE ? AND ";
                            sql_parameters.Add(new QueryParameter { Type = typeof(string), Value = $"%{sp.Value}%" });
                            break;
                        case SearchMode.Equals:
                        default:
                            substring += $"{sp.ColumnName} = ? AND ";
                            sql_parameters.Add(new QueryParameter { Type = typeof(long), Value = value });
                            break;
                    }
                }
                else
                {
                    // For other column types, Equals and any other mode bind the raw value with
                    // the property's own Type, while BeginsWith and Like use string patterns as
                    // for longs.
                    switch (search_mode)
                    {
                        case SearchMode.BeginsWith:
                            substring += $"{ sp.ColumnName } LIKE ? AND ";
                            sql_parameters.Add(new QueryParameter { Type = typeof(string), Value = $"{sp.Value}%" });
                            break;
                        case SearchMode.Like:
                            substring += $"{ sp.ColumnName } LIKE ? AND ";
                            sql_parameters.Add(new QueryParameter { Type = typeof(string), Value = $"%{sp.Value}%" });
                            break;
                        case SearchMode.Equals:
                        default:
                            substring += $"{sp.ColumnName} = ? AND ";
                            sql_parameters.Add(new QueryParameter { Type = sp.Type, Value = sp.Value });
                            break;
                    }
                }
            }
            string columns = string.Join(", ", search_obj.GetColumnNames());
            string sql_query = $"SELECT TOP 50 {columns} FROM [{search_obj.GetTableName()}]";
            // Example: one Equals string property Name and one filter Status give WHERE Name = ?
            // AND (Status = ?), because the last " OR " (4 characters) is cut and the group
            // closed. Without filters the last " AND " (5 characters) is cut. With neither, no
            // WHERE is added.
            if (filter_properties.Count > 0)
            {
                substring += "(";
                foreach (SearchProperty filter_properties_search_property in filter_properties)
                {
                    substring += $"{filter_properties_search_property.ColumnName} = ? OR ";
                    sql_parameters.Add(new QueryParameter { Type = filter_properties_search_property.Type, Value = filter_properties_search_property.Value});
                }
                sql_query = sql_query + " WHERE " + substring.Remove(substring.Length - 4) + ")";
            }
            else if(substring != "")
            {
                sql_query = sql_query + " WHERE " + substring.Remove(substring.Length - 5);
            }            
            return new Query() { SqlQuery = sql_query, SqlParameters = sql_parameters };
        }

        /// <summary>
        /// Builds the query as Search does, but reads through the async path, which takes the
        /// cancellation token.
        /// </summary>
        public async Task<List<T>> SearchAsync<T>(CancellationToken ct, T search_obj, SearchMode search_mode = SearchMode.Equals) where T : ISearchableModel
        {
            Query sql_query = BuildSearchQuery(search_obj, search_mode);
            return await GetOdbcObjectsAsync<T>(ct, sql_query);
        }

        /// <summary>
        /// Maps the first row to T, or returns null when there are no rows.
        /// </summary>
        public async Task<T> GetOdbcObjectAsync<T>(CancellationToken ct, Query query) where T : class
        {
            DataTable dt = await GetOdbcDataTableAsync(ct, query);
            if (dt.Rows.Count > 0)
            {
                return Utilities.MapToClass<T>(dt.Rows[0]);
            }
            return null;
        }
        public async Task<List<T>> GetOdbcObjectsAsync<T>(CancellationToken ct, Query sql_query)
        {
            List<T> return_obj = new List<T>();
            DataTable dt = await GetOdbcDataTableAsync(ct, sql_query);
            foreach (DataRow row in dt.Rows)
            {
                return_obj.Add(Utilities.MapToClass<T>(row));
            }
            return return_obj;
        }
        /// <summary>
        /// Unlike the synchronous version, this accepts a null SqlParameters list and then binds
        /// nothing. Parameters are positional here too, so their order must match the ? marks.
        /// </summary>
        public async Task<DataTable> GetOdbcDataTableAsync(CancellationToken ct, Query sql_query)
        {
            using (var cmd = new OdbcCommand())
            {
                cmd.Connection = _odbcConn;
                cmd.CommandText = sql_query.SqlQuery;
                if (sql_query.SqlParameters != null)
                {
                    foreach (QueryParameter queryParameter in sql_query.SqlParameters)
                    {
                        try
                        {
                            object value = Convert.ChangeType(queryParameter.Value, queryParameter.Type);
                            cmd.Parameters.AddWithValue("@param", value);
                        }
                        catch
                        {

                        }
                    }
                }
                return await ExecuteReaderAsync(ct, cmd);
            }
        }
        /// <summary>
        /// No command timeout is set here, unlike GetDataTable. It follows the same retry rule and
        /// shares the same counter: up to three runs, with connections refreshed before each rerun,
        /// then a SessionException. A cancellation from ct is not an OdbcException, so this handler
        /// does not catch or retry it.
        /// </summary>
        private async Task<DataTable> ExecuteReaderAsync(CancellationToken ct, OdbcCommand cmd)
        {
            try
            {
                using (var dataReader = await cmd.ExecuteReaderAsync(ct))
                {
                    var dataTable = new DataTable();
                    dataTable.Load(dataReader);
                    return dataTable;
                }
            }
            catch (OdbcException ex)
            {
                if (_retryAttempts > 1)
                {
                    _retryAttempts = 0;
                    throw new SessionException(ex.Message, ex);
                }
                // RefreshConnections is synchronous, so the reconnect blocks the calling thread
                // before the rerun.
                RefreshConnections();
                _retryAttempts++;
                
                DataTable return_dt = await ExecuteReaderAsync(ct, cmd);
                _retryAttempts = 0;
                return return_dt;
            }
        }

        public void Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Only the first call does any work. With disposing true, it disposes the ODBC connection
        /// and then disconnects the API, logging out first if still logged in; ApiDisconnect logs
        /// its errors instead of throwing. IsDisposed is set whether or not disposing is true.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {            
                if (IsDisposed)
                    return;
                if (disposing)
                {
                    if (_odbcConn != null)
                    {
                        _odbcConn.Dispose();
                    }
                    ApiDisconnect();
                }
                IsDisposed = true;
            
        }
    }
}

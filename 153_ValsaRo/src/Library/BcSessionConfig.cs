using ValsaRo.Library.Models;
using ValsaRo.Properties;
using static ValsaRo.Plugin.Connection;
using System;
using System.Linq;
using System.Data;

namespace ValsaRo.Library
{
    /// <summary>
    /// Configuration values loaded from LanlaRio and the connection profile for a session
    /// </summary>
    public class BcSessionConfig
    {
        /// <summary>
        /// Set once in the constructor; the LanlaRio queries below all run through this
        /// session before construction returns.
        /// </summary>
        protected BcSession Session;
        public string GstCalcOption { get; private set; }

        /// <summary>
        /// GST Free Code saved in connection profile
        /// </summary>
        public string GstFreeCode { get; }

        /// <summary>
        /// GST Inc Code saved in connection profile
        /// </summary>
        public string GstIncCode { get; }
        
        /// <summary>
        /// GST Rate returned from LanlaRio for GST Inc Code
        /// </summary>
        public decimal GstRate { get; private set; }

        /// <summary>
        /// PO Tolerance Option returned from LanlaRio
        /// </summary>
        public string PoToleranceMatching { get; private set; }

        /// <summary>
        /// PO Absolute Tolerance Amount returned from LanlaRio
        /// </summary>
        public decimal PoToleranceAmount { get; private set; }

        /// <summary>
        /// PO Percentage Tolerance Amount returned from LanlaRio
        /// </summary>
        public decimal PoTolerancePercentage { get; private set; }

        /// <summary>
        /// Read from the period record at construction, but publicly settable, so the derived
        /// period dates follow any later change.
        /// </summary>
        public int PeriodYear { get; set; }

        public int PeriodMonth { get; set; }
        /// <summary>
        /// Kept as the raw string column value; it is not parsed or used by this class.
        /// </summary>
        public string PeriodAdvDays { get; set; }
        
        /// <summary>
        /// Recomputed on every read from PeriodYear and PeriodMonth, e.g. year 2024, month 2 gives
        /// 29 February 2024.
        /// </summary>
        public DateTime CurrentPeriodEndDate
        {
            get
            {
                return GetCurrentPeriodEndDate();
            }
        }

        /// <summary>
        /// Always the first day of the current period month; throws if PeriodMonth is outside 1 to
        /// 12.
        /// </summary>
        public DateTime CurrentPeriodStartDate
        {
            get
            {
                return GetCurrentPeriodStartDate();
            }
        }

        /// <summary>
        /// Each lookup runs a query as construction proceeds, so a missing control record or an
        /// unknown GST code makes the constructor throw.
        /// </summary>
        public BcSessionConfig(BcSession session)
        {
            Session = session;
            GetGstCalcOption();
            // The rate is looked up from the profile's GST Inc code, before the code properties
            // themselves are assigned.
            GstRate = GetGstRate(session.ConnectionProfile.GstIncCode);
            GstFreeCode = session.ConnectionProfile.GstFreeCode;
            GstIncCode = session.ConnectionProfile.GstIncCode;
            GetPoToleranceOptions();
            GetCurrentPeriod();
        }

        /// <summary>
        /// Gets the GST calculation option from LanlaRio.
        /// </summary>
        private void GetGstCalcOption()
        {
            var query = new Query();
            // The key is passed as a parameter of exactly eight spaces, so the control row is
            // matched by its blank key.
            query.SqlQuery = "SELECT VMC_GSTOPT FROM VENMASB WHERE VMC_KEY = ?";
            query.SqlParameters.Add(new QueryParameter
            {
                Type = typeof(string),
                Value = "        " // eight spaces
            });

            Logger.LogInfoDetail("GetGstCalcOption(): Attempting to get the LanlaRio GST Calculation option");

            var data = Session.GetOdbcDataTable(query);
            // Rows[0] throws when no control row matches; a null column comes back as a null
            // string.
            GstCalcOption = data.Rows[0].Field<string>("VMC_GSTOPT");
        }

        /// <summary>
        /// Gets the GST rate from LanlaRio based on Gst Code.
        /// </summary>
        /// <param name="gst_code">Gst Code from LanlaRio.</param>
        /// <returns>GST Rate.</returns>
        public decimal GetGstRate(string gst_code)
        {
            var query = new Query();
            query.SqlQuery = "SELECT IVTAX_RATE FROM IVCTBLD WHERE IVTAX_CODE = ?";
            query.SqlParameters.Add(new QueryParameter
            {
                Type = typeof(string),
                Value = gst_code
            });

            Logger.LogInfoDetail("GetGstRate(): Attempting to get the LanlaRio GST rate for Gst code: " + gst_code);
            
            var data = Session.GetOdbcDataTable(query);

            // Only a failure reading the first row is caught; it is logged against the code and
            // rethrown unchanged.
            try
            {
                return data.Rows[0].Field<decimal>("IVTAX_RATE");
            }
            catch
            {
                Logger.LogUserErrorMessage("GetGstRate(): GST code \"{0}\" is invalid", gst_code);
                throw;
            }
        }


        /// <summary>
        /// Gets the PO Tolerance Options from LanlaRio
        /// </summary>
        private void GetPoToleranceOptions()
        {
            var query = new Query();
            // The PO control row is keyed by fifteen spaces, a different width from the
            // eight-space key used on VENMASB.
            query.SqlQuery = "SELECT POC_TOL_FLAG, POC_TOL_CAMT, POC_TOL_CPCT FROM POHEADB WHERE POC_KEY = ?";
            query.SqlParameters.Add(new QueryParameter
            {
                Type = typeof(string),
                Value = "               " // 15 spaces
            });

            Logger.LogInfoDetail("GetPoToleranceOptions(): Attempting to get the LanlaRio PO Tolerance options");

            var data = Session.GetOdbcDataTable(query);
            PoToleranceMatching = data.Rows[0].Field<string>("POC_TOL_FLAG");
            // Stored amounts are divided by 100, e.g. a stored 250 becomes 2.50; going through
            // object lets any numeric column type convert.
            PoToleranceAmount = Convert.ToDecimal(data.Rows[0].Field<object>("POC_TOL_CAMT")) / 100;
            PoTolerancePercentage = Convert.ToDecimal(data.Rows[0].Field<object>("POC_TOL_CPCT")) / 100;
        }

        /// <summary>
        /// Gets the Current period from LanlaRio
        /// </summary>
        private void GetCurrentPeriod()
        {
            var query = new Query();
            // The blank key is written into the SQL text here rather than passed as a parameter as
            // in GetGstCalcOption.
            query.SqlQuery = "SELECT VMC_PERYR, VMC_PERNUM, VMC_PER_ADV_DAYS FROM VENMASB WHERE VMC_KEY = '        '"; // 8 blank spaces

            Logger.LogInfoDetail("GetCurrentPeriod(): Attempting to get the LanlaRio current period");

            var data = Session.GetOdbcDataTable(query);
            PeriodYear = data.Rows[0].Field<int>("VMC_PERYR");
            // The period number is read as a byte column and widened to int.
            PeriodMonth = data.Rows[0].Field<byte>("VMC_PERNUM");
            PeriodAdvDays = data.Rows[0].Field<string>("VMC_PER_ADV_DAYS");
        }

        /// <summary>
        /// DaysInMonth accounts for leap years, so the end date is always the true last day of the
        /// month.
        /// </summary>
        private DateTime GetCurrentPeriodEndDate()
        {
            return new DateTime(PeriodYear, PeriodMonth, DateTime.DaysInMonth(PeriodYear, PeriodMonth));
        }

        private DateTime GetCurrentPeriodStartDate()
        {
            return new DateTime(PeriodYear, PeriodMonth, 1);
        }
    }
}

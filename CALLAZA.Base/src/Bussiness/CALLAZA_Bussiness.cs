using System;
using System.Collections;
using System.Data;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using SAPbouiCOM;

using CALLAZA.Base.StoredProcs;

namespace CALLAZA.Base.Bussiness
{
    /// <summary>
    /// The business logic base of an add-on: SQL from the SQL-source files, queries and commands
    /// through the data API, stored procedures, the company's administration data, conversions of
    /// dates and numbers, and the values of form items and matrix cells.
    ///
    /// A SQL-source file (SqlSourceDirectory/&lt;name&gt;.xml) holds the statements of one form or
    /// class by number:
    ///   &lt;sqlsource&gt;
    ///     &lt;select id="1"&gt;&lt;![CDATA[SELECT ... ]]&gt;&lt;/select&gt;
    ///   &lt;/sqlsource&gt;
    /// </summary>
    public partial class CALLAZA_Bussiness
    {
        #region Fields

        protected CALLAZA.Base.AddOn.CALLAZA_AddOn callaza_i_clsAddOnBase;
        protected string callaza_i_sFormName = "CALLAZA_Bussiness";
        protected string callaza_i_sErrMsg = "";
        protected string callaza_i_sMessageBOF = "";
        protected string callaza_i_sMessageEOF = "";
        protected string callaza_i_sMessageYes = "";
        protected string callaza_i_sMessageNo = "";
        protected string callaza_i_sMessageOK = "";
        protected string callaza_i_sMessageCancel = "";
        protected string callaza_i_sMessageContinue = "";

        private static Hashtable callaza_s_htSqlSources = new Hashtable();
        private CALLAZA_Crypting callaza_i_clsCrypting = new CALLAZA_Crypting();

        #endregion

        #region Constructor

        public CALLAZA_Bussiness(CALLAZA.Base.AddOn.CALLAZA_AddOn callaza_a_clsAddOn)
        {
            callaza_i_clsAddOnBase = callaza_a_clsAddOn;
            callaza_a_clsAddOn.CALLAZA_m_SetBussiness(this);
        }

        #endregion

        #region Properties

        public CALLAZA.Base.AddOn.CALLAZA_AddOn CALLAZA_p_AddOn { get { return callaza_i_clsAddOnBase; } }
        public SAPbouiCOM.Application CALLAZA_p_SboApplication { get { return callaza_i_clsAddOnBase.CALLAZA_p_SboApplication; } }
        protected SAPbouiCOM.Application callaza_p_SboApplication { get { return callaza_i_clsAddOnBase.CALLAZA_p_SboApplication; } }
        public SAPbobsCOM.Company CALLAZA_p_SboCompany { get { return callaza_i_clsAddOnBase.CALLAZA_p_SboCompany; } }

        /// <summary>The add-ons' encryption (no key: see CALLAZA_Crypting).</summary>
        public CALLAZA_Crypting CALLAZA_p_GlobalCrypting { get { return callaza_i_clsCrypting; } }

        /// <summary>Result tables are read as text (as from their XML).</summary>
        public bool CALLAZA_p_GetDataTableAsXML { get; set; }

        #endregion

        #region Messages

        /// <summary>
        /// Reads the standard texts (yes, no, ...) in the current language; the parts override it.
        /// </summary>
        public virtual void CALLAZA_m_ReadStandardMessages()
        {
        }

        #endregion

        #region SQL source

        /// <summary>
        /// The statement number callaza_a_iNumber of a SQL-source file ("" when the file has no
        /// such number). A missing file is an error.
        /// </summary>
        public string CALLAZA_m_GetSelectFromXml(string callaza_a_sFileName, int callaza_a_iNumber)
        {
            string callaza_l_sFile = callaza_a_sFileName.Replace('\\', Path.DirectorySeparatorChar);
            Hashtable callaza_l_htSelects;
            lock (callaza_s_htSqlSources)
            {
                callaza_l_htSelects = (Hashtable)callaza_s_htSqlSources[callaza_l_sFile];
                if (callaza_l_htSelects == null)
                {
                    if (!File.Exists(callaza_l_sFile))
                    {
                        throw new FileNotFoundException("SQL source not found: " + callaza_l_sFile, callaza_l_sFile);
                    }
                    callaza_l_htSelects = new Hashtable();
                    XmlDocument callaza_l_xmlDoc = new XmlDocument();
                    callaza_l_xmlDoc.Load(callaza_l_sFile);
                    foreach (XmlElement callaza_l_xmlSelect in callaza_l_xmlDoc.GetElementsByTagName("select"))
                    {
                        callaza_l_htSelects[callaza_l_xmlSelect.GetAttribute("id").Trim()] = callaza_l_xmlSelect.InnerText.Trim();
                    }
                    callaza_s_htSqlSources[callaza_l_sFile] = callaza_l_htSelects;
                }
            }
            return (string)callaza_l_htSelects[callaza_a_iNumber.ToString(CultureInfo.InvariantCulture)] ?? "";
        }

        #endregion

        #region Queries

        private SAPbobsCOM.Recordset CALLAZA_m_Recordset()
        {
            return (SAPbobsCOM.Recordset)CALLAZA_p_SboCompany.GetBusinessObject(SAPbobsCOM.BoObjectTypes.BoRecordset);
        }

        /// <summary>
        /// The rows of a query as a data table (typed columns; text columns when callaza_a_bAsXML).
        /// </summary>
        public System.Data.DataTable CALLAZA_m_GetDataTable(string callaza_a_sSelect, bool callaza_a_bAsXML)
        {
            SAPbobsCOM.Recordset callaza_l_rs = CALLAZA_m_Recordset();
            callaza_l_rs.DoQuery(callaza_a_sSelect);
            return CALLAZA_m_RecordsetToTable(callaza_l_rs, callaza_a_bAsXML);
        }

        public System.Data.DataTable CALLAZA_m_GetDataTable(string callaza_a_sSelect)
        {
            return CALLAZA_m_GetDataTable(callaza_a_sSelect, CALLAZA_p_GetDataTableAsXML);
        }

        /// <summary>
        /// Fills a data table with the rows of a query; an error is shown (callaza_a_bShowError)
        /// or thrown.
        /// </summary>
        public bool CALLAZA_m_GetDataTable(string callaza_a_sSelect, ref System.Data.DataTable callaza_a_dt, bool callaza_a_bShowError, bool callaza_a_bAsXML)
        {
            try
            {
                callaza_a_dt = CALLAZA_m_GetDataTable(callaza_a_sSelect, callaza_a_bAsXML);
                return true;
            }
            catch (Exception callaza_l_e)
            {
                if (!callaza_a_bShowError)
                {
                    throw;
                }
                CALLAZA_p_SboApplication.MessageBox(callaza_l_e.Message, 1, "OK", "", "");
                return false;
            }
        }

        public bool CALLAZA_m_GetDataTable(string callaza_a_sSelect, ref System.Data.DataTable callaza_a_dt)
        {
            return CALLAZA_m_GetDataTable(callaza_a_sSelect, ref callaza_a_dt, false, CALLAZA_p_GetDataTableAsXML);
        }

        public bool CALLAZA_m_GetDataTable(string callaza_a_sSelect, ref System.Data.DataTable callaza_a_dt, bool callaza_a_bShowError)
        {
            return CALLAZA_m_GetDataTable(callaza_a_sSelect, ref callaza_a_dt, callaza_a_bShowError, CALLAZA_p_GetDataTableAsXML);
        }

        /// <summary>
        /// Releases a data table of a query.
        /// </summary>
        public void CALLAZA_m_ReleaseDataTable(System.Data.DataTable callaza_a_dt)
        {
            if (callaza_a_dt != null)
            {
                callaza_a_dt.Dispose();
            }
        }

        /// <summary>
        /// The rows of a query.
        /// </summary>
        public CALLAZA.Base.DataSupply.CALLAZA_DataSupply CALLAZA_m_GetDataSupply(string callaza_a_sSelect)
        {
            return new CALLAZA.Base.DataSupply.CALLAZA_DataSupply(CALLAZA_p_SboCompany, callaza_a_sSelect);
        }

        /// <summary>
        /// The first column of the first row of a query as text ("" when there is no row).
        /// </summary>
        public string CALLAZA_m_GetFirstValueFromRecord(string callaza_a_sSelect)
        {
            SAPbobsCOM.Recordset callaza_l_rs = CALLAZA_m_Recordset();
            callaza_l_rs.DoQuery(callaza_a_sSelect);
            if (callaza_l_rs.RecordCount == 0 || callaza_l_rs.Fields.Count == 0)
            {
                return "";
            }
            callaza_l_rs.MoveFirst();
            return CALLAZA_m_ToText(callaza_l_rs.Fields.Item(0).Value);
        }

        /// <summary>
        /// Runs a command (an error is thrown).
        /// </summary>
        public void CALLAZA_m_ExecSQLCommand(string callaza_a_sCommand)
        {
            CALLAZA_m_Recordset().DoQuery(callaza_a_sCommand);
        }

        /// <summary>
        /// Runs a command; false and the error text when it fails.
        /// </summary>
        public bool CALLAZA_m_ExecSQLCommand(string callaza_a_sCommand, ref string callaza_a_sErrMsg)
        {
            try
            {
                CALLAZA_m_Recordset().DoQuery(callaza_a_sCommand);
                return true;
            }
            catch (Exception callaza_l_e)
            {
                callaza_a_sErrMsg = callaza_l_e.Message;
                return false;
            }
        }

        /// <summary>
        /// Runs a stored procedure (see CALLAZA_StoredProc).
        /// </summary>
        public CALLAZA_ResultSP CALLAZA_m_RunStoredProcedure(string callaza_a_sName, ArrayList callaza_a_alParameters, bool callaza_a_bShowError)
        {
            CALLAZA_StoredProc callaza_l_clsSP = new CALLAZA_StoredProc(callaza_i_clsAddOnBase, CALLAZA_p_SboCompany);
            callaza_l_clsSP.CALLAZA_p_GetDataTableAsXML = CALLAZA_p_GetDataTableAsXML;
            return callaza_l_clsSP.CALLAZA_m_RunSP(callaza_a_sName, callaza_a_alParameters, callaza_a_bShowError);
        }

        public CALLAZA_ResultSP CALLAZA_m_RunStoredProcedure(string callaza_a_sName, ArrayList callaza_a_alParameters)
        {
            return CALLAZA_m_RunStoredProcedure(callaza_a_sName, callaza_a_alParameters, false);
        }

        /// <summary>
        /// True when a database object exists: "P" a procedure or function, "T" a table, "V" a
        /// view, "F" a function.
        /// </summary>
        public bool CALLAZA_m_VerifyDBObject(string callaza_a_sType, string callaza_a_sName)
        {
            string callaza_l_sSelect;
            switch (callaza_a_sType)
            {
                case "T": callaza_l_sSelect = "SELECT 1 FROM information_schema.tables WHERE table_schema = current_schema() AND table_name = @p0"; break;
                case "V": callaza_l_sSelect = "SELECT 1 FROM information_schema.views WHERE table_schema = current_schema() AND table_name = @p0"; break;
                default: callaza_l_sSelect = "SELECT 1 FROM pg_proc WHERE proname = @p0"; break;
            }
            SAPbobsCOM.Recordset callaza_l_rs = CALLAZA_m_Recordset();
            callaza_l_rs.DoQuery(callaza_l_sSelect, callaza_a_sName);
            return callaza_l_rs.RecordCount > 0;
        }

        #endregion

        #region Conversions of query results

        /// <summary>
        /// A value of the data API as text: dates yyyyMMdd, numbers with a point.
        /// </summary>
        public static string CALLAZA_m_ToText(object callaza_a_oValue)
        {
            if (callaza_a_oValue == null || callaza_a_oValue is DBNull)
            {
                return "";
            }
            if (callaza_a_oValue is DateTime)
            {
                DateTime callaza_l_dt = (DateTime)callaza_a_oValue;
                return callaza_l_dt == new DateTime(1899, 12, 30) ? "" : callaza_l_dt.ToString("yyyyMMdd", CultureInfo.InvariantCulture);
            }
            if (callaza_a_oValue is IFormattable)
            {
                return ((IFormattable)callaza_a_oValue).ToString(null, CultureInfo.InvariantCulture);
            }
            return callaza_a_oValue.ToString();
        }

        /// <summary>
        /// The rows of a recordset as a data table.
        /// </summary>
        public static System.Data.DataTable CALLAZA_m_RecordsetToTable(SAPbobsCOM.Recordset callaza_a_rs, bool callaza_a_bAsText)
        {
            System.Data.DataTable callaza_l_dt = new System.Data.DataTable();
            for (int callaza_l_i = 0; callaza_l_i < callaza_a_rs.Fields.Count; callaza_l_i++)
            {
                SAPbobsCOM.Field callaza_l_fld = callaza_a_rs.Fields.Item(callaza_l_i);
                Type callaza_l_type = typeof(string);
                if (!callaza_a_bAsText)
                {
                    switch (callaza_l_fld.Type)
                    {
                        case SAPbobsCOM.BoFieldTypes.db_Date: callaza_l_type = typeof(DateTime); break;
                        case SAPbobsCOM.BoFieldTypes.db_Numeric: callaza_l_type = typeof(int); break;
                        case SAPbobsCOM.BoFieldTypes.db_Float: callaza_l_type = typeof(double); break;
                    }
                }
                string callaza_l_sName = callaza_l_fld.Name;
                int callaza_l_iSame = 1;
                while (callaza_l_dt.Columns.Contains(callaza_l_sName))
                {
                    callaza_l_sName = callaza_l_fld.Name + (callaza_l_iSame++).ToString();
                }
                callaza_l_dt.Columns.Add(callaza_l_sName, callaza_l_type);
            }
            callaza_a_rs.MoveFirst();
            while (!callaza_a_rs.EoF)
            {
                DataRow callaza_l_dr = callaza_l_dt.NewRow();
                for (int callaza_l_i = 0; callaza_l_i < callaza_a_rs.Fields.Count; callaza_l_i++)
                {
                    object callaza_l_oValue = callaza_a_rs.Fields.Item(callaza_l_i).Value;
                    if (callaza_l_dt.Columns[callaza_l_i].DataType == typeof(string))
                    {
                        callaza_l_dr[callaza_l_i] = CALLAZA_m_ToText(callaza_l_oValue);
                    }
                    else if (callaza_l_oValue != null)
                    {
                        callaza_l_dr[callaza_l_i] = Convert.ChangeType(callaza_l_oValue, callaza_l_dt.Columns[callaza_l_i].DataType, CultureInfo.InvariantCulture);
                    }
                }
                callaza_l_dt.Rows.Add(callaza_l_dr);
                callaza_a_rs.MoveNext();
            }
            return callaza_l_dt;
        }

        #endregion

        #region Administration data

        /// <summary>
        /// A value of the company's administration data by its name (e.g. LocalCurrency,
        /// SystemCurrency, Country, DirectIndirectRate, FederalTaxID, CompanyName, accuracies).
        /// False and "" for a name it does not know; the parts add names.
        /// </summary>
        public virtual bool CALLAZA_m_GetAdminInfo(string callaza_a_sCode, ref string callaza_a_sValue)
        {
            SAPbobsCOM.AdminInfo callaza_l_clsAdminInfo = CALLAZA_p_SboCompany.GetCompanyService().GetAdminInfo();
            switch (callaza_a_sCode)
            {
                case "LocalCurrency": callaza_a_sValue = callaza_l_clsAdminInfo.LocalCurrency; return true;
                case "SystemCurrency": callaza_a_sValue = callaza_l_clsAdminInfo.SystemCurrency; return true;
                case "Country": callaza_a_sValue = callaza_l_clsAdminInfo.Country; return true;
                case "DirectIndirectRate":
                    // The administration's DirectRate (Y: direct quotation); a company without the
                    // setting quotes indirectly.
                    try
                    {
                        callaza_a_sValue = CALLAZA_m_GetFirstValueFromRecord("SELECT \"DirectRate\" FROM \"OADM\"") == "Y" ? SAPbobsCOM.BoYesNoEnum.tYES.ToString() : SAPbobsCOM.BoYesNoEnum.tNO.ToString();
                    }
                    catch
                    {
                        callaza_a_sValue = SAPbobsCOM.BoYesNoEnum.tNO.ToString();
                    }
                    return true;
                case "CompanyName": callaza_a_sValue = callaza_l_clsAdminInfo.CompanyName; return true;
                case "FederalTaxID": callaza_a_sValue = callaza_l_clsAdminInfo.FederalTaxID; return true;
                case "FederalTaxID2": callaza_a_sValue = callaza_l_clsAdminInfo.FederalTaxID2; return true;
                case "AdditionalIdNumber": callaza_a_sValue = callaza_l_clsAdminInfo.AdditionalIdNumber; return true;
                case "TaxOffice": callaza_a_sValue = callaza_l_clsAdminInfo.TaxOffice; return true;
                case "PhoneNumber1": callaza_a_sValue = callaza_l_clsAdminInfo.PhoneNumber1; return true;
                case "FaxNumber": callaza_a_sValue = callaza_l_clsAdminInfo.FaxNumber; return true;
                case "ManagingDirector": callaza_a_sValue = callaza_l_clsAdminInfo.ManagingDirector; return true;
                case "TotalsAccuracy": callaza_a_sValue = callaza_l_clsAdminInfo.TotalsAccuracy.ToString(CultureInfo.InvariantCulture); return true;
                case "PriceAccuracy": callaza_a_sValue = callaza_l_clsAdminInfo.PriceAccuracy.ToString(CultureInfo.InvariantCulture); return true;
                case "RateAccuracy": callaza_a_sValue = callaza_l_clsAdminInfo.RateAccuracy.ToString(CultureInfo.InvariantCulture); return true;
                case "PercentageAccuracy": callaza_a_sValue = callaza_l_clsAdminInfo.PercentageAccuracy.ToString(CultureInfo.InvariantCulture); return true;
                case "MeasuringAccuracy": callaza_a_sValue = callaza_l_clsAdminInfo.MeasuringAccuracy.ToString(CultureInfo.InvariantCulture); return true;
                case "AccuracyofQuantities": callaza_a_sValue = callaza_l_clsAdminInfo.AccuracyofQuantities.ToString(CultureInfo.InvariantCulture); return true;
            }
            return false;
        }

        /// <summary>
        /// A value of the period category of a financial year by its name: here FinancialYear
        /// (the year when the company has a period category for it); the parts add names.
        /// False and "" for a name it does not know.
        /// </summary>
        public virtual bool CALLAZA_m_GetPeriodCategoryInfo(string callaza_a_sCode, int callaza_a_iYear, ref string callaza_a_sValue)
        {
            if (callaza_a_sCode != "FinancialYear")
            {
                return false;
            }
            SAPbobsCOM.CompanyService callaza_l_clsService = CALLAZA_p_SboCompany.GetCompanyService();
            callaza_a_sValue = "";
            foreach (SAPbobsCOM.PeriodCategoryParams callaza_l_clsParams in callaza_l_clsService.GetPeriods())
            {
                if (callaza_l_clsService.GetPeriod(callaza_l_clsParams).FinancialYear == callaza_a_iYear)
                {
                    callaza_a_sValue = callaza_a_iYear.ToString(CultureInfo.InvariantCulture);
                    break;
                }
            }
            return true;
        }

        #endregion

        #region Parsing and conversions

        public decimal CALLAZA_m_ParseDecimal(string callaza_a_sValue)
        {
            decimal callaza_l_d;
            return decimal.TryParse(CALLAZA_m_NumberText(callaza_a_sValue), NumberStyles.Any, CultureInfo.InvariantCulture, out callaza_l_d) ? callaza_l_d : 0m;
        }

        public double CALLAZA_m_ParseDouble(string callaza_a_sValue)
        {
            double callaza_l_d;
            return double.TryParse(CALLAZA_m_NumberText(callaza_a_sValue), NumberStyles.Any, CultureInfo.InvariantCulture, out callaza_l_d) ? callaza_l_d : 0d;
        }

        public int CALLAZA_m_ParseInt(string callaza_a_sValue)
        {
            return (int)Math.Truncate(CALLAZA_m_ParseDecimal(callaza_a_sValue));
        }

        /// <summary>
        /// A number as typed (spaces as group separators, comma or point as decimal separator) as
        /// invariant text.
        /// </summary>
        public static string CALLAZA_m_NumberText(string callaza_a_sValue)
        {
            string callaza_l_s = (callaza_a_sValue ?? "").Trim().Replace(" ", "").Replace("\u00A0", "");
            if (callaza_l_s.IndexOf(',') >= 0 && callaza_l_s.IndexOf('.') >= 0)
            {
                callaza_l_s = callaza_l_s.LastIndexOf(',') > callaza_l_s.LastIndexOf('.') ? callaza_l_s.Replace(".", "").Replace(',', '.') : callaza_l_s.Replace(",", "");
            }
            else
            {
                callaza_l_s = callaza_l_s.Replace(',', '.');
            }
            return callaza_l_s;
        }

        /// <summary>A number as shown on a form to the text of SQL (point as separator).</summary>
        public string CALLAZA_m_ConvertNumberSapToSql(string callaza_a_sValue)
        {
            return CALLAZA_m_ParseDecimal(callaza_a_sValue).ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>A number of SQL to the text shown on a form.</summary>
        public string CALLAZA_m_ConvertNumberSqlToSap(string callaza_a_sValue)
        {
            return CALLAZA_m_ParseDecimal(callaza_a_sValue).ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// A date as shown on a form (dd.MM.yyyy, or yyyyMMdd) to SQL: yyyyMMdd, or with the
        /// separator between year, month and day.
        /// </summary>
        public string CALLAZA_m_ConvertDateSapToSql(string callaza_a_sDate, string callaza_a_sSeparator, SAPbobsCOM.Company callaza_a_sboCompany)
        {
            DateTime callaza_l_dt;
            if (!CALLAZA_m_TryParseDate(callaza_a_sDate, out callaza_l_dt))
            {
                return "";
            }
            string callaza_l_sSep = callaza_a_sSeparator ?? "";
            return callaza_l_dt.ToString("yyyy'" + callaza_l_sSep + "'MM'" + callaza_l_sSep + "'dd", CultureInfo.InvariantCulture);
        }

        /// <summary>As above; callaza_a_bSeparated gives yyyy-MM-dd.</summary>
        public string CALLAZA_m_ConvertDateSapToSql(string callaza_a_sDate, bool callaza_a_bSeparated, SAPbobsCOM.Company callaza_a_sboCompany)
        {
            return CALLAZA_m_ConvertDateSapToSql(callaza_a_sDate, callaza_a_bSeparated ? "-" : "", callaza_a_sboCompany);
        }

        /// <summary>A date of SQL (yyyyMMdd) as shown on a form (dd.MM.yyyy).</summary>
        public string CALLAZA_m_ConvertDateSqlToSap(string callaza_a_sDate)
        {
            DateTime callaza_l_dt;
            return CALLAZA_m_TryParseDate(callaza_a_sDate, out callaza_l_dt) ? callaza_l_dt.ToString("dd.MM.yyyy", CultureInfo.InvariantCulture) : "";
        }

        /// <summary>yyyyMMdd to yyyy-MM-dd.</summary>
        public string CALLAZA_m_ConvertDateSqlToSqlSeparated(string callaza_a_sDate)
        {
            DateTime callaza_l_dt;
            return CALLAZA_m_TryParseDate(callaza_a_sDate, out callaza_l_dt) ? callaza_l_dt.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) : "";
        }

        public DateTime CALLAZA_m_ConvertDateSqlToDateTime(string callaza_a_sDate)
        {
            DateTime callaza_l_dt;
            if (!CALLAZA_m_TryParseDate(callaza_a_sDate, out callaza_l_dt))
            {
                throw new FormatException("Not a date: " + callaza_a_sDate);
            }
            return callaza_l_dt;
        }

        public DateTime CALLAZA_m_ConvertDateSapToDateTime(string callaza_a_sDate)
        {
            return CALLAZA_m_ConvertDateSqlToDateTime(callaza_a_sDate);
        }

        public string CALLAZA_m_ConvertDateTimeToFormat(DateTime callaza_a_dt, string callaza_a_sFormat)
        {
            return callaza_a_dt.ToString(callaza_a_sFormat, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Reads a date in the forms the client and SQL use (yyyyMMdd, dd.MM.yyyy, yyyy-MM-dd ...).
        /// </summary>
        public static bool CALLAZA_m_TryParseDate(string callaza_a_sDate, out DateTime callaza_a_dt)
        {
            string[] callaza_l_asFormats = { "yyyyMMdd", "dd.MM.yyyy", "d.M.yyyy", "yyyy-MM-dd", "yyyy/MM/dd", "dd.MM.yy", "yyyy-MM-dd HH:mm:ss", "dd/MM/yyyy", "yyyyMMddHHmmss" };
            return DateTime.TryParseExact((callaza_a_sDate ?? "").Trim(), callaza_l_asFormats, CultureInfo.InvariantCulture, DateTimeStyles.None, out callaza_a_dt);
        }

        /// <summary>Today for SQL: yyyyMMdd (callaza_a_bSeparated: yyyy-MM-dd).</summary>
        public string CALLAZA_m_GetCurrentDateForSQL(bool callaza_a_bSeparated)
        {
            return DateTime.Today.ToString(callaza_a_bSeparated ? "yyyy-MM-dd" : "yyyyMMdd", CultureInfo.InvariantCulture);
        }

        /// <summary>Today for SQL with a separator.</summary>
        public string CALLAZA_m_GetCurrentDateForSQL(string callaza_a_sSeparator)
        {
            string callaza_l_sSep = callaza_a_sSeparator ?? "";
            return DateTime.Today.ToString("yyyy'" + callaza_l_sSep + "'MM'" + callaza_l_sSep + "'dd", CultureInfo.InvariantCulture);
        }

        public string CALLAZA_m_GetCurrentDateForSQL()
        {
            return CALLAZA_m_GetCurrentDateForSQL(false);
        }

        /// <summary>Today as shown on a form.</summary>
        public string CALLAZA_m_GetCurrentDateForSAP()
        {
            return DateTime.Today.ToString("dd.MM.yyyy", CultureInfo.InvariantCulture);
        }

        /// <summary>The time now for SQL (HHmm).</summary>
        public string CALLAZA_m_GetCurrentTimeForSQL()
        {
            return DateTime.Now.ToString("HHmm", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// A number as text with a number of decimals and a point (callaza_a_bGroups: with spaces
        /// between thousands).
        /// </summary>
        public string CALLAZA_m_TransformNumberToString(decimal callaza_a_dNumber, int callaza_a_iDecimals, bool callaza_a_bGroups)
        {
            NumberFormatInfo callaza_l_nfi = (NumberFormatInfo)CultureInfo.InvariantCulture.NumberFormat.Clone();
            callaza_l_nfi.NumberGroupSeparator = " ";
            return Math.Round(callaza_a_dNumber, callaza_a_iDecimals, MidpointRounding.AwayFromZero).ToString((callaza_a_bGroups ? "N" : "F") + callaza_a_iDecimals.ToString(CultureInfo.InvariantCulture), callaza_l_nfi);
        }

        public string CALLAZA_m_TransformNumberToString(decimal callaza_a_dNumber, int callaza_a_iDecimals)
        {
            return CALLAZA_m_TransformNumberToString(callaza_a_dNumber, callaza_a_iDecimals, false);
        }

        public string CALLAZA_m_TransformNumberToString(double callaza_a_dNumber, int callaza_a_iDecimals, bool callaza_a_bGroups)
        {
            return CALLAZA_m_TransformNumberToString((decimal)callaza_a_dNumber, callaza_a_iDecimals, callaza_a_bGroups);
        }

        public string CALLAZA_m_TransformNumberToString(double callaza_a_dNumber, int callaza_a_iDecimals)
        {
            return CALLAZA_m_TransformNumberToString((decimal)callaza_a_dNumber, callaza_a_iDecimals, false);
        }

        public string CALLAZA_m_TransformNumberToString(string callaza_a_sNumber, int callaza_a_iDecimals, bool callaza_a_bGroups)
        {
            return CALLAZA_m_TransformNumberToString(CALLAZA_m_ParseDecimal(callaza_a_sNumber), callaza_a_iDecimals, callaza_a_bGroups);
        }

        public string CALLAZA_m_TransformNumberToString(string callaza_a_sNumber, int callaza_a_iDecimals)
        {
            return CALLAZA_m_TransformNumberToString(CALLAZA_m_ParseDecimal(callaza_a_sNumber), callaza_a_iDecimals, false);
        }

        /// <summary>Fills a value with leading zeros to a length.</summary>
        public string CALLAZA_m_DoplnNaPocetZnakov(string callaza_a_sValue, int callaza_a_iLength)
        {
            return (callaza_a_sValue ?? "").PadLeft(callaza_a_iLength, '0');
        }

        public string CALLAZA_m_DoplnNaPocetZnakov(int callaza_a_iValue, int callaza_a_iLength)
        {
            return CALLAZA_m_DoplnNaPocetZnakov(callaza_a_iValue.ToString(CultureInfo.InvariantCulture), callaza_a_iLength);
        }

        /// <summary>
        /// Splits a number into its whole part and the digits of its fraction as the number has
        /// them, unrounded ("0" when it has none): -12.345 gives "-12" and "345", 0 gives "0" and "0".
        /// </summary>
        public void CALLAZA_m_RozdelCisloDecimal(string callaza_a_sNumber, out string callaza_a_sWhole, out string callaza_a_sFraction)
        {
            string callaza_l_s = CALLAZA_m_ParseDecimal(callaza_a_sNumber).ToString("0.############################", CultureInfo.InvariantCulture);
            int callaza_l_i = callaza_l_s.IndexOf('.');
            callaza_a_sWhole = callaza_l_i < 0 ? callaza_l_s : callaza_l_s.Substring(0, callaza_l_i);
            callaza_a_sFraction = callaza_l_i < 0 ? "0" : callaza_l_s.Substring(callaza_l_i + 1);
        }

        /// <summary>Rounds half away from zero.</summary>
        public decimal CALLAZA_m_ZaokruhliMatematicky(decimal callaza_a_dNumber, int callaza_a_iDecimals)
        {
            return Math.Round(callaza_a_dNumber, callaza_a_iDecimals, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Recodes a text for the bank and authority files: letters with diacritics become plain
        /// letters, characters outside the code page become "?" (code page "" = ASCII), upper case
        /// when asked.
        /// </summary>
        public string CALLAZA_m_PrekodujRetazec(string callaza_a_sText, string callaza_a_sCodePage, bool callaza_a_bUpper)
        {
            string callaza_l_sNormalized = (callaza_a_sText ?? "").Normalize(NormalizationForm.FormD);
            StringBuilder callaza_l_sb = new StringBuilder();
            foreach (char callaza_l_c in callaza_l_sNormalized)
            {
                if (CharUnicodeInfo.GetUnicodeCategory(callaza_l_c) != UnicodeCategory.NonSpacingMark)
                {
                    callaza_l_sb.Append(callaza_l_c);
                }
            }
            string callaza_l_s = callaza_l_sb.ToString().Normalize(NormalizationForm.FormC);
            Encoding callaza_l_enc = callaza_a_sCodePage == "" ? Encoding.ASCII : Encoding.GetEncoding(callaza_a_sCodePage);
            callaza_l_s = callaza_l_enc.GetString(callaza_l_enc.GetBytes(callaza_l_s));
            return callaza_a_bUpper ? callaza_l_s.ToUpperInvariant() : callaza_l_s;
        }

        public string CALLAZA_m_PrekodujRetazec(string callaza_a_sText)
        {
            return CALLAZA_m_PrekodujRetazec(callaza_a_sText, "", false);
        }

        #endregion

        #region Form items and matrix cells

        /// <summary>The value of an item as its data source holds it (a check box: checked, as bool).</summary>
        public object CALLAZA_m_GetItemValue(SAPbouiCOM.Form callaza_a_sboForm, string callaza_a_sItemUID)
        {
            object callaza_l_oSpecific = callaza_a_sboForm.Items.Item(callaza_a_sItemUID).Specific;
            if (callaza_l_oSpecific is EditText) return ((EditText)callaza_l_oSpecific).Value;
            if (callaza_l_oSpecific is ComboBox) return ((ComboBox)callaza_l_oSpecific).Value;
            if (callaza_l_oSpecific is CheckBox) return ((CheckBox)callaza_l_oSpecific).Checked;
            if (callaza_l_oSpecific is OptionBtn) return ((OptionBtn)callaza_l_oSpecific).Selected ? ((OptionBtn)callaza_l_oSpecific).ValOn : ((OptionBtn)callaza_l_oSpecific).ValOff;
            if (callaza_l_oSpecific is StaticText) return ((StaticText)callaza_l_oSpecific).Caption;
            if (callaza_l_oSpecific is Button) return ((Button)callaza_l_oSpecific).Caption;
            return "";
        }

        public object CALLAZA_m_GetItemValue(string callaza_a_sFormUID, string callaza_a_sItemUID)
        {
            return CALLAZA_m_GetItemValue(CALLAZA_p_SboApplication.Forms.Item(callaza_a_sFormUID), callaza_a_sItemUID);
        }

        /// <summary>Sets the value of an item (as its data source holds it).</summary>
        public void CALLAZA_m_SetItemValue(SAPbouiCOM.Form callaza_a_sboForm, string callaza_a_sItemUID, string callaza_a_sValue)
        {
            object callaza_l_oSpecific = callaza_a_sboForm.Items.Item(callaza_a_sItemUID).Specific;
            if (callaza_l_oSpecific is EditText) ((EditText)callaza_l_oSpecific).Value = callaza_a_sValue ?? "";
            else if (callaza_l_oSpecific is ComboBox) CALLAZA.Base.Form.CALLAZA_Item.CALLAZA_m_SelectCombo((ComboBox)callaza_l_oSpecific, callaza_a_sValue ?? "", callaza_a_sboForm);
            else if (callaza_l_oSpecific is CheckBox) ((CheckBox)callaza_l_oSpecific).Checked = callaza_a_sValue == ((CheckBox)callaza_l_oSpecific).ValOn;
            else if (callaza_l_oSpecific is OptionBtn) ((OptionBtn)callaza_l_oSpecific).Selected = callaza_a_sValue == ((OptionBtn)callaza_l_oSpecific).ValOn;
            else if (callaza_l_oSpecific is StaticText) ((StaticText)callaza_l_oSpecific).Caption = callaza_a_sValue ?? "";
            else if (callaza_l_oSpecific is Button) ((Button)callaza_l_oSpecific).Caption = callaza_a_sValue ?? "";
        }

        /// <summary>
        /// Sets the value of an item from any value: true/false checks a check box (else Y/N),
        /// other values as their text (dates yyyyMMdd, numbers with a point).
        /// </summary>
        public void CALLAZA_m_SetItemValue(SAPbouiCOM.Form callaza_a_sboForm, string callaza_a_sItemUID, object callaza_a_oValue)
        {
            if (callaza_a_oValue is bool)
            {
                object callaza_l_oSpecific = callaza_a_sboForm.Items.Item(callaza_a_sItemUID).Specific;
                if (callaza_l_oSpecific is CheckBox)
                {
                    ((CheckBox)callaza_l_oSpecific).Checked = (bool)callaza_a_oValue;
                    return;
                }
                CALLAZA_m_SetItemValue(callaza_a_sboForm, callaza_a_sItemUID, (bool)callaza_a_oValue ? "Y" : "N");
                return;
            }
            CALLAZA_m_SetItemValue(callaza_a_sboForm, callaza_a_sItemUID, CALLAZA_m_ToText(callaza_a_oValue));
        }

        /// <summary>Sets the value of an item of the client form with this UID.</summary>
        public void CALLAZA_m_SetItemValue(string callaza_a_sFormUID, string callaza_a_sItemUID, object callaza_a_oValue)
        {
            CALLAZA_m_SetItemValue(CALLAZA_p_SboApplication.Forms.Item(callaza_a_sFormUID), callaza_a_sItemUID, callaza_a_oValue);
        }

        /// <summary>Sets the value of an item of the client form of a type and count.</summary>
        public void CALLAZA_m_SetItemValue(int callaza_a_iFormType, int callaza_a_iFormCount, string callaza_a_sItemUID, string callaza_a_sValue)
        {
            CALLAZA_m_SetItemValue(CALLAZA_p_SboApplication.Forms.GetFormByTypeAndCount(callaza_a_iFormType, callaza_a_iFormCount), callaza_a_sItemUID, callaza_a_sValue);
        }

        /// <summary>The value of a matrix cell (column by its position) as its data source holds it.</summary>
        public string CALLAZA_m_GetMatrixCellValue(SAPbouiCOM.Matrix callaza_a_sboMatrix, int callaza_a_iColumn, int callaza_a_iRow)
        {
            return CALLAZA.Base.Form.CALLAZA_Matrix.CALLAZA_m_CellValue(callaza_a_sboMatrix.Columns.Item(callaza_a_iColumn).Cells.Item(callaza_a_iRow).Specific);
        }

        /// <summary>The value of a matrix cell as its data source holds it.</summary>
        public string CALLAZA_m_GetMatrixCellValue(SAPbouiCOM.Matrix callaza_a_sboMatrix, string callaza_a_sColumnUID, int callaza_a_iRow)
        {
            return CALLAZA.Base.Form.CALLAZA_Matrix.CALLAZA_m_CellValue(callaza_a_sboMatrix.Columns.Item(callaza_a_sColumnUID).Cells.Item(callaza_a_iRow).Specific);
        }

        public void CALLAZA_m_SetMatrixCellValue(SAPbouiCOM.Matrix callaza_a_sboMatrix, string callaza_a_sColumnUID, int callaza_a_iRow, string callaza_a_sValue)
        {
            CALLAZA.Base.Form.CALLAZA_Matrix.CALLAZA_m_SetCell(callaza_a_sboMatrix.Columns.Item(callaza_a_sColumnUID).Cells.Item(callaza_a_iRow).Specific, callaza_a_sValue);
        }

        /// <summary>
        /// Opens the client's form of a business object for the key in an item (through a linked
        /// button of that object).
        /// </summary>
        public void CALLAZA_m_LinkToBObject(SAPbouiCOM.Form callaza_a_sboForm, string callaza_a_sItemUID, BoLinkedObject callaza_a_LinkedObject)
        {
            CALLAZA_m_LinkToBObject(callaza_a_sboForm, callaza_a_sItemUID, callaza_a_LinkedObject, "");
        }

        public void CALLAZA_m_LinkToBObject(SAPbouiCOM.Form callaza_a_sboForm, string callaza_a_sItemUID, BoLinkedObject callaza_a_LinkedObject, string callaza_a_sLinkedObjectType)
        {
            SAPbouiCOM.Item callaza_l_sboItem = callaza_a_sboForm.Items.Item(callaza_a_sItemUID);
            LinkedButton callaza_l_sboLink = callaza_l_sboItem.Specific as LinkedButton;
            if (callaza_l_sboLink != null)
            {
                callaza_l_sboLink.LinkedObject = callaza_a_LinkedObject;
                if (!string.IsNullOrEmpty(callaza_a_sLinkedObjectType))
                {
                    callaza_l_sboLink.LinkedObjectType = callaza_a_sLinkedObjectType;
                }
            }
            callaza_l_sboItem.Click(BoCellClickType.ct_Linked);
        }

        #endregion
    }
}

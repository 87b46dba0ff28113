using System;
using System.Collections;
using System.Data;
using System.Globalization;
using System.IO;
using System.Text;

namespace CALLAZA.Base.AddOn
{
    /// <summary>
    /// Licence, demo and modules of the add-on, and the check of its database objects.
    /// The licence of a segment is a row of the licence table (CALLAZA_p_TableLIC, columns Code =
    /// add-on code, U_CALLAZA_LFROM, U_CALLAZA_LTO (yyyyMMdd), U_CALLAZA_ICO, U_CALLAZA_LKEY). Its
    /// key is the keyed hash (CALLAZA_Hashing) of LFROM + LTO + installation number + system number
    /// + hardware key + add-on code + ICO; the hash key is the first letter of the add-on code, the
    /// add-on name and the second letter of the code. A licence file (.DFL, see
    /// CALLAZA_m_ParseLicenceDFL) brings such keys.
    /// </summary>
    public partial class CALLAZA_AddOn
    {
        #region Licence properties

        /// <summary>The licence is checked when the add-on starts (demo mode when it does not verify).</summary>
        public bool CALLAZA_p_VerifyLicence { get; set; }
        public bool CALLAZA_p_LicenceValid { get; set; }
        public string CALLAZA_p_DFLicenceFrom { get; set; } = "";
        public string CALLAZA_p_DFLicenceTo { get; set; } = "";
        public string CALLAZA_p_DFLicenceACOD { get; set; } = "";
        public string CALLAZA_p_DFLicenceICO { get; set; } = "";

        public string CALLAZA_p_SBOInstallationNumber { get { return callaza_s_sSBOInstallationNumber; } }
        public string CALLAZA_p_SBOSystemNumber { get { return callaza_s_sSBOSystemNumber; } }
        public string CALLAZA_p_SBOHardwareKeyNumber { get { return callaza_s_sSBOHardwareKeyNumber; } }

        #endregion

        #region Licence

        /// <summary>
        /// Reads the installation's identifiers (installation number, system number, hardware
        /// key) from the settings CALLAZA_INSTALLATION_NUMBER, CALLAZA_SYSTEM_NUMBER and
        /// CALLAZA_HARDWARE_KEY. With callaza_a_bShowMessage an empty one is reported.
        /// </summary>
        public bool CALLAZA_m_GetSboLicence(bool callaza_a_bShowMessage, bool callaza_a_bRefresh)
        {
            if (callaza_a_bRefresh || callaza_s_sSBOInstallationNumber == "")
            {
                callaza_s_sSBOInstallationNumber = Environment.GetEnvironmentVariable("CALLAZA_INSTALLATION_NUMBER") ?? "";
                callaza_s_sSBOSystemNumber = Environment.GetEnvironmentVariable("CALLAZA_SYSTEM_NUMBER") ?? "";
                callaza_s_sSBOHardwareKeyNumber = Environment.GetEnvironmentVariable("CALLAZA_HARDWARE_KEY") ?? "";
            }
            bool callaza_l_bOK = callaza_s_sSBOInstallationNumber != "" && callaza_s_sSBOSystemNumber != "" && callaza_s_sSBOHardwareKeyNumber != "";
            if (!callaza_l_bOK && callaza_a_bShowMessage)
            {
                callaza_i_sboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgBaseBusiness("CALLAZA_AddOn", "CALLAZA_m_GetSboLicence_01"), 1, "OK", "", "");
            }
            return callaza_l_bOK;
        }

        /// <summary>
        /// The licence key of an add-on for a licence period and company.
        /// </summary>
        private string CALLAZA_m_ComputeLicenceKey(string callaza_a_sFrom, string callaza_a_sTo, string callaza_a_sICO)
        {
            byte[] callaza_l_baKey = Encoding.ASCII.GetBytes(CALLAZA_p_AddOnCode.Substring(0, 1) + CALLAZA_p_AddOnName + CALLAZA_p_AddOnCode.Substring(1, 1));
            string callaza_l_sText = callaza_a_sFrom + callaza_a_sTo + CALLAZA_p_SBOInstallationNumber + CALLAZA_p_SBOSystemNumber + CALLAZA_p_SBOHardwareKeyNumber + CALLAZA_p_AddOnCode + callaza_a_sICO;
            return new CALLAZA.Base.Hash.CALLAZA_Hashing(callaza_l_baKey, Encoding.ASCII).CALLAZA_m_ComputeHash(callaza_l_sText);
        }

        /// <summary>
        /// True when the add-on's licence key matches its period, company and installation and
        /// today lies in the period.
        /// </summary>
        public bool CALLAZA_m_VerifyLicences()
        {
            bool callaza_l_bValid = false;
            try
            {
                CALLAZA_m_GetSboLicence(false, false);
                string callaza_l_sToday = DateTime.Today.ToString("yyyyMMdd", CultureInfo.InvariantCulture);
                callaza_l_bValid = callaza_i_sLicenceKey != ""
                    && CALLAZA_p_DFLicenceACOD == CALLAZA_p_AddOnCode
                    && string.CompareOrdinal(CALLAZA_p_DFLicenceFrom, callaza_l_sToday) <= 0
                    && string.CompareOrdinal(callaza_l_sToday, CALLAZA_p_DFLicenceTo) <= 0
                    && callaza_i_sLicenceKey == CALLAZA_m_ComputeLicenceKey(CALLAZA_p_DFLicenceFrom, CALLAZA_p_DFLicenceTo, CALLAZA_p_DFLicenceICO);
            }
            catch
            {
                callaza_l_bValid = false;
            }
            CALLAZA_p_LicenceValid = callaza_l_bValid;
            return callaza_l_bValid;
        }

        /// <summary>
        /// Reads the stored licence of the add-on (none when the table or the row is missing).
        /// </summary>
        private void CALLAZA_m_ReadLicence()
        {
            try
            {
                SAPbobsCOM.Recordset callaza_l_rs = (SAPbobsCOM.Recordset)callaza_i_sboCompany.GetBusinessObject(SAPbobsCOM.BoObjectTypes.BoRecordset);
                callaza_l_rs.DoQuery("SELECT \"U_CALLAZA_LFROM\", \"U_CALLAZA_LTO\", \"U_CALLAZA_ICO\", \"U_CALLAZA_LKEY\" FROM \"@" + CALLAZA_p_TableLIC + "\" WHERE \"Code\" = @p0", CALLAZA_p_AddOnCode);
                if (callaza_l_rs.RecordCount > 0)
                {
                    CALLAZA_p_DFLicenceFrom = callaza_l_rs.Fields.Item(0).Value.ToString();
                    CALLAZA_p_DFLicenceTo = callaza_l_rs.Fields.Item(1).Value.ToString();
                    CALLAZA_p_DFLicenceICO = callaza_l_rs.Fields.Item(2).Value.ToString();
                    CALLAZA_p_DFLicenceACOD = CALLAZA_p_AddOnCode;
                    callaza_i_sLicenceKey = callaza_l_rs.Fields.Item(3).Value.ToString();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Takes the key computed for the new licence period as the add-on's licence key.
        /// </summary>
        public void CALLAZA_m_RegistryLicenceKeyDB2(string callaza_a_sHash)
        {
            callaza_i_sLicenceHash = callaza_a_sHash;
            callaza_i_sLicenceKey = callaza_a_sHash;
        }

        /// <summary>
        /// Stores the verified licence (period, company, key) in the licence table.
        /// </summary>
        public void CALLAZA_m_RegistryLicenceKeyDB()
        {
            CALLAZA.Base.Record.CALLAZA_Record callaza_l_clsRecord = new CALLAZA.Base.Record.CALLAZA_Record(callaza_i_sboCompany, CALLAZA_p_TableLIC);
            callaza_l_clsRecord.CALLAZA_p_Code = CALLAZA_p_AddOnCode;
            callaza_l_clsRecord.CALLAZA_p_Name = CALLAZA_p_AddOnCode;
            callaza_l_clsRecord.CALLAZA_m_SetUserFieldAndValue("U_CALLAZA_LFROM", CALLAZA_p_DFLicenceFrom);
            callaza_l_clsRecord.CALLAZA_m_SetUserFieldAndValue("U_CALLAZA_LTO", CALLAZA_p_DFLicenceTo);
            callaza_l_clsRecord.CALLAZA_m_SetUserFieldAndValue("U_CALLAZA_ICO", CALLAZA_p_DFLicenceICO);
            callaza_l_clsRecord.CALLAZA_m_SetUserFieldAndValue("U_CALLAZA_LKEY", callaza_i_sLicenceHash);
            CALLAZA.Base.Record.CALLAZA_RecordResult callaza_l_clsResult = callaza_l_clsRecord.CALLAZA_m_AddOrUpdate();
            if (callaza_l_clsResult.CALLAZA_p_IsError)
            {
                throw new Exception(callaza_l_clsResult.CALLAZA_p_ErrorDescription);
            }
        }

        /// <summary>
        /// Reads a licence file (.DFL) into the work rows of the licence form. The file is XML:
        ///   &lt;DFL&gt;
        ///     &lt;licence version="1" clientid="ICO"/&gt;
        ///     &lt;segment acod="KB" lstart="yyyyMMdd" lstop="yyyyMMdd" lkey="..."/&gt;
        ///     &lt;modul acod="KB" code="PLPR" subcode="" reg="Y"/&gt;
        ///   &lt;/DFL&gt;
        /// Each work row (a Hashtable with ACOD and CLASS, the segment's add-on) gets Parsed,
        /// ClientID, LStart, LStop, LKey, Modul (its module rows), ErrMsg and Valid: valid is a
        /// segment row whose key matches (CALLAZA_m_ComputeLicenceKey of that segment) and whose
        /// period has not ended.
        /// </summary>
        public bool CALLAZA_m_ParseLicenceDFL(string callaza_a_sFileName, SAPbouiCOM.Form callaza_a_sboForm, ref string callaza_a_sVersion, ref ArrayList callaza_a_alWork)
        {
            DataSet callaza_l_ds = new DataSet();
            try
            {
                callaza_l_ds.ReadXml(callaza_a_sFileName, XmlReadMode.Auto);
            }
            catch (Exception callaza_l_e)
            {
                callaza_i_sboApplication.MessageBox(callaza_l_e.Message, 1, "OK", "", "");
                return false;
            }
            if (!callaza_l_ds.Tables.Contains("licence") || !callaza_l_ds.Tables.Contains("segment") || callaza_l_ds.Tables["licence"].Rows.Count == 0)
            {
                callaza_i_sboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgBaseBusiness("CALLAZA_AddOn", "CALLAZA_m_ParseLicenceDFL_01"), 1, "OK", "", "");
                return false;
            }
            DataTable callaza_l_dtLicence = callaza_l_ds.Tables["licence"];
            callaza_a_sVersion = callaza_l_dtLicence.Columns.Contains("version") ? callaza_l_dtLicence.Rows[0]["version"].ToString() : "";
            string callaza_l_sClientID = callaza_l_dtLicence.Columns.Contains("clientid") ? callaza_l_dtLicence.Rows[0]["clientid"].ToString() : "";
            string callaza_l_sToday = DateTime.Today.ToString("yyyyMMdd", CultureInfo.InvariantCulture);
            DataTable callaza_l_dtModul = callaza_l_ds.Tables.Contains("modul") ? callaza_l_ds.Tables["modul"] : null;

            foreach (Hashtable callaza_l_htWork in callaza_a_alWork)
            {
                string callaza_l_sACOD = callaza_l_htWork["ACOD"].ToString();
                DataRow[] callaza_l_adrSegment = callaza_l_ds.Tables["segment"].Select("acod='" + callaza_l_sACOD.Replace("'", "''") + "'");
                if (callaza_l_adrSegment.Length == 0)
                {
                    continue;
                }
                DataRow callaza_l_dr = callaza_l_adrSegment[0];
                CALLAZA_AddOn callaza_l_clsSegment = (CALLAZA_AddOn)callaza_l_htWork["CLASS"];
                callaza_l_htWork["Parsed"] = true;
                callaza_l_htWork["ClientID"] = callaza_l_sClientID;
                callaza_l_htWork["LStart"] = callaza_l_dr["lstart"].ToString();
                callaza_l_htWork["LStop"] = callaza_l_dr["lstop"].ToString();
                callaza_l_htWork["LKey"] = callaza_l_dr["lkey"].ToString();
                callaza_l_htWork["Modul"] = callaza_l_dtModul != null && callaza_l_dtModul.Columns.Contains("acod") ? callaza_l_dtModul.Select("acod='" + callaza_l_sACOD.Replace("'", "''") + "'") : new DataRow[0];

                string callaza_l_sKey = callaza_l_clsSegment.CALLAZA_m_ComputeLicenceKey(callaza_l_dr["lstart"].ToString(), callaza_l_dr["lstop"].ToString(), callaza_l_sClientID);
                if (callaza_l_dr["lkey"].ToString() != callaza_l_sKey)
                {
                    callaza_l_htWork["ErrMsg"] = CALLAZA_Lang.CALLAZA_m_GetErrMsgBaseBusiness("CALLAZA_AddOn", "CALLAZA_m_ParseLicenceDFL_02");
                    callaza_l_htWork["Valid"] = false;
                }
                else if (string.CompareOrdinal(callaza_l_dr["lstop"].ToString(), callaza_l_sToday) < 0)
                {
                    callaza_l_htWork["ErrMsg"] = CALLAZA_Lang.CALLAZA_m_GetErrMsgBaseBusiness("CALLAZA_AddOn", "CALLAZA_m_ParseLicenceDFL_03");
                    callaza_l_htWork["Valid"] = false;
                }
                else
                {
                    callaza_l_htWork["Valid"] = true;
                }
            }
            return true;
        }

        #endregion

        #region Demo

        /// <summary>
        /// Sets the demo mode from the licence check; the segments override it with their demo
        /// flag.
        /// </summary>
        public virtual void CALLAZA_m_UseDemoSetting()
        {
            CALLAZA_m_VerifyLicences();
        }

        /// <summary>Demo mode on (the licence did not verify).</summary>
        public virtual void CALLAZA_m_UseDemoSettingT()
        {
            CALLAZA_p_LicenceValid = false;
        }

        /// <summary>Demo mode off (the licence verified).</summary>
        public virtual void CALLAZA_m_UseDemoSettingF()
        {
            CALLAZA_p_LicenceValid = true;
        }

        #endregion

        #region Modules

        /// <summary>
        /// True when a module (with a sub-module, or "" for none) of the add-on is registered by
        /// its licence: the licence verifies and its row in the module table (U_CALLAZA_CODE,
        /// U_CALLAZA_SCOD) has U_CALLAZA_REG = 'Y'.
        /// </summary>
        public bool CALLAZA_m_IsRegisteredModul(string callaza_a_sModul, string callaza_a_sSubModul)
        {
            if (!CALLAZA_m_VerifyLicences())
            {
                return false;
            }
            try
            {
                SAPbobsCOM.Recordset callaza_l_rs = (SAPbobsCOM.Recordset)callaza_i_sboCompany.GetBusinessObject(SAPbobsCOM.BoObjectTypes.BoRecordset);
                callaza_l_rs.DoQuery("SELECT \"U_CALLAZA_REG\" FROM \"@" + CALLAZA_p_TableMODUL + "\" WHERE \"U_CALLAZA_CODE\" = @p0 AND COALESCE(\"U_CALLAZA_SCOD\", '') = @p1", callaza_a_sModul, callaza_a_sSubModul ?? "");
                return callaza_l_rs.RecordCount > 0 && callaza_l_rs.Fields.Item(0).Value.ToString() == "Y";
            }
            catch
            {
                return false;
            }
        }

        #endregion

        #region Database check

        /// <summary>
        /// True when the company has every user table and user field of the add-on's company
        /// resource. The resource (CALLAZA_Company.xml) is:
        ///   &lt;Company version="1"&gt;
        ///     &lt;Table name="CALLAZA_ABNAS" description=".." type="bott_NoObject"&gt;
        ///       &lt;Column name="CALLAZA_SUPE" description=".." type="db_Alpha" size="100" subtype="st_None"
        ///               default="" mandatory="N" linkedtable=""&gt;
        ///         &lt;ValidValue value="Y" description="Yes"/&gt;
        ///       &lt;/Column&gt;
        ///     &lt;/Table&gt;
        ///   &lt;/Company&gt;
        /// Table names are without "@", column names without "U_"; type is the user table's kind
        /// (bott_NoObject, bott_MasterData, bott_MasterDataLines, bott_Document,
        /// bott_DocumentLines, bott_NoObjectAutoIncrement) or "system" for a table of the client
        /// (e.g. OINV), which only gets the fields. Column types: db_Alpha, db_Memo, db_Numeric,
        /// db_Date, db_Float; subtypes st_None, st_Price, st_Sum, st_Quantity, st_Rate,
        /// st_Percentage, st_Measurement, st_Time, st_Address, st_Phone, st_Link, st_Image.
        /// </summary>
        public bool CALLAZA_m_TestCompany(DataSet callaza_a_dsCompany)
        {
            try
            {
                if (callaza_a_dsCompany == null || !callaza_a_dsCompany.Tables.Contains("Table"))
                {
                    return true;
                }
                SAPbobsCOM.Recordset callaza_l_rs = (SAPbobsCOM.Recordset)callaza_i_sboCompany.GetBusinessObject(SAPbobsCOM.BoObjectTypes.BoRecordset);
                foreach (DataRow callaza_l_drTable in callaza_a_dsCompany.Tables["Table"].Rows)
                {
                    string callaza_l_sTable = callaza_l_drTable["name"].ToString();
                    string callaza_l_sTableID = CALLAZA.Base.DBGenerSql.CALLAZA_DBGenerSQL.CALLAZA_m_TableID(callaza_l_drTable);
                    if (callaza_l_sTableID.StartsWith("@"))
                    {
                        callaza_l_rs.DoQuery("SELECT 1 FROM \"OUTB\" WHERE \"TableName\" = @p0", callaza_l_sTable);
                        if (callaza_l_rs.RecordCount == 0)
                        {
                            return false;
                        }
                    }
                    if (callaza_a_dsCompany.Relations.Contains("Table_Column"))
                    {
                        foreach (DataRow callaza_l_drColumn in callaza_l_drTable.GetChildRows("Table_Column"))
                        {
                            callaza_l_rs.DoQuery("SELECT 1 FROM \"CUFD\" WHERE \"TableID\" = @p0 AND \"AliasID\" = @p1", callaza_l_sTableID, callaza_l_drColumn["name"].ToString());
                            if (callaza_l_rs.RecordCount == 0)
                            {
                                return false;
                            }
                        }
                    }
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Makes sure the directory of the user's reports exists.
        /// </summary>
        public void CALLAZA_m_HandleUserReports()
        {
            if (!Directory.Exists(CALLAZA_p_RptDirectoryPath))
            {
                Directory.CreateDirectory(CALLAZA_p_RptDirectoryPath);
            }
        }

        /// <summary>
        /// Makes sure the directory of the logs exists.
        /// </summary>
        public void CALLAZA_m_HandleUserLogs()
        {
            if (!Directory.Exists(CALLAZA_p_LogsDirectoryPath))
            {
                Directory.CreateDirectory(CALLAZA_p_LogsDirectoryPath);
            }
        }

        #endregion
    }
}

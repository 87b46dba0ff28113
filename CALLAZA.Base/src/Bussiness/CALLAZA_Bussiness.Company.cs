using System;
using System.Collections;
using System.Data;
using System.Globalization;
using System.IO;
using System.Net;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Xml;
using SAPbouiCOM;

namespace CALLAZA.Base.Bussiness
{
    /// <summary>
    /// Versions, modules, settings, users and other company data of an add-on.
    ///
    /// Version rows: the main add-on's in CALLAZA_p_TableVERXX (U_CALLAZA_ACODE, VAD, VDB, VSP,
    /// VOB, VCL, CLC, DTIN, TDB, VUP), the segments' in CALLAZA_p_TableSEGMXX (U_CALLAZA_SGCODE,
    /// SGACT, VSG, VDB, VSP, VOB, VCL, CLC, DTIN, ACODE, AVER, VUP, TDB); the newest row (highest
    /// Code) of an add-on counts. The module table of an add-on (CALLAZA_p_TableMODUL) has a row
    /// per module and sub-module: U_CALLAZA_CODE, U_CALLAZA_SCOD, Name (description),
    /// U_CALLAZA_REG (registered by the licence, Y/N), U_CALLAZA_ENBL (switched on, Y/N).
    /// </summary>
    public partial class CALLAZA_Bussiness
    {
        #region Versions

        private static string CALLAZA_m_Field(DataRow callaza_a_dr, string callaza_a_sColumn)
        {
            return callaza_a_dr != null && callaza_a_dr.Table.Columns.Contains(callaza_a_sColumn) ? callaza_a_dr[callaza_a_sColumn].ToString() : "";
        }

        /// <summary>
        /// Reads the newest version row of an add-on (callaza_a_bMain: the main add-on's table)
        /// into the keys pk, ad, db, sp, ob, cl, clc, dt, akt, up, tdb (all "" when there is none);
        /// true when there is one. An error is shown when callaza_a_bShowError, else the table
        /// counts as having no row.
        /// </summary>
        public bool CALLAZA_m_CheckVersionTable88(string callaza_a_sTable, string callaza_a_sAddOnCode, bool callaza_a_bMain, ref Hashtable callaza_a_htVersions, bool callaza_a_bShowError)
        {
            DataRow callaza_l_dr = null;
            try
            {
                System.Data.DataTable callaza_l_dt = CALLAZA_m_GetDataTableParams("SELECT * FROM \"@" + callaza_a_sTable.TrimStart('@') + "\" WHERE \"" + (callaza_a_bMain ? "U_CALLAZA_ACODE" : "U_CALLAZA_SGCODE") + "\" = @p0 ORDER BY \"Code\" DESC", callaza_a_sAddOnCode);
                callaza_l_dr = callaza_l_dt.Rows.Count > 0 ? callaza_l_dt.Rows[0] : null;
            }
            catch (Exception callaza_l_e)
            {
                if (callaza_a_bShowError)
                {
                    CALLAZA_p_SboApplication.MessageBox(callaza_l_e.Message, 1, "OK", "", "");
                }
            }
            if (callaza_a_htVersions == null)
            {
                callaza_a_htVersions = new Hashtable();
            }
            callaza_a_htVersions["pk"] = CALLAZA_m_Field(callaza_l_dr, "Code");
            callaza_a_htVersions["ad"] = CALLAZA_m_Field(callaza_l_dr, callaza_a_bMain ? "U_CALLAZA_VAD" : "U_CALLAZA_VSG");
            callaza_a_htVersions["db"] = CALLAZA_m_Field(callaza_l_dr, "U_CALLAZA_VDB");
            callaza_a_htVersions["sp"] = CALLAZA_m_Field(callaza_l_dr, "U_CALLAZA_VSP");
            callaza_a_htVersions["ob"] = CALLAZA_m_Field(callaza_l_dr, "U_CALLAZA_VOB");
            callaza_a_htVersions["cl"] = CALLAZA_m_Field(callaza_l_dr, "U_CALLAZA_VCL");
            callaza_a_htVersions["clc"] = CALLAZA_m_Field(callaza_l_dr, "U_CALLAZA_CLC");
            callaza_a_htVersions["dt"] = CALLAZA_m_Field(callaza_l_dr, "U_CALLAZA_DTIN");
            callaza_a_htVersions["up"] = CALLAZA_m_Field(callaza_l_dr, "U_CALLAZA_VUP");
            callaza_a_htVersions["tdb"] = CALLAZA_m_Field(callaza_l_dr, "U_CALLAZA_TDB");
            callaza_a_htVersions["akt"] = callaza_l_dr == null ? "" : callaza_a_bMain ? "Y" : CALLAZA_m_Field(callaza_l_dr, "U_CALLAZA_SGACT");
            return callaza_l_dr != null;
        }

        /// <summary>
        /// Reads an add-on's row of the older version table (one row per add-on, the main
        /// add-on's columns) into the same keys; true when there is one.
        /// </summary>
        public bool CALLAZA_m_CheckVersionTable2007(string callaza_a_sTable, string callaza_a_sAddOnCode, ref Hashtable callaza_a_htVersions)
        {
            return CALLAZA_m_CheckVersionTable88(callaza_a_sTable, callaza_a_sAddOnCode, true, ref callaza_a_htVersions, false);
        }

        /// <summary>
        /// Takes an add-on's rows out of the older version table and gives them back.
        /// </summary>
        public System.Data.DataTable CALLAZA_m_MoveVersionTable2007(string callaza_a_sTable, string callaza_a_sAddOnCode)
        {
            string callaza_l_sTable = "\"@" + callaza_a_sTable.TrimStart('@') + "\"";
            System.Data.DataTable callaza_l_dt = CALLAZA_m_GetDataTableParams("SELECT * FROM " + callaza_l_sTable + " WHERE \"U_CALLAZA_ACODE\" = @p0", callaza_a_sAddOnCode);
            CALLAZA_m_ExecParams("DELETE FROM " + callaza_l_sTable + " WHERE \"U_CALLAZA_ACODE\" = @p0", callaza_a_sAddOnCode);
            return callaza_l_dt;
        }

        /// <summary>
        /// The version rows of a segment in the segments' version table.
        /// </summary>
        public System.Data.DataTable CALLAZA_m_GetVCLS(string callaza_a_sAddOnCode)
        {
            return CALLAZA_m_GetDataTableParams("SELECT * FROM \"@" + callaza_i_clsAddOnBase.CALLAZA_p_TableSEGMXX + "\" WHERE \"U_CALLAZA_SGCODE\" = @p0 ORDER BY \"Code\"", callaza_a_sAddOnCode);
        }

        /// <summary>
        /// Runs the check of a segment before its upgrade: a query whose first value, when there is
        /// one and it is not empty or "0", is the reason the upgrade must not run.
        /// </summary>
        public bool m_CheckBeforeActions(string callaza_a_sSelect, ref string callaza_a_sErrMsg)
        {
            if (string.IsNullOrEmpty(callaza_a_sSelect))
            {
                return true;
            }
            try
            {
                string callaza_l_sValue = CALLAZA_m_GetFirstValueFromRecord(callaza_a_sSelect).Trim();
                if (callaza_l_sValue == "" || callaza_l_sValue == "0")
                {
                    return true;
                }
                callaza_a_sErrMsg = callaza_l_sValue;
                return false;
            }
            catch (Exception callaza_l_e)
            {
                callaza_a_sErrMsg = callaza_l_e.Message;
                return false;
            }
        }

        #endregion

        #region Modules

        private CALLAZA.Base.Record.CALLAZA_Record CALLAZA_m_ModulRecord(string callaza_a_sCode, string callaza_a_sSubCode, out bool callaza_a_bExists)
        {
            string callaza_l_sTable = callaza_i_clsAddOnBase.CALLAZA_p_TableMODUL;
            string callaza_l_sCode = CALLAZA_m_GetFirstValueFromRecordParams("SELECT \"Code\" FROM \"@" + callaza_l_sTable + "\" WHERE \"U_CALLAZA_CODE\" = @p0 AND COALESCE(\"U_CALLAZA_SCOD\", '') = @p1", callaza_a_sCode, callaza_a_sSubCode ?? "");
            callaza_a_bExists = callaza_l_sCode != "";
            CALLAZA.Base.Record.CALLAZA_Record callaza_l_clsRecord = new CALLAZA.Base.Record.CALLAZA_Record(CALLAZA_p_SboCompany, callaza_l_sTable);
            callaza_l_clsRecord.CALLAZA_p_Code = callaza_a_bExists ? callaza_l_sCode : callaza_a_sCode + (string.IsNullOrEmpty(callaza_a_sSubCode) ? "" : "_" + callaza_a_sSubCode);
            return callaza_l_clsRecord;
        }

        private void CALLAZA_m_CheckResult(CALLAZA.Base.Record.CALLAZA_RecordResult callaza_a_clsResult)
        {
            if (callaza_a_clsResult.CALLAZA_p_IsError)
            {
                throw new Exception(callaza_a_clsResult.CALLAZA_p_ErrorDescription);
            }
        }

        /// <summary>
        /// Writes a module of the add-on into its module table: code, sub-code, module
        /// description, sub-module description. A new module is not registered and switched on.
        /// </summary>
        public void CALLAZA_m_SetModuls(ArrayList callaza_a_alValues)
        {
            bool callaza_l_bExists;
            CALLAZA.Base.Record.CALLAZA_Record callaza_l_clsRecord = CALLAZA_m_ModulRecord(callaza_a_alValues[0].ToString(), callaza_a_alValues[1].ToString(), out callaza_l_bExists);
            string callaza_l_sName = callaza_a_alValues[3].ToString() != "" ? callaza_a_alValues[3].ToString() : callaza_a_alValues[2].ToString();
            callaza_l_clsRecord.CALLAZA_p_Name = callaza_l_sName.Length > 100 ? callaza_l_sName.Substring(0, 100) : callaza_l_sName;
            callaza_l_clsRecord.CALLAZA_m_SetUserFieldAndValue("U_CALLAZA_CODE", callaza_a_alValues[0].ToString());
            callaza_l_clsRecord.CALLAZA_m_SetUserFieldAndValue("U_CALLAZA_SCOD", callaza_a_alValues[1].ToString());
            if (!callaza_l_bExists)
            {
                callaza_l_clsRecord.CALLAZA_m_SetUserFieldAndValue("U_CALLAZA_REG", "N");
                callaza_l_clsRecord.CALLAZA_m_SetUserFieldAndValue("U_CALLAZA_ENBL", "Y");
            }
            CALLAZA_m_CheckResult(callaza_l_bExists ? callaza_l_clsRecord.CALLAZA_m_Update() : callaza_l_clsRecord.CALLAZA_m_Add());
        }

        /// <summary>
        /// Marks a module as registered by the licence or not: code, sub-code, Y/N.
        /// </summary>
        public void CALLAZA_m_RegistryModuls(ArrayList callaza_a_alValues)
        {
            bool callaza_l_bExists;
            CALLAZA.Base.Record.CALLAZA_Record callaza_l_clsRecord = CALLAZA_m_ModulRecord(callaza_a_alValues[0].ToString(), callaza_a_alValues[1].ToString(), out callaza_l_bExists);
            callaza_l_clsRecord.CALLAZA_m_SetUserFieldAndValue("U_CALLAZA_CODE", callaza_a_alValues[0].ToString());
            callaza_l_clsRecord.CALLAZA_m_SetUserFieldAndValue("U_CALLAZA_SCOD", callaza_a_alValues[1].ToString());
            callaza_l_clsRecord.CALLAZA_m_SetUserFieldAndValue("U_CALLAZA_REG", callaza_a_alValues[2].ToString());
            if (!callaza_l_bExists)
            {
                callaza_l_clsRecord.CALLAZA_m_SetUserFieldAndValue("U_CALLAZA_ENBL", "Y");
            }
            CALLAZA_m_CheckResult(callaza_l_bExists ? callaza_l_clsRecord.CALLAZA_m_Update() : callaza_l_clsRecord.CALLAZA_m_Add());
        }

        /// <summary>
        /// Switches a module on or off: code, sub-code, Y/N.
        /// </summary>
        public void CALLAZA_m_ActiveModuls(ArrayList callaza_a_alValues)
        {
            bool callaza_l_bExists;
            CALLAZA.Base.Record.CALLAZA_Record callaza_l_clsRecord = CALLAZA_m_ModulRecord(callaza_a_alValues[0].ToString(), callaza_a_alValues[1].ToString(), out callaza_l_bExists);
            callaza_l_clsRecord.CALLAZA_m_SetUserFieldAndValue("U_CALLAZA_CODE", callaza_a_alValues[0].ToString());
            callaza_l_clsRecord.CALLAZA_m_SetUserFieldAndValue("U_CALLAZA_SCOD", callaza_a_alValues[1].ToString());
            callaza_l_clsRecord.CALLAZA_m_SetUserFieldAndValue("U_CALLAZA_ENBL", callaza_a_alValues[2].ToString());
            if (!callaza_l_bExists)
            {
                callaza_l_clsRecord.CALLAZA_m_SetUserFieldAndValue("U_CALLAZA_REG", "N");
            }
            CALLAZA_m_CheckResult(callaza_l_bExists ? callaza_l_clsRecord.CALLAZA_m_Update() : callaza_l_clsRecord.CALLAZA_m_Add());
        }

        /// <summary>
        /// True when a module of the add-on may be used: it is switched on (not U_CALLAZA_ENBL =
        /// 'N') and it is free, or in demo mode it is open to the demo, or else the licence
        /// registered it. A module the add-on does not know is not permitted. With
        /// callaza_a_bShowMessage a refusal is shown.
        /// </summary>
        public bool CALLAZA_m_IsPermittedModul(string callaza_a_sModul, string callaza_a_sSubModul, bool callaza_a_bUseDemo, bool callaza_a_bShowMessage)
        {
            CALLAZA.Base.AddOn.CALLAZA_AddOn callaza_l_clsAddOn = callaza_i_clsAddOnBase;
            string callaza_l_sKey = callaza_a_sSubModul == null ? callaza_a_sModul : callaza_a_sModul + ";" + callaza_a_sSubModul;
            object callaza_l_oFlags = callaza_a_sSubModul == null ? callaza_l_clsAddOn.CALLAZA_p_Moduls[callaza_a_sModul] : callaza_l_clsAddOn.CALLAZA_p_SubModuls[callaza_l_sKey];
            bool callaza_l_bPermitted = false;
            if (callaza_l_oFlags != null && CALLAZA_m_IsModulEnabled(callaza_a_sModul, callaza_a_sSubModul ?? ""))
            {
                string[] callaza_l_asFlags = callaza_l_oFlags.ToString().Split(';');
                if (callaza_l_asFlags[0] == "Y")
                {
                    callaza_l_bPermitted = true;
                }
                else if (callaza_a_bUseDemo)
                {
                    callaza_l_bPermitted = callaza_l_asFlags.Length > 1 && callaza_l_asFlags[1] == "Y";
                }
                else
                {
                    callaza_l_bPermitted = callaza_l_clsAddOn.CALLAZA_m_IsRegisteredModul(callaza_a_sModul, callaza_a_sSubModul ?? "");
                }
            }
            if (!callaza_l_bPermitted && callaza_a_bShowMessage)
            {
                CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgBaseBusiness("CALLAZA_Bussiness", "CALLAZA_m_IsPermittedModul_01").Replace("%par1%", callaza_l_sKey), 1, "OK", "", "");
            }
            return callaza_l_bPermitted;
        }

        public bool CALLAZA_m_IsPermittedModul(string callaza_a_sModul, bool callaza_a_bUseDemo, bool callaza_a_bShowMessage)
        {
            return CALLAZA_m_IsPermittedModul(callaza_a_sModul, null, callaza_a_bUseDemo, callaza_a_bShowMessage);
        }

        public bool CALLAZA_m_IsPermittedModul(string callaza_a_sModul, bool callaza_a_bUseDemo)
        {
            return CALLAZA_m_IsPermittedModul(callaza_a_sModul, null, callaza_a_bUseDemo, false);
        }

        public bool CALLAZA_m_IsPermittedModul(string callaza_a_sModul)
        {
            return CALLAZA_m_IsPermittedModul(callaza_a_sModul, null, false, false);
        }

        public bool CALLAZA_m_IsRegisteredModul(string callaza_a_sModul, string callaza_a_sSubModul)
        {
            return callaza_i_clsAddOnBase.CALLAZA_m_IsRegisteredModul(callaza_a_sModul, callaza_a_sSubModul);
        }

        private bool CALLAZA_m_IsModulEnabled(string callaza_a_sModul, string callaza_a_sSubModul)
        {
            try
            {
                return CALLAZA_m_GetFirstValueFromRecordParams("SELECT \"U_CALLAZA_ENBL\" FROM \"@" + callaza_i_clsAddOnBase.CALLAZA_p_TableMODUL + "\" WHERE \"U_CALLAZA_CODE\" = @p0 AND COALESCE(\"U_CALLAZA_SCOD\", '') = @p1", callaza_a_sModul, callaza_a_sSubModul) != "N";
            }
            catch
            {
                return true;
            }
        }

        #endregion

        #region Reports

        /// <summary>
        /// Checks a report of the add-on: code, type code, descriptions SK/CZ/EN, version. Its
        /// report file must be in the reports directory. The result line is "code...T" or
        /// "code...F".
        /// </summary>
        public bool CALLAZA_m_SetRpts(ArrayList callaza_a_alValues, out ArrayList callaza_a_alResults)
        {
            callaza_a_alResults = new ArrayList();
            string callaza_l_sCode = callaza_a_alValues[0].ToString();
            bool callaza_l_bOK = File.Exists(callaza_i_clsAddOnBase.CALLAZA_p_RptDirectoryPath + callaza_l_sCode + callaza_i_clsAddOnBase.CALLAZA_p_RptExtension);
            callaza_a_alResults.Add(callaza_l_sCode + (callaza_l_bOK ? "...T" : "...F"));
            return callaza_l_bOK;
        }

        /// <summary>
        /// Adds a menu item of a report to the client's menu: menu UID, parent menu UID, caption,
        /// position and three more values of the report. The result line is "UID...T" or
        /// "UID...F" (no such parent menu).
        /// </summary>
        public bool CALLAZA_m_SetRptSAPMenus(ArrayList callaza_a_alValues, out ArrayList callaza_a_alResults)
        {
            callaza_a_alResults = new ArrayList();
            string callaza_l_sUID = callaza_a_alValues[0].ToString();
            string callaza_l_sParent = callaza_a_alValues[1].ToString();
            SAPbouiCOM.Application callaza_l_sboApp = CALLAZA_p_SboApplication;
            bool callaza_l_bOK = callaza_l_sboApp.Menus.Exists(callaza_l_sParent);
            if (callaza_l_bOK && !callaza_l_sboApp.Menus.Exists(callaza_l_sUID))
            {
                Menus callaza_l_sboMenus = callaza_l_sboApp.Menus.Item(callaza_l_sParent).SubMenus;
                int callaza_l_iPosition;
                if (!int.TryParse(callaza_a_alValues[3].ToString(), out callaza_l_iPosition))
                {
                    callaza_l_iPosition = callaza_l_sboMenus.Count;
                }
                callaza_l_sboMenus.Add(callaza_l_sUID, callaza_a_alValues[2].ToString(), BoMenuType.mt_STRING, callaza_l_iPosition);
            }
            callaza_a_alResults.Add(callaza_l_sUID + (callaza_l_bOK ? "...T" : "...F"));
            return callaza_l_bOK;
        }

        #endregion

        #region Settings, licence backup

        private string CALLAZA_m_SettingsValue(string callaza_a_sTable, string callaza_a_sField)
        {
            return CALLAZA_m_GetFirstValueFromRecord("SELECT \"" + callaza_a_sField.Replace("\"", "") + "\" FROM \"@" + callaza_a_sTable + "\" ORDER BY \"Code\"");
        }

        /// <summary>A field of the main add-on's settings (its settings table).</summary>
        public string CALLAZA_m_GetNastaveniaMain(string callaza_a_sField)
        {
            CALLAZA.Base.AddOn.CALLAZA_AddOn callaza_l_clsMain = callaza_i_clsAddOnBase.CALLAZA_p_MainAddOn.CALLAZA_p_MainClass ?? callaza_i_clsAddOnBase;
            return CALLAZA_m_SettingsValue(callaza_l_clsMain.CALLAZA_p_TableNAS, callaza_a_sField);
        }

        /// <summary>A field of the settings all add-ons share (the table PrefixNamespace + "XXNAS").</summary>
        public string CALLAZA_m_GetNastaveniaDF(string callaza_a_sField)
        {
            return CALLAZA_m_SettingsValue(callaza_i_clsAddOnBase.CALLAZA_p_PrefixNamespace + "XXNAS", callaza_a_sField);
        }

        /// <summary>The settings table of the add-on (its rows).</summary>
        public System.Data.DataTable CALLAZA_m_GetNastavenia()
        {
            return CALLAZA_m_GetDataTable("SELECT * FROM \"@" + callaza_i_clsAddOnBase.CALLAZA_p_TableNAS + "\" ORDER BY \"Code\"", true);
        }

        /// <summary>
        /// Keeps the add-on's current licence as the row Code = add-on code + "_OLD" of the licence
        /// table.
        /// </summary>
        public void CALLAZA_m_BackupOldLicence()
        {
            CALLAZA.Base.AddOn.CALLAZA_AddOn callaza_l_clsAddOn = callaza_i_clsAddOnBase;
            string callaza_l_sTable = "\"@" + callaza_l_clsAddOn.CALLAZA_p_TableLIC + "\"";
            try
            {
                CALLAZA_m_ExecParams("DELETE FROM " + callaza_l_sTable + " WHERE \"Code\" = @p0", callaza_l_clsAddOn.CALLAZA_p_AddOnCode + "_OLD");
                CALLAZA_m_ExecParams("INSERT INTO " + callaza_l_sTable + " (\"Code\", \"Name\", \"U_CALLAZA_LFROM\", \"U_CALLAZA_LTO\", \"U_CALLAZA_ICO\", \"U_CALLAZA_LKEY\") SELECT @p1, @p1, \"U_CALLAZA_LFROM\", \"U_CALLAZA_LTO\", \"U_CALLAZA_ICO\", \"U_CALLAZA_LKEY\" FROM " + callaza_l_sTable + " WHERE \"Code\" = @p0", callaza_l_clsAddOn.CALLAZA_p_AddOnCode, callaza_l_clsAddOn.CALLAZA_p_AddOnCode + "_OLD");
            }
            catch (Exception callaza_l_e)
            {
                throw new Exception(CALLAZA_Lang.CALLAZA_m_GetErrMsgBaseBusiness("CALLAZA_Bussiness", "CALLAZA_m_BackupOldLicence_01") + "\r\n" + callaza_l_e.Message, callaza_l_e);
            }
        }

        #endregion

        #region Users

        /// <summary>The name of a user of the company.</summary>
        public bool CALLAZA_m_GetUserName(int callaza_a_iUserSign, ref string callaza_a_sName)
        {
            callaza_a_sName = CALLAZA_m_GetFirstValueFromRecordParams("SELECT \"U_NAME\" FROM \"OUSR\" WHERE \"USERID\" = @p0", callaza_a_iUserSign);
            return callaza_a_sName != "";
        }

        /// <summary>The user code of the logged-on user.</summary>
        public string CALLAZA_m_GetCurrentUserName()
        {
            return CALLAZA_p_SboCompany.UserName;
        }

        /// <summary>The contact data of a user: eMail and MobilePhoneNumber.</summary>
        public Hashtable CALLAZA_m_GetUserContact(int callaza_a_iUserSign)
        {
            Hashtable callaza_l_ht = new Hashtable();
            callaza_l_ht["eMail"] = CALLAZA_m_GetFirstValueFromRecordParams("SELECT \"E_Mail\" FROM \"OUSR\" WHERE \"USERID\" = @p0", callaza_a_iUserSign);
            callaza_l_ht["MobilePhoneNumber"] = "";
            return callaza_l_ht;
        }

        /// <summary>
        /// The employee record of a user (FIRSTNAME, LASTNAME, OFFICETEL, MOBILE, EMAIL); the keys
        /// stay as given when the user has no employee record.
        /// </summary>
        public void CALLAZA_m_GetEmployeeInfo(int callaza_a_iUserSign, ref Hashtable callaza_a_htInfo)
        {
            System.Data.DataTable callaza_l_dt;
            try
            {
                callaza_l_dt = CALLAZA_m_GetDataTableParams("SELECT \"firstName\", \"lastName\", \"officeTel\", \"mobile\", \"email\" FROM \"OHEM\" WHERE \"userId\" = @p0", callaza_a_iUserSign);
            }
            catch
            {
                return;
            }
            if (callaza_l_dt.Rows.Count > 0)
            {
                DataRow callaza_l_dr = callaza_l_dt.Rows[0];
                callaza_a_htInfo["FIRSTNAME"] = callaza_l_dr[0].ToString();
                callaza_a_htInfo["LASTNAME"] = callaza_l_dr[1].ToString();
                callaza_a_htInfo["OFFICETEL"] = callaza_l_dr[2].ToString();
                callaza_a_htInfo["MOBILE"] = callaza_l_dr[3].ToString();
                callaza_a_htInfo["EMAIL"] = callaza_l_dr[4].ToString();
            }
        }

        #endregion

        #region Files and web

        /// <summary>
        /// The text of a file; an encrypted file (callaza_a_bCrypted) is decrypted with the key
        /// named callaza_a_sKeyName.
        /// </summary>
        public string CALLAZA_m_GetTextFileContent(string callaza_a_sFileName, bool callaza_a_bCrypted, string callaza_a_sKeyName)
        {
            if (callaza_a_bCrypted)
            {
                using (FileStream callaza_l_stm = new FileStream(callaza_a_sFileName, FileMode.Open, FileAccess.Read))
                {
                    return CALLAZA_p_GlobalCrypting.CALLAZA_m_DecryptDataG(callaza_a_sKeyName, callaza_l_stm);
                }
            }
            return File.ReadAllText(callaza_a_sFileName, Encoding.Default);
        }

        /// <summary>
        /// Calls a web service with GET (base address + path + "?" + query) and gives its JSON
        /// answer as a table: the JSON is read as XML (root element callaza_a_sRoot) and the
        /// elements named callaza_a_sTable become the rows.
        /// </summary>
        public System.Data.DataTable m_CallWebServiceGET(string callaza_a_sBaseUrl, string callaza_a_sPath, string callaza_a_sQuery, string callaza_a_sRoot, string callaza_a_sTable, ref string callaza_a_sErrMsg)
        {
            // the callers read an empty error text as a successful call
            callaza_a_sErrMsg = "";
            try
            {
                string callaza_l_sUrl = callaza_a_sBaseUrl + callaza_a_sPath + (string.IsNullOrEmpty(callaza_a_sQuery) ? "" : "?" + callaza_a_sQuery.TrimStart('?'));
                byte[] callaza_l_baJson;
                using (WebClient callaza_l_web = new WebClient())
                {
                    callaza_l_baJson = callaza_l_web.DownloadData(callaza_l_sUrl);
                }
                XmlDocument callaza_l_xmlDoc = new XmlDocument();
                using (XmlDictionaryReader callaza_l_rdr = JsonReaderWriterFactory.CreateJsonReader(callaza_l_baJson, XmlDictionaryReaderQuotas.Max))
                {
                    callaza_l_xmlDoc.Load(callaza_l_rdr);
                }
                System.Data.DataTable callaza_l_dt = new System.Data.DataTable(callaza_a_sTable);
                XmlElement callaza_l_xmlRoot = callaza_l_xmlDoc.DocumentElement;
                if (callaza_l_xmlRoot == null || callaza_l_xmlRoot.Name != callaza_a_sRoot)
                {
                    return callaza_l_dt;
                }
                foreach (XmlNode callaza_l_xmlList in callaza_l_xmlRoot.GetElementsByTagName(callaza_a_sTable))
                {
                    foreach (XmlNode callaza_l_xmlItem in callaza_l_xmlList.ChildNodes)
                    {
                        DataRow callaza_l_dr = callaza_l_dt.NewRow();
                        foreach (XmlNode callaza_l_xmlField in callaza_l_xmlItem.ChildNodes)
                        {
                            if (!callaza_l_dt.Columns.Contains(callaza_l_xmlField.Name))
                            {
                                callaza_l_dt.Columns.Add(callaza_l_xmlField.Name, typeof(string));
                            }
                            callaza_l_dr[callaza_l_xmlField.Name] = callaza_l_xmlField.InnerText;
                        }
                        callaza_l_dt.Rows.Add(callaza_l_dr);
                    }
                }
                return callaza_l_dt;
            }
            catch (Exception callaza_l_e)
            {
                callaza_a_sErrMsg = callaza_l_e.Message;
                return null;
            }
        }

        #endregion

        #region Matrix of a form

        /// <summary>
        /// Fills a matrix of a client form with the rows of a query (see CALLAZA_Matrix for how
        /// the columns are matched).
        /// </summary>
        public void CALLAZA_m_SetMatrixFromDataSupply(SAPbouiCOM.Form callaza_a_sboForm, string callaza_a_sMatrixUID, string callaza_a_sSelect)
        {
            CALLAZA.Base.Form.CALLAZA_Matrix.CALLAZA_m_FillMatrix((SAPbouiCOM.Matrix)callaza_a_sboForm.Items.Item(callaza_a_sMatrixUID).Specific, CALLAZA_m_GetDataTable(callaza_a_sSelect, true).Select(), true);
        }

        #endregion

        #region Queries with parameters

        /// <summary>A query with values bound to @p0, @p1 ...</summary>
        public System.Data.DataTable CALLAZA_m_GetDataTableParams(string callaza_a_sSelect, params object[] callaza_a_aoValues)
        {
            SAPbobsCOM.Recordset callaza_l_rs = (SAPbobsCOM.Recordset)CALLAZA_p_SboCompany.GetBusinessObject(SAPbobsCOM.BoObjectTypes.BoRecordset);
            callaza_l_rs.DoQuery(callaza_a_sSelect, callaza_a_aoValues);
            return CALLAZA_m_RecordsetToTable(callaza_l_rs, true);
        }

        public string CALLAZA_m_GetFirstValueFromRecordParams(string callaza_a_sSelect, params object[] callaza_a_aoValues)
        {
            System.Data.DataTable callaza_l_dt = CALLAZA_m_GetDataTableParams(callaza_a_sSelect, callaza_a_aoValues);
            return callaza_l_dt.Rows.Count > 0 && callaza_l_dt.Columns.Count > 0 ? callaza_l_dt.Rows[0][0].ToString() : "";
        }

        public void CALLAZA_m_ExecParams(string callaza_a_sCommand, params object[] callaza_a_aoValues)
        {
            ((SAPbobsCOM.Recordset)CALLAZA_p_SboCompany.GetBusinessObject(SAPbobsCOM.BoObjectTypes.BoRecordset)).DoQuery(callaza_a_sCommand, callaza_a_aoValues);
        }

        #endregion
    }
}

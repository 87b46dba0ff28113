using System;
using System.Collections;
using System.Data;
using System.Globalization;

namespace CALLAZA.Base.Bussiness
{
    /// <summary>
    /// Saved sortings of the matrices of a form and the add-on's parameters.
    /// A sorting is a row of CALLAZA_p_TableSRT: Code, Name (its name), U_CALLAZA_FORM (the form),
    /// U_CALLAZA_SORT (the ORDER BY text, e.g. "S_Kod" ASC), U_CALLAZA_SORTS (the text shown),
    /// U_CALLAZA_DFLT (Y: the form's default). A parameter is a row of CALLAZA_p_TablePAR:
    /// U_CALLAZA_GRP, U_CALLAZA_KEY, U_CALLAZA_VAL.
    /// </summary>
    public partial class CALLAZA_Bussiness
    {
        /// <summary>The value of the valid values of the sorting combo that opens the sort dialog.</summary>
        public const string CALLAZA_c_NewSorting = "*";

        private string CALLAZA_m_SortTable()
        {
            return "\"@" + callaza_i_clsAddOnBase.CALLAZA_p_TableSRT + "\"";
        }

        private string CALLAZA_m_NextCode(string callaza_a_sTable)
        {
            long callaza_l_lMax = 0;
            foreach (DataRow callaza_l_dr in CALLAZA_m_GetDataTableParams("SELECT \"Code\" FROM " + callaza_a_sTable).Rows)
            {
                long callaza_l_l;
                if (long.TryParse(callaza_l_dr[0].ToString(), NumberStyles.None, CultureInfo.InvariantCulture, out callaza_l_l) && callaza_l_l > callaza_l_lMax)
                {
                    callaza_l_lMax = callaza_l_l;
                }
            }
            return (callaza_l_lMax + 1).ToString(CultureInfo.InvariantCulture).PadLeft(8, '0');
        }

        /// <summary>
        /// The default sorting of a form (its ORDER BY text and shown text); a form that has none
        /// gets the given one (named by the column) as its default: its sorting with that ORDER BY
        /// text when it has one (its default was deleted), else a new one.
        /// </summary>
        public bool m_SortTableGetDflt(string callaza_a_sForm, string callaza_a_sName, string callaza_a_sSort, string callaza_a_sSortShown, out string callaza_a_sDfltSort, out string callaza_a_sDfltSortShown)
        {
            System.Data.DataTable callaza_l_dt = CALLAZA_m_GetDataTableParams("SELECT \"U_CALLAZA_SORT\", \"U_CALLAZA_SORTS\" FROM " + CALLAZA_m_SortTable() + " WHERE \"U_CALLAZA_FORM\" = @p0 AND \"U_CALLAZA_DFLT\" = 'Y' ORDER BY \"Code\"", callaza_a_sForm);
            if (callaza_l_dt.Rows.Count > 0)
            {
                callaza_a_sDfltSort = callaza_l_dt.Rows[0][0].ToString();
                callaza_a_sDfltSortShown = callaza_l_dt.Rows[0][1].ToString();
                return true;
            }
            string callaza_l_sErrMsg, callaza_l_sCode, callaza_l_sName;
            callaza_a_sDfltSort = callaza_a_sSort;
            callaza_a_sDfltSortShown = callaza_a_sSortShown;
            if (m_SortTableTestColsC(callaza_a_sForm, callaza_a_sSort, out callaza_l_sCode, out callaza_l_sName) == 2)
            {
                return m_SortTableSetDflt(callaza_a_sForm, callaza_l_sCode, out callaza_l_sErrMsg);
            }
            return m_SortTableUpSert(callaza_a_sForm, callaza_a_sName, callaza_a_sSort, callaza_a_sSortShown, true, false, "", out callaza_l_sErrMsg);
        }

        /// <summary>
        /// The query of the valid values of a form's sorting combo: the sortings (ORDER BY text,
        /// shown text) and an entry that opens the sort dialog (its value in callaza_a_sNewSorting).
        /// </summary>
        public string m_SortTableGetVV(string callaza_a_sForm, out string callaza_a_sNewSorting)
        {
            callaza_a_sNewSorting = CALLAZA_c_NewSorting;
            string callaza_l_sText = CALLAZA_Lang.CALLAZA_m_GetErrMsgBaseBusiness("CALLAZA_Bussiness", "m_SortTableGetVV_01");
            return "SELECT \"U_CALLAZA_SORT\", \"U_CALLAZA_SORTS\" FROM " + CALLAZA_m_SortTable() + " WHERE \"U_CALLAZA_FORM\" = '" + callaza_a_sForm.Replace("'", "''") + "'"
                + " UNION ALL SELECT '" + CALLAZA_c_NewSorting + "', '" + callaza_l_sText.Replace("'", "''") + "' FROM \"DUMMY\"";
        }

        /// <summary>
        /// Checks a sorting name or text of a form. "sort": the sorting with this ORDER BY text
        /// (its name and text in the two results). "add" / "rename": the name is not used by
        /// another sorting of the form (the name, or the reason it can not be used, in the first
        /// result).
        /// </summary>
        public bool m_SortTableTestName(string callaza_a_sForm, string callaza_a_sName, string callaza_a_sMode, ref string callaza_a_sOut1, ref string callaza_a_sOut2)
        {
            if (callaza_a_sMode == "sort")
            {
                System.Data.DataTable callaza_l_dt = CALLAZA_m_GetDataTableParams("SELECT \"Name\", \"U_CALLAZA_SORT\" FROM " + CALLAZA_m_SortTable() + " WHERE \"U_CALLAZA_FORM\" = @p0 AND \"U_CALLAZA_SORT\" = @p1", callaza_a_sForm, callaza_a_sName);
                if (callaza_l_dt.Rows.Count == 0)
                {
                    return false;
                }
                callaza_a_sOut1 = callaza_l_dt.Rows[0][0].ToString();
                callaza_a_sOut2 = callaza_l_dt.Rows[0][1].ToString();
                return true;
            }
            string callaza_l_sName = (callaza_a_sName ?? "").Trim();
            if (callaza_l_sName == "" || CALLAZA_m_GetFirstValueFromRecordParams("SELECT \"Code\" FROM " + CALLAZA_m_SortTable() + " WHERE \"U_CALLAZA_FORM\" = @p0 AND \"Name\" = @p1", callaza_a_sForm, callaza_l_sName) != "")
            {
                callaza_a_sOut1 = CALLAZA_Lang.CALLAZA_m_GetErrMsgBaseBusiness("CALLAZA_Bussiness", "m_SortTableTestName_01").Replace("%par1%", callaza_l_sName);
                return false;
            }
            callaza_a_sOut1 = callaza_l_sName;
            return true;
        }

        /// <summary>
        /// 2 when the form already has a sorting with this ORDER BY text (its code and name given
        /// back), else 0 with a proposed name.
        /// </summary>
        public int m_SortTableTestColsC(string callaza_a_sForm, string callaza_a_sSort, out string callaza_a_sCode, out string callaza_a_sName)
        {
            System.Data.DataTable callaza_l_dt = CALLAZA_m_GetDataTableParams("SELECT \"Code\", \"Name\" FROM " + CALLAZA_m_SortTable() + " WHERE \"U_CALLAZA_FORM\" = @p0 AND \"U_CALLAZA_SORT\" = @p1", callaza_a_sForm, callaza_a_sSort);
            if (callaza_l_dt.Rows.Count > 0)
            {
                callaza_a_sCode = callaza_l_dt.Rows[0][0].ToString();
                callaza_a_sName = callaza_l_dt.Rows[0][1].ToString();
                return 2;
            }
            callaza_a_sCode = "";
            int callaza_l_iCount = CALLAZA_m_ParseInt(CALLAZA_m_GetFirstValueFromRecordParams("SELECT COUNT(*) FROM " + CALLAZA_m_SortTable() + " WHERE \"U_CALLAZA_FORM\" = @p0", callaza_a_sForm));
            callaza_a_sName = CALLAZA_Lang.CALLAZA_m_GetErrMsgBaseBusiness("CALLAZA_Bussiness", "m_SortTableTestColsC_01") + " " + (callaza_l_iCount + 1).ToString(CultureInfo.InvariantCulture);
            return 0;
        }

        /// <summary>
        /// Saves a sorting of a form: the row with the code (callaza_a_bUpdate) or a new one; a
        /// default sorting takes the default from the form's other sortings.
        /// </summary>
        public bool m_SortTableUpSert(string callaza_a_sForm, string callaza_a_sName, string callaza_a_sSort, string callaza_a_sSortShown, bool callaza_a_bDefault, bool callaza_a_bUpdate, string callaza_a_sCode, out string callaza_a_sErrMsg)
        {
            callaza_a_sErrMsg = "";
            try
            {
                bool callaza_l_bUpdate = callaza_a_bUpdate && !string.IsNullOrEmpty(callaza_a_sCode);
                string callaza_l_sCode = callaza_l_bUpdate ? callaza_a_sCode : CALLAZA_m_NextCode(CALLAZA_m_SortTable());
                if (callaza_a_bDefault)
                {
                    CALLAZA_m_ExecParams("UPDATE " + CALLAZA_m_SortTable() + " SET \"U_CALLAZA_DFLT\" = 'N' WHERE \"U_CALLAZA_FORM\" = @p0", callaza_a_sForm);
                }
                CALLAZA.Base.Record.CALLAZA_Record callaza_l_clsRecord = new CALLAZA.Base.Record.CALLAZA_Record(CALLAZA_p_SboCompany, callaza_i_clsAddOnBase.CALLAZA_p_TableSRT);
                callaza_l_clsRecord.CALLAZA_p_Code = callaza_l_sCode;
                callaza_l_clsRecord.CALLAZA_p_Name = callaza_a_sName;
                callaza_l_clsRecord.CALLAZA_m_SetUserFieldAndValue("U_CALLAZA_FORM", callaza_a_sForm);
                callaza_l_clsRecord.CALLAZA_m_SetUserFieldAndValue("U_CALLAZA_SORT", callaza_a_sSort);
                callaza_l_clsRecord.CALLAZA_m_SetUserFieldAndValue("U_CALLAZA_SORTS", callaza_a_sSortShown);
                callaza_l_clsRecord.CALLAZA_m_SetUserFieldAndValue("U_CALLAZA_DFLT", callaza_a_bDefault ? "Y" : "N");
                CALLAZA.Base.Record.CALLAZA_RecordResult callaza_l_clsResult = callaza_l_bUpdate ? callaza_l_clsRecord.CALLAZA_m_Update() : callaza_l_clsRecord.CALLAZA_m_Add();
                callaza_a_sErrMsg = callaza_l_clsResult.CALLAZA_p_ErrorDescription;
                return !callaza_l_clsResult.CALLAZA_p_IsError;
            }
            catch (Exception callaza_l_e)
            {
                callaza_a_sErrMsg = callaza_l_e.Message;
                return false;
            }
        }

        /// <summary>Makes a sorting the form's default.</summary>
        public bool m_SortTableSetDflt(string callaza_a_sForm, string callaza_a_sCode, out string callaza_a_sErrMsg)
        {
            callaza_a_sErrMsg = "";
            try
            {
                CALLAZA_m_ExecParams("UPDATE " + CALLAZA_m_SortTable() + " SET \"U_CALLAZA_DFLT\" = CASE WHEN \"Code\" = @p1 THEN 'Y' ELSE 'N' END WHERE \"U_CALLAZA_FORM\" = @p0", callaza_a_sForm, callaza_a_sCode);
                return true;
            }
            catch (Exception callaza_l_e)
            {
                callaza_a_sErrMsg = callaza_l_e.Message;
                return false;
            }
        }

        /// <summary>Deletes a sorting.</summary>
        public bool m_SortTableDelete(string callaza_a_sCode, out string callaza_a_sErrMsg)
        {
            callaza_a_sErrMsg = "";
            try
            {
                CALLAZA_m_ExecParams("DELETE FROM " + CALLAZA_m_SortTable() + " WHERE \"Code\" = @p0", callaza_a_sCode);
                return true;
            }
            catch (Exception callaza_l_e)
            {
                callaza_a_sErrMsg = callaza_l_e.Message;
                return false;
            }
        }

        /// <summary>
        /// Shows the sortings of a form in the matrix CALLAZA_MSort: Col1 code, Col2 name, Col3
        /// the ORDER BY text without its outer quotes, Col4 the shown text, Col5 default
        /// (true/false).
        /// </summary>
        public void m_SortTableBrowse(SAPbouiCOM.Form callaza_a_sboForm, string callaza_a_sForm)
        {
            SAPbouiCOM.Matrix callaza_l_sboMatrix = (SAPbouiCOM.Matrix)callaza_a_sboForm.Items.Item("CALLAZA_MSort").Specific;
            foreach (DataRow callaza_l_dr in CALLAZA_m_GetDataTableParams("SELECT \"Code\", \"Name\", \"U_CALLAZA_SORT\", \"U_CALLAZA_SORTS\", \"U_CALLAZA_DFLT\" FROM " + CALLAZA_m_SortTable() + " WHERE \"U_CALLAZA_FORM\" = @p0 ORDER BY \"Code\"", callaza_a_sForm).Rows)
            {
                callaza_l_sboMatrix.AddRow(1, -1);
                int callaza_l_iRow = callaza_l_sboMatrix.RowCount;
                string callaza_l_sSort = callaza_l_dr[2].ToString();
                if (callaza_l_sSort.Length > 1 && callaza_l_sSort.StartsWith("\"") && callaza_l_sSort.EndsWith("\""))
                {
                    callaza_l_sSort = callaza_l_sSort.Substring(1, callaza_l_sSort.Length - 2);
                }
                CALLAZA_m_SetMatrixCellValue(callaza_l_sboMatrix, "Col1", callaza_l_iRow, callaza_l_dr[0].ToString());
                CALLAZA_m_SetMatrixCellValue(callaza_l_sboMatrix, "Col2", callaza_l_iRow, callaza_l_dr[1].ToString());
                CALLAZA_m_SetMatrixCellValue(callaza_l_sboMatrix, "Col3", callaza_l_iRow, callaza_l_sSort);
                CALLAZA_m_SetMatrixCellValue(callaza_l_sboMatrix, "Col4", callaza_l_iRow, callaza_l_dr[3].ToString());
                CALLAZA_m_SetMatrixCellValue(callaza_l_sboMatrix, "Col5", callaza_l_iRow, callaza_l_dr[4].ToString() == "Y" ? "true" : "false");
            }
        }

        /// <summary>A parameter of the add-on ("" when it is not set).</summary>
        public string m_GetParamTable(string callaza_a_sGroup, string callaza_a_sKey)
        {
            return CALLAZA_m_GetFirstValueFromRecordParams("SELECT \"U_CALLAZA_VAL\" FROM \"@" + callaza_i_clsAddOnBase.CALLAZA_p_TablePAR + "\" WHERE \"U_CALLAZA_GRP\" = @p0 AND \"U_CALLAZA_KEY\" = @p1", callaza_a_sGroup, callaza_a_sKey);
        }

        /// <summary>Sets a parameter of the add-on.</summary>
        public bool m_SetParamTable(string callaza_a_sGroup, string callaza_a_sKey, string callaza_a_sValue)
        {
            string callaza_l_sTable = "\"@" + callaza_i_clsAddOnBase.CALLAZA_p_TablePAR + "\"";
            string callaza_l_sCode = CALLAZA_m_GetFirstValueFromRecordParams("SELECT \"Code\" FROM " + callaza_l_sTable + " WHERE \"U_CALLAZA_GRP\" = @p0 AND \"U_CALLAZA_KEY\" = @p1", callaza_a_sGroup, callaza_a_sKey);
            CALLAZA.Base.Record.CALLAZA_Record callaza_l_clsRecord = new CALLAZA.Base.Record.CALLAZA_Record(CALLAZA_p_SboCompany, callaza_i_clsAddOnBase.CALLAZA_p_TablePAR);
            callaza_l_clsRecord.CALLAZA_p_Code = callaza_l_sCode != "" ? callaza_l_sCode : CALLAZA_m_NextCode(callaza_l_sTable);
            callaza_l_clsRecord.CALLAZA_m_SetUserFieldAndValue("U_CALLAZA_GRP", callaza_a_sGroup);
            callaza_l_clsRecord.CALLAZA_m_SetUserFieldAndValue("U_CALLAZA_KEY", callaza_a_sKey);
            callaza_l_clsRecord.CALLAZA_m_SetUserFieldAndValue("U_CALLAZA_VAL", callaza_a_sValue);
            return !(callaza_l_sCode != "" ? callaza_l_clsRecord.CALLAZA_m_Update() : callaza_l_clsRecord.CALLAZA_m_Add()).CALLAZA_p_IsError;
        }
    }
}

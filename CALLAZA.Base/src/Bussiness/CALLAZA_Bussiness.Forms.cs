using System;
using System.Collections;
using System.Globalization;
using System.Text.RegularExpressions;
using SAPbouiCOM;

namespace CALLAZA.Base.Bussiness
{
    /// <summary>
    /// Helpers on the client's forms and objects: matrices, permissions, company settings.
    /// </summary>
    public partial class CALLAZA_Bussiness
    {
        /// <summary>The client (the same as CALLAZA_p_SboApplication).</summary>
        public SAPbouiCOM.Application CALLAZA_p_ApplicationSBO { get { return CALLAZA_p_SboApplication; } }

        /// <summary>The language of the texts (SK, CZ or EN).</summary>
        public string CALLAZA_m_GetLanguage()
        {
            return CALLAZA_Lang.CALLAZA_p_MessagesLng;
        }

        /// <summary>
        /// Takes a key pressed in a password item: the password is kept in callaza_a_sPassword
        /// (backspace removes its last character, any other character is added) and the item shows
        /// one '*' per character.
        /// </summary>
        public void CALLAZA_m_CitajHeslo(int callaza_a_iCharPressed, BoModifiersEnum callaza_a_Modifiers, CALLAZA.Base.Form.CALLAZA_Item callaza_a_clsItem, ref string callaza_a_sPassword)
        {
            string callaza_l_sPassword = callaza_a_sPassword ?? "";
            if (callaza_a_iCharPressed == 8)
            {
                if (callaza_l_sPassword.Length > 0)
                {
                    callaza_l_sPassword = callaza_l_sPassword.Substring(0, callaza_l_sPassword.Length - 1);
                }
            }
            else if (callaza_a_iCharPressed >= 32 && (callaza_a_Modifiers & (BoModifiersEnum.mt_CTRL | BoModifiersEnum.mt_ALT)) == 0)
            {
                callaza_l_sPassword += ((char)callaza_a_iCharPressed).ToString();
            }
            callaza_a_sPassword = callaza_l_sPassword;
            callaza_a_clsItem.CALLAZA_p_Value = new string('*', callaza_l_sPassword.Length);
        }

        /// <summary>
        /// A date of the client or of SQL, or the text of a date value in the current culture
        /// (DateTime.MinValue when it is none).
        /// </summary>
        public DateTime CALLAZA_m_ParseDateTime(string callaza_a_sValue)
        {
            DateTime callaza_l_dt;
            if (CALLAZA_m_TryParseDate(callaza_a_sValue, out callaza_l_dt))
            {
                return callaza_l_dt;
            }
            return DateTime.TryParse(callaza_a_sValue, CultureInfo.CurrentCulture, DateTimeStyles.None, out callaza_l_dt) ? callaza_l_dt : DateTime.MinValue;
        }

        /// <summary>
        /// An amount shown with its currency (e.g. "EUR 1 250,00") without the currency code.
        /// </summary>
        public string CALLAZA_m_OdstranKodMeny(string callaza_a_sAmount)
        {
            return Regex.Replace(callaza_a_sAmount ?? "", "[A-Za-z$€£]", "").Trim();
        }

        /// <summary>Runs a command written for the HANA database; false and the error text when it fails.</summary>
        public bool CALLAZA_m_ExecSQLCommandH(string callaza_a_sCommand, ref string callaza_a_sErrMsg)
        {
            return CALLAZA_m_ExecSQLCommand(callaza_a_sCommand, ref callaza_a_sErrMsg);
        }

        /// <summary>
        /// True when the logged-on user has full permission for a business object of the client
        /// (its permission id, e.g. "oUsers"); with callaza_a_bShowMessage a refusal is shown.
        /// </summary>
        public bool CALLAZA_m_ObjectPermission(string callaza_a_sPermissionID, bool callaza_a_bShowMessage)
        {
            SAPbobsCOM.SBObob callaza_l_sboBob = (SAPbobsCOM.SBObob)CALLAZA_p_SboCompany.GetBusinessObject(SAPbobsCOM.BoObjectTypes.BoBridge);
            SAPbobsCOM.Recordset callaza_l_rs = callaza_l_sboBob.GetSystemPermission(CALLAZA_p_SboCompany.UserName, callaza_a_sPermissionID);
            bool callaza_l_bPermitted = callaza_l_rs.RecordCount > 0 && callaza_l_rs.Fields.Item(0).Value.ToString() == "1";
            if (!callaza_l_bPermitted && callaza_a_bShowMessage)
            {
                CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgBaseBusiness("CALLAZA_Bussiness", "CALLAZA_m_ObjectPermission_01").Replace("%par1%", callaza_a_sPermissionID), 1, "OK", "", "");
            }
            return callaza_l_bPermitted;
        }

        /// <summary>
        /// True when the company works with branches (the administration's MltpBrnchs = 'Y'; a
        /// company without that setting has none).
        /// </summary>
        public bool CALLAZA_m_EnableBranches()
        {
            try
            {
                return CALLAZA_m_GetFirstValueFromRecord("SELECT \"MltpBrnchs\" FROM \"OADM\"") == "Y";
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// A setting of the company by its name: EnableAccountSegmentation ("True"/"False", from
        /// the administration's EnbSgmnAct; a company without it has none). False for a name it
        /// does not know.
        /// </summary>
        public bool CALLAZA_m_GetCompanyInfo(string callaza_a_sCode, ref string callaza_a_sValue)
        {
            switch (callaza_a_sCode)
            {
                case "EnableAccountSegmentation":
                    string callaza_l_sValue = "";
                    try
                    {
                        callaza_l_sValue = CALLAZA_m_GetFirstValueFromRecord("SELECT \"EnbSgmnAct\" FROM \"OADM\"");
                    }
                    catch
                    {
                    }
                    callaza_a_sValue = callaza_l_sValue == "Y" ? bool.TrueString : bool.FalseString;
                    return true;
            }
            callaza_a_sValue = "";
            return false;
        }

        /// <summary>Only one row of a matrix of a client form can be selected.</summary>
        public void CALLAZA_m_MatrixSelectionModeSingle(SAPbouiCOM.Form callaza_a_sboForm, string callaza_a_sMatrixUID)
        {
            ((SAPbouiCOM.Matrix)callaza_a_sboForm.Items.Item(callaza_a_sMatrixUID).Specific).SelectionMode = BoMatrixSelect.ms_Single;
        }

        /// <summary>No row of a matrix of a client form can be selected.</summary>
        public void CALLAZA_m_MatrixSelectionModeNone(SAPbouiCOM.Form callaza_a_sboForm, string callaza_a_sMatrixUID)
        {
            ((SAPbouiCOM.Matrix)callaza_a_sboForm.Items.Item(callaza_a_sMatrixUID).Specific).SelectionMode = BoMatrixSelect.ms_None;
        }

        /// <summary>The rows (from 1) of a matrix whose column holds a value.</summary>
        public ArrayList CALLAZA_m_GetMatrixRowsIndexes(SAPbouiCOM.Form callaza_a_sboForm, SAPbouiCOM.Matrix callaza_a_sboMatrix, string callaza_a_sColumnUID, string callaza_a_sValue)
        {
            ArrayList callaza_l_alRows = new ArrayList();
            for (int callaza_l_iRow = 1; callaza_l_iRow <= callaza_a_sboMatrix.RowCount; callaza_l_iRow++)
            {
                if (CALLAZA_m_GetMatrixCellValue(callaza_a_sboMatrix, callaza_a_sColumnUID, callaza_l_iRow) == callaza_a_sValue)
                {
                    callaza_l_alRows.Add(callaza_l_iRow);
                }
            }
            return callaza_l_alRows;
        }

        /// <summary>A cell of a matrix of a client form (column by UID or position).</summary>
        public string CALLAZA_m_GetMatrixCellValueFromSAPForm(SAPbouiCOM.Matrix callaza_a_sboMatrix, object callaza_a_oColumn, int callaza_a_iRow)
        {
            return CALLAZA.Base.Form.CALLAZA_Matrix.CALLAZA_m_CellValue(callaza_a_sboMatrix.Columns.Item(callaza_a_oColumn).Cells.Item(callaza_a_iRow).Specific);
        }

        /// <summary>
        /// Sets a matrix cell as the user enters a value (a combo box cell by its value).
        /// </summary>
        public void CALLAZA_m_SetMatrixCellValueWV(SAPbouiCOM.Matrix callaza_a_sboMatrix, string callaza_a_sColumnUID, int callaza_a_iRow, string callaza_a_sValue)
        {
            CALLAZA_m_SetMatrixCellValue(callaza_a_sboMatrix, callaza_a_sColumnUID, callaza_a_iRow, callaza_a_sValue);
        }
    }
}

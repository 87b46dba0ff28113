/*
 * Decides whether a form may save another record while demo mode is on. The parent form's full
 * type name, and for CALLAZA_SAPFORM a module code, picks a numbered query in the CALLAZA_DEMO SQL
 * file; the first row of its result supplies the current count, the limit and a message key. The
 * shorter overloads add defaults (message discarded, adding a record, empty module code) and each
 * ends in the five-argument version. The demo switch, the last parent form and the last error
 * message live in static fields shared by all callers.
 */
using CALLAZA.Base;
using CALLAZA.Base.BaseForm;
using CALLAZA.Base.DataSupply;
using CALLAZA.Base.Form;
using System;

namespace CALLAZA.BANKA
{
    public partial class CALLAZA_DEMO
    {
        /// <summary>
        /// Serves both as the SQL file's base name and as the language section for error texts.
        /// </summary>
        private const string callaza_i_sFormName = "CALLAZA_DEMO";
        /// <summary>
        /// Written only when a limit is hit, so it keeps the last message between calls.
        /// </summary>
        private static string callaza_i_sErrMsg = "";
        /// <summary>
        /// When false, every check returns true without running a query.
        /// </summary>
        private static bool callaza_i_bUseDemo = true;
        private static CALLAZA_Form callaza_i_clsParentForm;

        public static bool CALLAZA_p_UseDemo
        {
            get { return callaza_i_bUseDemo; }
            set { callaza_i_bUseDemo = value; }
        }

        public static bool CALLAZA_m_CheckDemo(object callaza_a_ParentObject, CALLAZA_Bussiness callaza_a_clsBussiness)
        {
            // Same check with the message thrown away.
            string dummy = "";
            return CALLAZA_m_CheckDemo(callaza_a_ParentObject, callaza_a_clsBussiness, out dummy);
        }
        public static bool CALLAZA_m_CheckDemo(object callaza_a_ParentObject, CALLAZA_Bussiness callaza_a_clsBussiness, out string callaza_a_sErrorMessage)
        {
            callaza_a_sErrorMessage = "";
            // Defaults to the adding case, so the current count itself is compared with the limit.
            return CALLAZA_m_CheckDemo(callaza_a_ParentObject, callaza_a_clsBussiness, out callaza_a_sErrorMessage, true);
        }
        public static bool CALLAZA_m_CheckDemo(object callaza_a_ParentObject, CALLAZA_Bussiness callaza_a_clsBussiness, out string callaza_a_sErrorMessage, bool callaza_a_bAdd)
        {
            callaza_a_sErrorMessage = "";
            // With an empty module code, a CALLAZA_SAPFORM parent matches no module and passes.
            return CALLAZA_m_CheckDemo(callaza_a_ParentObject, callaza_a_clsBussiness, out callaza_a_sErrorMessage, callaza_a_bAdd, "");
        }
        /// <summary>
        /// Returns false with a localized message once the record count reaches the limit. A null
        /// parent, demo mode off, or a form or module with no query always gives true. The parent
        /// must be a CALLAZA_Form.
        /// </summary>
        public static bool CALLAZA_m_CheckDemo(object callaza_a_ParentObject, CALLAZA_Bussiness callaza_a_clsBussiness, out string callaza_a_sErrorMessage, bool callaza_a_bAdd, string callaza_a_sModulCode)
        {
            bool lResult = true;
            callaza_a_sErrorMessage = "";
            CALLAZA_DataSupply clsCALLAZA_DataSupply = null;
            try
            {
                if ((callaza_i_bUseDemo == true) && (callaza_a_ParentObject != null))
                {
                    string l_sSqlSelect = "";
                    // The cast runs before the type switch, so a parent that is not a CALLAZA_Form
                    // throws even when its type is not listed; the catch below wraps that
                    // exception.
                    callaza_i_clsParentForm = (CALLAZA_Form)callaza_a_ParentObject;
                    // Types not listed leave the query empty, which lets the check pass.
                    switch (callaza_a_ParentObject.GetType().FullName)
                    {
                        case "CALLAZA.BANKA.CALLAZA_FDPLN":
                        case "CALLAZA.BANKA.CALLAZA_FDPZP":
                        case "CALLAZA.BANKA.CALLAZA_FZPPLN":
                            // The number selects a query in the CALLAZA_DEMO SQL file; forms that
                            // share a number share one limit, for example CALLAZA_FDZAP and module
                            // ZAP both use query 3.
                            l_sSqlSelect = callaza_a_clsBussiness.CALLAZA_m_GetSelectFromXml(callaza_i_clsParentForm.CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + callaza_i_clsParentForm.CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 1);
                            break;
                        case "CALLAZA.BANKA.CALLAZA_SAPFORM":
                            // Module codes other than POKL, ZAP and IMPD find no query and pass.
                            switch (callaza_a_sModulCode)
                            {
                                case "POKL":
                                    l_sSqlSelect = callaza_a_clsBussiness.CALLAZA_m_GetSelectFromXml(callaza_i_clsParentForm.CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + callaza_i_clsParentForm.CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 2);
                                    break;
                                case "ZAP":
                                    l_sSqlSelect = callaza_a_clsBussiness.CALLAZA_m_GetSelectFromXml(callaza_i_clsParentForm.CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + callaza_i_clsParentForm.CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 3);
                                    break;
                                case "IMPD":
                                    l_sSqlSelect = callaza_a_clsBussiness.CALLAZA_m_GetSelectFromXml(callaza_i_clsParentForm.CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + callaza_i_clsParentForm.CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 4);
                                    break;
                            }
                            break;
                        case "CALLAZA.BANKA.CALLAZA_FDZAP":
                            l_sSqlSelect = callaza_a_clsBussiness.CALLAZA_m_GetSelectFromXml(callaza_i_clsParentForm.CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + callaza_i_clsParentForm.CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 3);
                            break;
                        case "CALLAZA.BANKA.CALLAZA_FDPREC":
                            l_sSqlSelect = callaza_a_clsBussiness.CALLAZA_m_GetSelectFromXml(callaza_i_clsParentForm.CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + callaza_i_clsParentForm.CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 5);
                            break;
                        case "CALLAZA.BANKA.CALLAZA_FDFAKT":
                            l_sSqlSelect = callaza_a_clsBussiness.CALLAZA_m_GetSelectFromXml(callaza_i_clsParentForm.CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + callaza_i_clsParentForm.CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 6);
                            break;
                    }
                    if (l_sSqlSelect != "")
                    {
                        // The query runs on the add-on's company connection; the finally block
                        // disposes the data supply on every path.
                        clsCALLAZA_DataSupply = new CALLAZA_DataSupply(callaza_i_clsParentForm.CALLAZA_p_AddOn.CALLAZA_p_SboCompany, l_sSqlSelect);
                        // A query that returns no rows lets the check pass.
                        if (clsCALLAZA_DataSupply.CALLAZA_p_Rows.Count > 0)
                        {
                            // The cnt and lim columns must hold integer text; int.Parse throws
                            // otherwise.
                            int l_cnt = int.Parse(clsCALLAZA_DataSupply.CALLAZA_p_Rows[0].CALLAZA_p_Columns["cnt"].CALLAZA_p_Value);
                            int l_lim = int.Parse(clsCALLAZA_DataSupply.CALLAZA_p_Rows[0].CALLAZA_p_Columns["lim"].CALLAZA_p_Value);
                            // When a record is edited rather than added, it is already in the
                            // count, so one is taken off: with cnt 10 and lim 10, adding is
                            // refused (10 >= 10) but editing passes (9 < 10).
                            if (callaza_a_bAdd == false) l_cnt = l_cnt - 1;
                            if (l_cnt >= l_lim)
                            {
                                lResult = false;
                                // The message joins a fixed lead text with the text for the key in
                                // the msg column, then puts the limit in place of %par1%; with lim
                                // 10 each %par1% becomes 10.
                                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsParentForm.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_CheckDemo_00");
                                string l_sDemo = clsCALLAZA_DataSupply.CALLAZA_p_Rows[0].CALLAZA_p_Columns["msg"].CALLAZA_p_Value;
                                callaza_i_sErrMsg = callaza_i_sErrMsg + CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsParentForm.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, l_sDemo);
                                callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", l_lim.ToString());
                                callaza_a_sErrorMessage = callaza_i_sErrMsg;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Callers see a plain Exception whose message is CheckDemo :: followed by the
                // original message.
                throw new Exception("CheckDemo :: " + ex.Message);
            }
            finally
            {
                if (clsCALLAZA_DataSupply != null) clsCALLAZA_DataSupply.Dispose();
            }
            return lResult;
        }
    }
}

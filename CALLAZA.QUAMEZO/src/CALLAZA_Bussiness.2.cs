/*
 * Extends the base business layer with localized button captions, company admin lookups, three
 * database checks run through stored procedures, and the removal of a menu item. The constructor
 * reads three SQL scripts from one XML file. Each check method first runs its script through
 * CALLAZA_m_CreateDBObject so that its stored procedure exists, then calls the procedure and turns
 * the result table into a message box and a bool. The shared field callaza_i_sErrMsg is reused as
 * scratch text by these steps, so its value after any call only reflects the last step that wrote
 * it. The caption fields stay empty until CALLAZA_m_ReadStandardMessages runs.
 */
using System;
using System.Collections;
using System.Data;

using SAPbobsCOM;
using SAPbouiCOM;

using CALLAZA.Base;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.Bussiness;
using CALLAZA.Base.Exceptions;
using CALLAZA.Base.Logger;
using CALLAZA.Base.Login;
using CALLAZA.Base.StoredProcs;

namespace CALLAZA.QUAMEZO
{
    /// <summary>
    /// Every stored procedure this class runs is named "sp_" + CALLAZA_p_PrefixNamespace +
    /// CALLAZA_p_GlobalTablePrefix + a fixed suffix such as "_CheckSARI". The same name is used
    /// both for the existence check and for the call.
    /// </summary>
    public class CALLAZA_Bussiness: Base.Bussiness.CALLAZA_Bussiness
    {
        /*
         * @ MessageBOF:
         * **************************************************************
         * Beginning of the file
         * **************************************************************
         */
        private string callaza_i_sMessageBOF;

        /*
         * @ MessageEOF:
         * **************************************************************
         * End of the file
         * **************************************************************
         */
        private string callaza_i_sMessageEOF;

        /*
         * @ MessageYes:
         * **************************************************************
         * Yes
         * **************************************************************
         */
        private string callaza_i_sMessageYes;
        /// <summary>
        /// Like the other caption properties, this returns an empty string until
        /// CALLAZA_m_ReadStandardMessages has loaded the localized text.
        /// </summary>
        public string CALLAZA_p_MessageYes
        {
            get
            {
                return callaza_i_sMessageYes;
            }
        }

        /*
         * @ MessageNo:
         * **************************************************************
         * No
         * **************************************************************
         */
        private string callaza_i_sMessageNo;
        public string CALLAZA_p_MessageNo
        {
            get
            {
                return callaza_i_sMessageNo;
            }
        }

        /*
         * @ MessageOK:
         * **************************************************************
         * OK
         * **************************************************************
         */
        private string callaza_i_sMessageOK;
        public string CALLAZA_p_MessageOK
        {
            get
            {
                return callaza_i_sMessageOK;
            }
        }

        /*
         * @ MessageCancel:
         * **************************************************************
         * Cancel
         * **************************************************************
         */
        private string callaza_i_sMessageCancel;
        public string CALLAZA_p_MessageCancel
        {
            get
            {
                return callaza_i_sMessageCancel;
            }
        }

        /*
         * @ MessageContinue:
         * **************************************************************
         * Continue
         * **************************************************************
         */        
        private string callaza_i_sMessageContinue;
        /// <summary>
        /// The Continue caption has a getter, but nothing in this class reads it.
        /// </summary>
        public string CALLAZA_p_MessageContinue
        {
            get
            {
                return callaza_i_sMessageContinue;
            }
        }

        /*
         * @ SelectSARI_SP:
         * **************************************************************
         * Select used in CheckSARI SP
         * **************************************************************
         */
        private string callaza_i_sSelectSARI_SP;
        
        /*
         * @ SelectSARI_NS_SP:
         * **************************************************************
         * Select used in CheckSARI_NS SP
         * **************************************************************
         */
        private string callaza_i_sSelectSARI_NS_SP;

        /*
         * @ SelectCLC_SP:
         * **************************************************************
         * Select used in CheckCLC SP
         * **************************************************************
         */
        private string callaza_i_sSelectCLC_SP;

        /// <summary>
        /// The order matters here: callaza_i_sFormName must be set before the XML path is built,
        /// because the path is the SQL source directory + "CALLAZA_Bussiness" + the SQL source
        /// extension.
        /// </summary>
        public CALLAZA_Bussiness(CALLAZA_AddOn callaza_a_clsAddOn)
            : base(callaza_a_clsAddOn)
        {
            callaza_i_sFormName = "CALLAZA_Bussiness";
            callaza_i_sErrMsg = String.Empty;
            callaza_i_sMessageBOF = "";
            callaza_i_sMessageEOF = "";
            callaza_i_sMessageYes = "";
            callaza_i_sMessageNo = "";
            callaza_i_sMessageOK = "";
            callaza_i_sMessageCancel = "";
            callaza_i_sMessageContinue = "";
            callaza_i_sSelectSARI_SP = "";
            callaza_i_sSelectSARI_NS_SP = "";
            callaza_i_sSelectCLC_SP = "";
            // The add-on is stored again in the inherited field, so that CALLAZA_p_AddOn can cast
            // it back to the derived CALLAZA_AddOn type.
            callaza_i_clsAddOn = callaza_a_clsAddOn;
            // The three scripts come from the same file by index. Index 1 is the CheckSARI script,
            // index 3 is the CheckSARI_NS script and index 2 is the CheckCLC script, so the XML
            // order differs from the order of these lines.
            callaza_i_sSelectSARI_SP = base.CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 1);
            callaza_i_sSelectSARI_NS_SP = base.CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 3);
            callaza_i_sSelectCLC_SP = base.CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 2);
        }

        /*
         * @ CALLAZA_p_AddOn:
         * **************************************************************
         * Add-On object (overwrites the inherited property and type)
         * **************************************************************
         */
        new public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            // Hides the inherited property so that callers get the add-on's own type, with its SQL
            // paths, prefixes and home country. The cast throws if the stored add-on is of another
            // type.
            get
            {
                return (CALLAZA_AddOn)callaza_i_clsAddOn;
            }
        }

        /*
         * @ CALLAZA_p_MessageBOF:
         * **************************************************************
         * Beginning of the file
         * **************************************************************
         */
        public string CALLAZA_p_MessageBOF
        {
            get
            {
                return callaza_i_sMessageBOF;
            }
        }

        /*
         * @ CALLAZA_p_MessageEOF:
         * **************************************************************
         * End of the file
         * **************************************************************
         */
        public string CALLAZA_p_MessageEOF
        {
            get
            {
                return callaza_i_sMessageEOF;
            }
        }

        /*
         * @ CALLAZA_m_GetAdminInfo:
         * **************************************************************
         * Get admin info from the company
         * **************************************************************
         */
        public override bool CALLAZA_m_GetAdminInfo(string callaza_a_sCode, ref string callaza_a_sValue)
        {
            // The base implementation is asked first. The company AdminInfo is queried only when
            // the base returns false, and in that case the base's output is overwritten.
            bool callaza_l_bFlag = true;
            if (base.CALLAZA_m_GetAdminInfo(callaza_a_sCode, ref callaza_a_sValue) == false)
            {
                try
                {
                    AdminInfo callaza_l_ADInfo;
                    // Fetches the company's admin record through the DI API company service on
                    // each fallback call; nothing is cached.
                    callaza_l_ADInfo = this.CALLAZA_p_SboCompany.GetCompanyService().GetAdminInfo();
                    switch (callaza_a_sCode)
                    {
                        case "Address":
                            callaza_a_sValue = callaza_l_ADInfo.Address;
                            break;
                        case "AccountSegmentsSeparator":
                            callaza_a_sValue = callaza_l_ADInfo.AccountSegmentsSeparator;
                            break;
                        case "DisplayCurrencyontheRight":
                            // The Yes/No enum is turned into the string from bool.ToString, so
                            // callers get "True" or "False" and must compare with that casing.
                            if (callaza_l_ADInfo.DisplayCurrencyontheRight == SAPbobsCOM.BoYesNoEnum.tYES)
                            {
                                callaza_a_sValue = true.ToString();
                            }
                            else
                            {
                                callaza_a_sValue = false.ToString();
                            }
                            break;
                        // An unknown code clears the value and returns false. It does not throw.
                        default:
                            callaza_a_sValue = "";
                            callaza_l_bFlag = false;
                            break;
                    }
                }
                catch (System.Exception callaza_l_err)
                {
                    // The output is cleared before the exception is rethrown, so a caller that
                    // catches it never sees a half-filled value.
                    callaza_a_sValue = "";
                    callaza_l_bFlag = false;
                    throw callaza_l_err;
                }
            }
            return callaza_l_bFlag;
        }

        /*
         * @ CALLAZA_m_ReadStandardMessages:
         * **************************************************************
         * Background process to load the different standard messages
         * **************************************************************
         */
        public override void CALLAZA_m_ReadStandardMessages()
        {
            // Each caption is looked up by the add-on code, the form name "CALLAZA_Bussiness" and
            // a numbered key. Keys _01 to _07 map in order to BOF, EOF, Yes, No, OK, Cancel and
            // Continue.
            callaza_i_sMessageBOF = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ReadStandardMessages_01");
            callaza_i_sMessageEOF = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ReadStandardMessages_02");
            callaza_i_sMessageYes = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ReadStandardMessages_03");
            callaza_i_sMessageNo = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ReadStandardMessages_04");
            callaza_i_sMessageOK = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ReadStandardMessages_05");
            callaza_i_sMessageCancel = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ReadStandardMessages_06");
            callaza_i_sMessageContinue = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ReadStandardMessages_07");
        }

        /*
         * @ CALLAZA_m_CreateDbUser:
         * **************************************************************
         * Create a Database User object
         * 
         * Verify if the User and Password don't exist
         * **************************************************************
         */
        public int CALLAZA_m_CreateDbUser(string callaza_a_sUser, string callaza_a_sPassword, out string callaza_a_sErrorMessage)
        {
            // Stays -1 unless the procedure succeeds and returns at least one row. A failed call,
            // an empty result and a caught exception all give -1, and the first and last of these
            // also give a message.
            int callaza_l_iErrCode = -1;
            callaza_a_sErrorMessage = "";
            try
            {
                ArrayList callaza_l_axInterParams = new ArrayList();
                callaza_l_axInterParams.Add(callaza_a_sUser);
                callaza_l_axInterParams.Add(callaza_a_sPassword);
                // The procedure is passed three positional parameters: the user, the password and
                // an empty third value.
                callaza_l_axInterParams.Add("");

                CALLAZA_ResultSP callaza_l_clsResultSP;
                callaza_l_clsResultSP = this.CALLAZA_m_RunStoredProcedure("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_GlobalTablePrefix + "_VerifyDbUser", callaza_l_axInterParams, false);

                // On a procedure error, the first row's CALLAZA_LogErrMsg is not shown as is. It
                // is used as a key to look up localized text under the "CALLAZA_SP" section.
                if (callaza_l_clsResultSP.CALLAZA_p_IsError)
                {
                    if (callaza_l_clsResultSP.CALLAZA_p_ResultTable != null && callaza_l_clsResultSP.CALLAZA_p_ResultTable.Rows.Count > 0)
                    {
                        callaza_a_sErrorMessage = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, "CALLAZA_SP", callaza_l_clsResultSP.CALLAZA_p_ResultTable.Rows[0]["CALLAZA_LogErrMsg"].ToString());
                        // In the looked-up text, the placeholder %par1% becomes a line break
                        // rather than a value.
                        callaza_a_sErrorMessage = callaza_a_sErrorMessage.Replace("%par1%", "\r\n");
                    }
                    else
                    {
                        // If there is no result row, the raw error description from the procedure
                        // wrapper is shown instead.
                        callaza_a_sErrorMessage = callaza_l_clsResultSP.CALLAZA_p_ErrorDescription;
                    }                    
                }
                else
                {                    
                    if (callaza_l_clsResultSP.CALLAZA_p_ResultTable != null && callaza_l_clsResultSP.CALLAZA_p_ResultTable.Rows.Count > 0)
                    {
                        // On success, the code in CALLAZA_LogErrCode is returned through
                        // CALLAZA_m_ParseInt, and the caller decides what each code means.
                        callaza_l_iErrCode = this.CALLAZA_m_ParseInt(callaza_l_clsResultSP.CALLAZA_p_ResultTable.Rows[0]["CALLAZA_LogErrCode"].ToString());
                    }
                }
            }
            catch (Exception e)
            {
                // Exceptions are not rethrown. The message goes to the out parameter and the
                // return stays -1.
                callaza_a_sErrorMessage = e.Message;
            }

            return callaza_l_iErrCode;
        }
        
        /*
         * @ CALLAZA_m_CheckSARI:
         * **************************************************************
         * Check SARI
         * **************************************************************
         */
        public bool CALLAZA_m_CheckSARI(Hashtable callaza_a_htSegmentsInfo)
        {
            // Returns true only when the procedure succeeds and returns an empty table. A
            // conflict, an error, a failure to create the procedure and a null table all return
            // false, and every case except the null table shows a message box.
            bool callaza_l_bFlag = false;
            string callaza_l_sErrorMessage = "";
            try
            {
                // Creates the procedure from the CheckSARI script if it does not exist yet. On
                // failure the error is shown and the check stops with false.
                if (this.CALLAZA_m_CreateDBObject("P", "sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_GlobalTablePrefix + "_CheckSARI", this.callaza_i_sSelectSARI_SP, "", out callaza_i_sErrMsg) == false)
                {
                    callaza_i_clsAddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "OK", "", "");
                    return callaza_l_bFlag;
                }

                string[] callaza_l_axSAItem;
                string callaza_l_sAddOnCodes = "";
                string callaza_l_sAddOnNames = "";
                // The hashtable must be keyed by the strings "1" to Count. For example, a table of
                // 2 entries is read at keys "1" and "2", and a missing key gives a null whose
                // ToString throws.
                for (int callaza_l_iN = 1; callaza_l_iN <= callaza_a_htSegmentsInfo.Count; callaza_l_iN++)
                {
                    // Each value is split on ';', with the code at index 0 and the name at index
                    // 1. A value without a ';' throws IndexOutOfRangeException at index 1.
                    callaza_l_axSAItem = callaza_a_htSegmentsInfo[callaza_l_iN.ToString()].ToString().Split(';');
                    callaza_l_sAddOnCodes += callaza_l_axSAItem[0] + ";";
                    // Each name is right-padded to 20 characters. For example,
                    // {"1":"ABC;Alpha","2":"DEF;Beta"} gives "Alpha" and "Beta" each padded to 20
                    // characters, joined by ';'.
                    callaza_l_sAddOnNames += callaza_l_axSAItem[1].PadRight(20) + ";";
                }
                // Drops the trailing ';'. With an empty hashtable both strings are empty and
                // Substring(0, -1) throws, and the catch rethrows it.
                callaza_l_sAddOnCodes = callaza_l_sAddOnCodes.Substring(0, callaza_l_sAddOnCodes.Length - 1);
                callaza_l_sAddOnNames = callaza_l_sAddOnNames.Substring(0, callaza_l_sAddOnNames.Length - 1);

                ArrayList callaza_l_axInterParams = new ArrayList();
                // Only the padded name list is passed to CheckSARI. The code list built above is
                // not sent.
                callaza_l_axInterParams.Add(callaza_l_sAddOnNames);
                CALLAZA_ResultSP callaza_l_clsResultSP;
                callaza_l_clsResultSP = this.CALLAZA_m_RunStoredProcedure("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_GlobalTablePrefix + "_CheckSARI", callaza_l_axInterParams, false);
                if (callaza_l_clsResultSP.CALLAZA_p_IsError)
                {
                    if (callaza_l_clsResultSP.CALLAZA_p_ResultTable != null && callaza_l_clsResultSP.CALLAZA_p_ResultTable.Rows.Count > 0)
                    {
                        callaza_l_sErrorMessage = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, "CALLAZA_SP", callaza_l_clsResultSP.CALLAZA_p_ResultTable.Rows[0]["CALLAZA_LogErrMsg"].ToString());
                        // The error code is a 1-based position in the name list. For example, code
                        // 2 with names "Alpha;Beta" selects index 1, and "Beta" trimmed replaces
                        // %par1%.
                        int callaza_l_iErrCode = this.CALLAZA_m_ParseInt(callaza_l_clsResultSP.CALLAZA_p_ResultTable.Rows[0]["CALLAZA_LogErrCode"].ToString());
                        string[] callaza_l_axNameAddOnN = callaza_l_sAddOnNames.Split(';');
                        callaza_l_sErrorMessage = callaza_l_sErrorMessage.Replace("%par1%", callaza_l_axNameAddOnN[callaza_l_iErrCode - 1].Trim());
                    }
                    else
                    {
                        callaza_l_sErrorMessage = callaza_l_clsResultSP.CALLAZA_p_ErrorDescription;
                    }
                    callaza_i_clsAddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_sErrorMessage, 1, "OK", "", "");                    
                }
                else
                {
                    // A null table on success falls through with false and no message.
                    if (callaza_l_clsResultSP.CALLAZA_p_ResultTable != null)
                    {
                        if (callaza_l_clsResultSP.CALLAZA_p_ResultTable.Rows.Count > 0)
                        {
                            // Any row in a successful result counts as a conflict. The message is
                            // a header naming this add-on, then one line per row showing AName
                            // followed by PName in parentheses, then a closing text that also
                            // names this add-on.
                            callaza_l_sErrorMessage = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_CheckSARI_01");
                            callaza_l_sErrorMessage = callaza_l_sErrorMessage.Replace("%par1%", callaza_i_clsAddOn.CALLAZA_p_AddOnName) + "\n\r";
                            foreach(DataRow callaza_l_dbRow in callaza_l_clsResultSP.CALLAZA_p_ResultTable.Rows)
                            {
                                callaza_l_sErrorMessage += callaza_l_dbRow["AName"].ToString() + " (" + callaza_l_dbRow["PName"].ToString() + ")\n\r";
                            }
                            callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_CheckSARI_02");
                            callaza_l_sErrorMessage += callaza_i_sErrMsg.Replace("%par1%", callaza_i_clsAddOn.CALLAZA_p_AddOnName);
                            callaza_i_clsAddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_sErrorMessage, 1, "OK", "", "");
                        }
                        else
                        {
                            // The check passes only on a successful call that returns zero rows.
                            callaza_l_bFlag = true;
                        }
                    }
                }
            }
            catch (System.Exception callaza_l_err)
            {
                throw callaza_l_err;
            }

            return callaza_l_bFlag;
        }
        
        /*
         * @ CALLAZA_m_CheckSARI_NS:
         * **************************************************************
         * Check SARI_NS
         * **************************************************************
         */
        public bool CALLAZA_m_CheckSARI_NS(string a_sAddOnOwner)
        {
            // Same result rules as CALLAZA_m_CheckSARI: true only for an empty successful result.
            // Here the procedure gets just two names, this add-on's and the given owner's.
            bool callaza_l_bFlag = false;
            string callaza_l_sErrorMessage = "";
            try
            {
                if (this.CALLAZA_m_CreateDBObject("P", "sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_GlobalTablePrefix + "_CheckSARI_NS", this.callaza_i_sSelectSARI_NS_SP, "", out callaza_i_sErrMsg) == false)
                {
                    callaza_i_clsAddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "OK", "", "");
                    return callaza_l_bFlag;
                }

                // Builds "own name padded to 20;owner padded to 20" with no trailing ';', so no
                // trim is needed. A null owner throws in PadRight.
                string callaza_l_sAddOnNames = "";
                callaza_l_sAddOnNames += callaza_i_clsAddOn.CALLAZA_p_AddOnName.PadRight(20) + ";";
                callaza_l_sAddOnNames += a_sAddOnOwner.PadRight(20);

                ArrayList callaza_l_axInterParams = new ArrayList();
                callaza_l_axInterParams.Add(callaza_l_sAddOnNames);
                CALLAZA_ResultSP callaza_l_clsResultSP;
                callaza_l_clsResultSP = this.CALLAZA_m_RunStoredProcedure("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_GlobalTablePrefix + "_CheckSARI_NS", callaza_l_axInterParams, false);
                // Unlike CheckSARI, a procedure error here does not substitute %par1% in the
                // looked-up text.
                if (callaza_l_clsResultSP.CALLAZA_p_IsError)
                {
                    if (callaza_l_clsResultSP.CALLAZA_p_ResultTable != null && callaza_l_clsResultSP.CALLAZA_p_ResultTable.Rows.Count > 0)
                    {
                        callaza_l_sErrorMessage = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, "CALLAZA_SP", callaza_l_clsResultSP.CALLAZA_p_ResultTable.Rows[0]["CALLAZA_LogErrMsg"].ToString());
                    }
                    else
                    {
                        callaza_l_sErrorMessage = callaza_l_clsResultSP.CALLAZA_p_ErrorDescription;
                    }
                    callaza_i_clsAddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_sErrorMessage, 1, "OK", "", "");
                }
                else
                {
                    if (callaza_l_clsResultSP.CALLAZA_p_ResultTable != null)
                    {
                        if (callaza_l_clsResultSP.CALLAZA_p_ResultTable.Rows.Count > 0)
                        {
                            callaza_l_sErrorMessage = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_CheckSARI_NS_01");
                            callaza_l_sErrorMessage = callaza_l_sErrorMessage.Replace("%par1%", callaza_i_clsAddOn.CALLAZA_p_AddOnName);
                            // Only the first row's PName is used in the message, even when more
                            // rows come back.
                            callaza_l_sErrorMessage = callaza_l_sErrorMessage.Replace("%par2%", callaza_l_clsResultSP.CALLAZA_p_ResultTable.Rows[0]["PName"].ToString()) + "\n\r";
                            callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_CheckSARI_NS_02");
                            callaza_l_sErrorMessage += callaza_i_sErrMsg.Replace("%par1%", callaza_i_clsAddOn.CALLAZA_p_AddOnName);
                            callaza_i_clsAddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_sErrorMessage, 1, "OK", "", "");
                        }
                        else
                        {
                            // Zero rows means no conflict was reported, so the check passes.
                            callaza_l_bFlag = true;
                        }
                    }
                }
            }
            catch (System.Exception callaza_l_err)
            {
                throw callaza_l_err;
            }

            return callaza_l_bFlag;
        }

        /*
         * @ CALLAZA_m_CheckCLC:
         * **************************************************************
         * Check CLC
         * **************************************************************
         */
        public bool CALLAZA_m_CheckCLC(Hashtable callaza_a_htSegmentsInfo, ref string callaza_a_sCLCEx, ref string callaza_a_sCLCReq)
        {
            // Both outputs are cleared first and are set only when the method is about to return
            // true. So any false result leaves both as "", and callers can rely on that.
            bool callaza_l_bFlag = false;
            callaza_a_sCLCEx = "";
            callaza_a_sCLCReq = "";
            
            try
            {
                if (this.CALLAZA_m_CreateDBObject("P", "sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_GlobalTablePrefix + "_CheckCLC", this.callaza_i_sSelectCLC_SP, "", out callaza_i_sErrMsg) == false)
                {
                    callaza_i_clsAddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "OK", "", "");
                    return callaza_l_bFlag;
                }

                // This flag records that the procedure result allowed the check to go on to
                // choosing the output value. It stays false on a procedure error and on a null
                // table, and also when the user picks the third button in the code-10 dialog.
                bool callaza_l_bAddOn1Flag = false;
                string callaza_l_sErrorMessage = "";
                string callaza_l_sClearEx = "";
                string callaza_l_sClearReq = "";

                string[] callaza_l_axSAItem;
                // Unlike CheckSARI, this add-on's own code and name come first, at index 0. The
                // segment entries follow at indexes 1 to Count.
                string callaza_l_sAddOnCodes = callaza_i_clsAddOn.CALLAZA_p_AddOnCode + ";";
                string callaza_l_sAddOnNames = callaza_i_clsAddOn.CALLAZA_p_AddOnName.PadRight(20) + ";";
                for (int callaza_l_iN = 1; callaza_l_iN <= callaza_a_htSegmentsInfo.Count; callaza_l_iN++)
                {
                    callaza_l_axSAItem = callaza_a_htSegmentsInfo[callaza_l_iN.ToString()].ToString().Split(';');
                    callaza_l_sAddOnCodes += callaza_l_axSAItem[0] + ";";
                    callaza_l_sAddOnNames += callaza_l_axSAItem[1].PadRight(20) + ";";
                }
                callaza_l_sAddOnCodes = callaza_l_sAddOnCodes.Substring(0, callaza_l_sAddOnCodes.Length - 1);
                callaza_l_sAddOnNames = callaza_l_sAddOnNames.Substring(0, callaza_l_sAddOnNames.Length - 1);

                ArrayList callaza_l_axInterParams = new ArrayList();
                // Only the code list is passed to the procedure, for example "OWN;ABC;DEF" for two
                // segments.
                callaza_l_axInterParams.Add(callaza_l_sAddOnCodes);
                CALLAZA_ResultSP callaza_l_clsResultSP;
                callaza_l_clsResultSP = this.CALLAZA_m_RunStoredProcedure("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_GlobalTablePrefix + "_CheckCLC", callaza_l_axInterParams, false);
                if (callaza_l_clsResultSP.CALLAZA_p_IsError)
                {
                    if (callaza_l_clsResultSP.CALLAZA_p_ResultTable != null && callaza_l_clsResultSP.CALLAZA_p_ResultTable.Rows.Count > 0)
                    {
                        callaza_l_sErrorMessage = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, "CALLAZA_SP", callaza_l_clsResultSP.CALLAZA_p_ResultTable.Rows[0]["CALLAZA_LogErrMsg"].ToString());
                        int callaza_l_iErrCode = this.CALLAZA_m_ParseInt(callaza_l_clsResultSP.CALLAZA_p_ResultTable.Rows[0]["CALLAZA_LogErrCode"].ToString());
                        // Because this add-on sits at index 0, the error code is used as the index
                        // directly. For example, code 1 selects the first segment's name. Codes
                        // outside 1 to 6 leave %par1% in the message as is.
                        if (callaza_l_iErrCode >= 1 && callaza_l_iErrCode <= 6)
                        {
                            string[] callaza_l_axNameAddOnN = callaza_l_sAddOnNames.Split(';');
                            callaza_l_sErrorMessage = callaza_l_sErrorMessage.Replace("%par1%", callaza_l_axNameAddOnN[callaza_l_iErrCode].Trim());                            
                        }
                    }
                    else
                    {
                        callaza_l_sErrorMessage = callaza_l_clsResultSP.CALLAZA_p_ErrorDescription;
                    }
                    callaza_i_clsAddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_sErrorMessage, 1, "OK", "", "");
                }
                else
                {
                    if (callaza_l_clsResultSP.CALLAZA_p_ResultTable != null)
                    {
                        if (callaza_l_clsResultSP.CALLAZA_p_ResultTable.Rows.Count > 0)
                        {
                            // A first-row CALLAZA_LogErrCode of 10 on a successful call means a
                            // list of problems was returned in CALLAZA_LogErrMsg, and the user
                            // must choose a value.
                            if (this.CALLAZA_m_ParseInt(callaza_l_clsResultSP.CALLAZA_p_ResultTable.Rows[0]["CALLAZA_LogErrCode"].ToString()) == 10)
                            {
                                callaza_l_sErrorMessage = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_CheckCLC_01");
                                callaza_l_sErrorMessage = callaza_l_sErrorMessage.Replace("%par1%", callaza_i_clsAddOn.CALLAZA_p_AddOnName) + "\n\r";
                                // The list is split on '|'. Each entry is a 3-character add-on
                                // code followed by ';'-separated items. For example, "ABCx;y|DEFz"
                                // adds the lines "ABCx", "ABCy" and "DEFz". An entry shorter than
                                // 3 characters throws in Substring.
                                string[] callaza_l_axCLCErrList = callaza_l_clsResultSP.CALLAZA_p_ResultTable.Rows[0]["CALLAZA_LogErrMsg"].ToString().Split('|');
                                foreach (string callaza_l_sCLCErr in callaza_l_axCLCErrList)
                                {
                                    string callaza_l_sAddOnCode = callaza_l_sCLCErr.Substring(0, 3);
                                    foreach (string callaza_l_sSAErr in callaza_l_sCLCErr.Substring(3).Split(';'))
                                    {
                                        callaza_l_sErrorMessage += callaza_l_sAddOnCode + callaza_l_sSAErr + "\r\n";
                                    }
                                }
                                callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_CheckCLC_02");
                                callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", callaza_i_clsAddOn.CALLAZA_p_AddOnName);
                                callaza_l_sErrorMessage += callaza_i_sErrMsg;

                                int callaza_l_iMsgResult;
                                // The buttons are "SK", "CZ" and the localized Cancel caption.
                                // Button 2 is the default when the add-on's home country is "CZ",
                                // and button 1 otherwise. MessageBox returns the 1-based number of
                                // the button that was clicked.
                                callaza_l_iMsgResult = callaza_i_clsAddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_sErrorMessage, (this.CALLAZA_p_AddOn.CALLAZA_p_HomeCountry == "CZ" ? 2 : 1), "SK", "CZ", this.CALLAZA_p_MessageCancel);
                                // Only buttons 1 and 2 set the requested value. Any other result,
                                // such as Cancel, leaves the flag false, so the method returns
                                // false with empty outputs. In this branch callaza_l_sClearEx
                                // stays "", so a successful choice returns an empty first output.
                                switch (callaza_l_iMsgResult)
                                {
                                    case 1:
                                        callaza_l_sClearReq = "SK";
                                        callaza_l_bAddOn1Flag = true;
                                        break;
                                    case 2:
                                        callaza_l_sClearReq = "CZ";
                                        callaza_l_bAddOn1Flag = true;
                                        break;
                                }
                            }
                            else
                            {
                                // For any other code, the optional CLCOK column gives a value that
                                // is used for both outputs. If the column is missing or empty, the
                                // empty value leads to the prompt below.
                                callaza_l_bAddOn1Flag = true;
                                if (callaza_l_clsResultSP.CALLAZA_p_ResultTable.Columns.Contains("CLCOK"))
                                {
                                    callaza_l_sClearEx = callaza_l_clsResultSP.CALLAZA_p_ResultTable.Rows[0]["CLCOK"].ToString();
                                }
                                else
                                {
                                    callaza_l_sClearEx = "";
                                }
                                callaza_l_sClearReq = callaza_l_sClearEx;
                            }
                        }
                        else
                        {
                            // An empty successful result has no value either, so it also goes to
                            // the prompt.
                            callaza_l_bAddOn1Flag = true;
                            callaza_l_sClearEx = "";
                            callaza_l_sClearReq = callaza_l_sClearEx;
                        }
                    }

                    // Reached only when the procedure succeeded. A null result table leaves the
                    // flag false, so the method returns false without a message.
                    if (callaza_l_bAddOn1Flag)
                    {
                        // A non-empty requested value passes at once. An empty one makes the user
                        // pick "SK" or "CZ", and Cancel returns false.
                        if (callaza_l_sClearReq != "")
                        {
                            callaza_l_bFlag = true;
                        }
                        else
                        {
                            callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_CheckCLC_02");
                            callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", callaza_i_clsAddOn.CALLAZA_p_AddOnName);
                            int callaza_l_iMsgResult;
                            // Same buttons and default as the code-10 dialog, but the message is
                            // only the closing text, with no list of problems.
                            callaza_l_iMsgResult = callaza_i_clsAddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, (this.CALLAZA_p_AddOn.CALLAZA_p_HomeCountry == "CZ" ? 2 : 1), "SK", "CZ", this.CALLAZA_p_MessageCancel);
                            switch (callaza_l_iMsgResult)
                            {
                                case 1:
                                    callaza_l_sClearReq = "SK";
                                    callaza_l_bFlag = true;
                                    break;
                                case 2:
                                    callaza_l_sClearReq = "CZ";
                                    callaza_l_bFlag = true;
                                    break;
                            }
                        }

                        // Outputs are copied only on success. For example, a CLCOK of "CZ" gives
                        // "CZ" for both outputs, while a choice made in the prompt gives "" for
                        // the first output and the chosen value for the second.
                        if (callaza_l_bFlag)
                        {
                            callaza_a_sCLCEx = callaza_l_sClearEx;
                            callaza_a_sCLCReq = callaza_l_sClearReq;
                        }
                    }
                }
            }
            catch (System.Exception callaza_l_err)
            {
                throw callaza_l_err;
            }

            return callaza_l_bFlag;
        }
        
        /*
         * @ CALLAZA_m_DeleteMenuItem:
         * **************************************************************
         * Background process to delete a MenuItem
         * **************************************************************
         */
        public void CALLAZA_m_DeleteMenuItem(string callaza_a_sPrefix, string callaza_a_sMenuUIDs)
        {
            // Walks down a path of menu UIDs, given as ';'-separated text, starting under menu
            // "43520", and removes the last item in the path from its parent's submenus. If any
            // step is not found, nothing is removed.
            try
            {
                bool callaza_l_bMenuFound = true;
                // Item throws if "43520" does not exist, and the catch rethrows it.
                MenuItem callaza_l_curMenu = callaza_i_clsAddOn.CALLAZA_p_SboApplication.Menus.Item("43520");
                Menus callaza_l_curMenus = null;
                string[] callaza_l_axMenuUID = callaza_a_sMenuUIDs.Split(';');
                if (callaza_l_axMenuUID.Length > 0)
                {
                    for (int callaza_l_iN = 0; callaza_l_iN < callaza_l_axMenuUID.Length; callaza_l_iN++)
                    {
                        // Once a step fails, the flag stays false and the remaining UIDs are
                        // skipped.
                        if (callaza_l_bMenuFound)
                        {
                            callaza_l_bMenuFound = false;
                            string callaza_l_sMenuUIDToFind = callaza_l_axMenuUID[callaza_l_iN];
                            // The plain UID is tried first, and the prefixed UID only if the plain
                            // one is missing. For example, with prefix "P" and path "A;B", the
                            // walker looks for "A" or "PA" under the root, then "B" or "PB" under
                            // that item.
                            if (callaza_l_curMenu.SubMenus.Exists(callaza_l_sMenuUIDToFind) == false)
                            {
                                callaza_l_sMenuUIDToFind = callaza_a_sPrefix + callaza_l_axMenuUID[callaza_l_iN];
                            }
                            if (callaza_l_curMenu.SubMenus.Exists(callaza_l_sMenuUIDToFind))
                            {
                                callaza_l_curMenus = callaza_l_curMenu.SubMenus;
                                // The matching item is found by scanning the submenus, and the
                                // collection is kept so that the final Remove runs on the parent
                                // of the last item found.
                                foreach (MenuItem callaza_l_clsMenuItem in callaza_l_curMenus)
                                {
                                    if (callaza_l_clsMenuItem.UID == callaza_l_sMenuUIDToFind)
                                    {
                                        callaza_l_curMenu = callaza_l_clsMenuItem;
                                        callaza_l_bMenuFound = true;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    callaza_l_bMenuFound = false;
                }

                // The root itself is never removed. The flag can only be true after at least one
                // step has matched, and that match also set callaza_l_curMenus.
                if (callaza_l_bMenuFound)
                {
                    callaza_l_curMenus.Remove(callaza_l_curMenu);
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /*
         * @ CALLAZA_m_CreateDBObject:
         * **************************************************************
         * Create a Database Table, View, Store Procedure, Scalar Function
         * or Table-Value Function.
         * **************************************************************
         */
        private bool CALLAZA_m_CreateDBObject(string callaza_a_sType, string callaza_a_sName, string callaza_a_sContent, string callaza_a_sTableName, out string callaza_a_sErrMsg)
        {
            // Returns true if the object already exists or was just created. Any exception gives
            // false, with its message in the out parameter. The name is used only for the
            // existence check, so the content must create an object of that same name for later
            // calls to skip creation.
            bool callaza_l_bFlag = false;
            callaza_a_sErrMsg = "";
            try
            {
                string callaza_l_sName = callaza_a_sName.Trim();
                string callaza_l_sContent = callaza_a_sContent.Trim();
                string callaza_l_sSqlCommand = "";

                // An existing object is left as it is, so a changed script has no effect until the
                // old object is dropped.
                if (this.CALLAZA_m_VerifyDBObject(callaza_a_sType, callaza_l_sName))
                {
                    callaza_l_bFlag = true;
                }
                else
                {
                    string callaza_l_sSqlCommand1;
                    // ANSI_NULLS is set to ON before and after the script is run through the
                    // add-on's business object, so that the created object picks up that setting.
                    callaza_l_sSqlCommand1 = "EXEC ('SET ANSI_NULLS ON')";
                    callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(callaza_l_sSqlCommand1);

                    // Quotes are doubled so that the script can sit inside a string literal. For
                    // example, the content SELECT 'x' becomes EXEC ('SELECT ''x'''), which runs
                    // the script as its own dynamic batch.
                    callaza_l_sContent = callaza_l_sContent.Replace("'", "''");

                    callaza_l_sContent = "('" + callaza_l_sContent + "')";
                    callaza_l_sSqlCommand = "EXEC " + callaza_l_sContent;
                    callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(callaza_l_sSqlCommand);

                    callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(callaza_l_sSqlCommand1);
                    callaza_l_bFlag = true;
                }
            }
            catch (System.Exception e)
            {
                // The failure is only reported through the out parameter, and the callers show it
                // in a message box.
                callaza_a_sErrMsg = e.Message;
            }
            return callaza_l_bFlag;
        }
    }
}

/*
 * Business layer of one add-on, built on the shared base business class. When constructed, it
 * loads the SQL text of a stored procedure from an XML file. It answers company admin-info lookups
 * and runs stored procedures through the base helpers. Its central routine ensures the check
 * procedure exists, passes it the add-on and segment codes, and either accepts the code the
 * procedure reports or asks the user to pick SK or CZ. It also removes menu entries by walking a
 * UID path, verifies a database user, and builds and sends an upgrade report by e-mail. The
 * message fields stay empty until CALLAZA_m_ReadStandardMessages runs, so the message properties
 * and the Cancel button label used in the check depend on that call coming first.
 */
#region Using

    using System;
    using System.Collections;

    using SAPbobsCOM;
    using SAPbouiCOM;

    using CALLAZA.Base;

using CALLAZA.Base.AddOn;
using CALLAZA.Base.StoredProcs;

#endregion

namespace CALLAZA.QUAMEZO
{
    /// <summary>
    /// Definition of CALLAZA_Bussiness class
    /// </summary>
    public class CALLAZA_Bussiness : CALLAZA.Base.Bussiness.CALLAZA_Bussiness
    {
        // Fields of this class (callaza_i_clsAddOn with this add-on's type).
        private CALLAZA_AddOn callaza_i_clsAddOn;
        /// <summary>
        /// SQL text of the check procedure. The constructor reads it from the form's XML source,
        /// and CALLAZA_m_CheckCLC uses it to create the procedure when the database lacks it.
        /// </summary>
        private string callaza_i_sSelectCLC_SP;

        #region Constructor

        /// <summary>
        /// Passes the add-on to the base as the base type and also keeps it here with its own type,
        /// so add-on-specific members such as the SQL source path and home country can be reached.
        /// </summary>
        public CALLAZA_Bussiness(CALLAZA_AddOn callaza_a_clsAddOn)  : base((CALLAZA.Base.AddOn.CALLAZA_AddOn) callaza_a_clsAddOn)
        {
            // The form name is both the key for localized messages and part of the XML file name,
            // which is built as directory + "CALLAZA_Bussiness" + extension.
            callaza_i_sFormName = "CALLAZA_Bussiness";
            callaza_i_sErrMsg = string.Empty;

            #region Global messages

            // Messages start empty and CALLAZA_m_ReadStandardMessages fills them later, so until
            // then every message property returns an empty string.
            callaza_i_sMessageBOF = "";
            callaza_i_sMessageEOF = "";
            callaza_i_sMessageYes = "";
            callaza_i_sMessageNo = "";
            callaza_i_sMessageOK = "";
            callaza_i_sMessageCancel = "";
            callaza_i_sMessageContinue = "";

            #endregion

            callaza_i_sSelectCLC_SP = "";

            // Must be assigned before the next line, because CALLAZA_p_AddOn returns this field to
            // build the XML path. If it were still null there, that property access would throw.
            callaza_i_clsAddOn = callaza_a_clsAddOn;

            // Takes entry 2 from the XML file at the built path; how the index selects an entry is
            // decided by the base reader.
            callaza_i_sSelectCLC_SP = CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 2);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Property of CALLAZA_AddOn.
        /// </summary>
        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            // Typed view of the add-on, needed because the base class holds only the base add-on
            // type.
            get {return callaza_i_clsAddOn;}
        }

        /// <summary>
        /// Property of begin of cursor message.
        /// </summary>
        public string CALLAZA_p_MessageBOF
        {
            get {return callaza_i_sMessageBOF;}
        }

        /// <summary>
        /// Property of end of cursor message.
        /// </summary>
        public string CALLAZA_p_MessageEOF
        {
            get {return callaza_i_sMessageEOF;}
        }

        /// <summary>
        /// Property of Yes message.
        /// </summary>
        public string CALLAZA_p_MessageYes
        {
            get {return callaza_i_sMessageYes;}
        }

        /// <summary>
        /// Property of No message.
        /// </summary>
        public string CALLAZA_p_MessageNo
        {
            get {return callaza_i_sMessageNo;}
        }

        /// <summary>
        /// Property of OK message.
        /// </summary>
        public string CALLAZA_p_MessageOK
        {
            get {return callaza_i_sMessageOK;}
        }

        /// <summary>
        /// Property of Cancel message.
        /// </summary>
        public string CALLAZA_p_MessageCancel
        {
            get {return callaza_i_sMessageCancel;}
        }

        /// <summary>
        /// Property of Continue message.
        /// </summary>
        public string CALLAZA_p_MessageContinue
        {
            get {return callaza_i_sMessageContinue;}
        }

        #endregion

        #region Methods

        #region AdminInfo

        /// <summary>
        /// Lets the base class answer first, and queries the company service's AdminInfo only when
        /// the base returns false. Three extra codes are handled there; any other code returns
        /// false with an empty value.
        /// </summary>
        public override bool CALLAZA_m_GetAdminInfo(string callaza_a_sCode, ref string callaza_a_sValue)
        {
            bool callaza_l_bResult = true;

            if (!base.CALLAZA_m_GetAdminInfo(callaza_a_sCode, ref callaza_a_sValue))
            {
                try
                {
                    AdminInfo callaza_l_clsAdminInfo = this.CALLAZA_p_SboCompany.GetCompanyService().GetAdminInfo();

                    switch (callaza_a_sCode)
                    {
                        case "Address":                     callaza_a_sValue = callaza_l_clsAdminInfo.Address;                  break;
                        case "AccountSegmentsSeparator":    callaza_a_sValue = callaza_l_clsAdminInfo.AccountSegmentsSeparator; break;
                        case "DisplayCurrencyontheRight":

                            // The yes/no enum becomes bool.TrueString or bool.FalseString
                            // ("True"/"False"), so the text can be read back with bool.Parse.
                            if (callaza_l_clsAdminInfo.DisplayCurrencyontheRight == SAPbobsCOM.BoYesNoEnum.tYES)
                            {
                                callaza_a_sValue = bool.TrueString;
                            }
                            else
                            {
                                callaza_a_sValue = bool.FalseString;
                            }

                            break;

                        default:
                            callaza_a_sValue = "";
                            callaza_l_bResult = false;
                            break;
                    }
                }
                catch (Exception callaza_l_clsException)
                {
                    // The ref value is cleared before the exception is rethrown, so a caller that
                    // catches it sees an empty string, not a partial value.
                    callaza_a_sValue = "";
                    callaza_l_bResult = false;
                    throw callaza_l_clsException;
                }
            }

            return callaza_l_bResult;
        }

        #endregion

        #region m_ReadStandardMessages

        /// <summary>
        /// Read standard messages to memory (Only language independet part)
        /// </summary>
        public override void CALLAZA_m_ReadStandardMessages()
        {
            // Each message is looked up by add-on code, this class's form name and a numbered key.
            // Keys 01 to 07 map in order to BOF, EOF, Yes, No, OK, Cancel and Continue.
            callaza_i_sMessageBOF = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ReadStandardMessages_01");
            callaza_i_sMessageEOF = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ReadStandardMessages_02");
            callaza_i_sMessageYes = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ReadStandardMessages_03");
            callaza_i_sMessageNo = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ReadStandardMessages_04");
            callaza_i_sMessageOK = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ReadStandardMessages_05");
            callaza_i_sMessageCancel = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ReadStandardMessages_06");
            callaza_i_sMessageContinue = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ReadStandardMessages_07");
        }

        #endregion

        #region CreateDbUser

        /// <summary>
        /// CreateDbUser object
        /// </summary>
        /// <param name="callaza_a_sUser">db user</param>
        /// <param name="callaza_a_sPassword">db user's password</param>
        public int CALLAZA_m_CreateDbUser(string callaza_a_sUser, string callaza_a_sPassword, out string callaza_a_sErrorMessage)
        {
            // Stays -1 unless the procedure succeeds and returns at least one row. A failed call
            // and an empty result both leave -1, the empty result with an empty error message.
            int callaza_l_nResult = -1;
            callaza_a_sErrorMessage = "";

            try
            {

                // Parameters are positional: user, password, then the fixed flag "S".
                ArrayList callaza_l_clsColl = new ArrayList();

                callaza_l_clsColl.Add(callaza_a_sUser);
                callaza_l_clsColl.Add(callaza_a_sPassword);
                callaza_l_clsColl.Add("S");

                // The procedure name is sp_ + namespace prefix + global table prefix +
                // _VerifyDbUser; for example, prefixes "AB" and "CD" give sp_ABCD_VerifyDbUser.
                CALLAZA_ResultSP callaza_l_clsResultSP = CALLAZA_m_RunStoredProcedure("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_GlobalTablePrefix + "_VerifyDbUser", callaza_l_clsColl, false);

                if (callaza_l_clsResultSP.CALLAZA_p_IsError)
                {
                    // On error, the first row's CALLAZA_LogErrMsg is a message key, translated
                    // from the CALLAZA_SP message group with %par1% replaced by a line break. With
                    // no rows, the raw error description is passed on.
                    if (callaza_l_clsResultSP.CALLAZA_p_ResultTable != null && callaza_l_clsResultSP.CALLAZA_p_ResultTable.Rows.Count > 0)
                    {
                        callaza_a_sErrorMessage = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, "CALLAZA_SP", callaza_l_clsResultSP.CALLAZA_p_ResultTable.Rows[0]["CALLAZA_LogErrMsg"].ToString());
                        callaza_a_sErrorMessage = callaza_a_sErrorMessage.Replace("%par1%", "\r\n");
                    }
                    else
                    {
                        callaza_a_sErrorMessage = callaza_l_clsResultSP.CALLAZA_p_ErrorDescription;
                    }
                }
                else if (callaza_l_clsResultSP.CALLAZA_p_ResultTable != null && callaza_l_clsResultSP.CALLAZA_p_ResultTable.Rows.Count > 0)
                {
                    // On success, the numeric CALLAZA_LogErrCode of the first row becomes the
                    // return value.
                    callaza_l_nResult = CALLAZA_m_ParseInt(callaza_l_clsResultSP.CALLAZA_p_ResultTable.Rows[0]["CALLAZA_LogErrCode"].ToString());
                }
            }
            catch (Exception callaza_l_clsException)
            {
                // Exceptions become the out message instead of propagating, and the result stays
                // -1.
                callaza_a_sErrorMessage = callaza_l_clsException.Message;
            }

            return callaza_l_nResult;
        }

        #endregion

        #region Check SARI-related

        public bool CALLAZA_m_CheckSARI(Hashtable callaza_a_htSegmentsInfo)
        {
            bool callaza_l_bResult = true;

            return callaza_l_bResult;
        }

        public bool CALLAZA_m_CheckSARI_NS(string a_sAddOnOwner)
        {
            bool callaza_l_bResult = true;

            return callaza_l_bResult;
        }

        #endregion

        #region Check CLC-related

        /// <summary>
        /// Returns true only when a country code is settled, either from the procedure's CLCOK
        /// column or from the user's SK/CZ choice. On true, sCLCEx gets the CLCOK value and sCLCReq
        /// the settled code. Both are reset to empty first, so on false they stay empty.
        /// </summary>
        public bool CALLAZA_m_CheckCLC(Hashtable callaza_a_htSegmentsInfo, ref string callaza_a_sCLCEx, ref string callaza_a_sCLCReq)
        {
            bool callaza_l_bResult = false;
            string[] callaza_l_asAddOns;

            callaza_a_sCLCEx = "";
            callaza_a_sCLCReq = "";

            try
            {
                // Makes sure the check procedure exists, creating it from the XML-loaded SQL if it
                // is absent. If that fails, the user sees the error and the method returns false
                // without calling the procedure.
                if (!CALLAZA_m_CreateDBObject("P", "sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_GlobalTablePrefix + "_CheckCLC", this.callaza_i_sSelectCLC_SP, "", out callaza_i_sErrMsg))
                {
                    callaza_i_clsAddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "OK");
                    return callaza_l_bResult;
                }

                bool callaza_l_bGoOn = false;
                string callaza_l_sRunResult = "";
                string callaza_l_sCLCOK = "";
                // This add-on is element 0 of both lists, so segment n sits at index n. Names are
                // padded to 20 characters.
                string callaza_l_sAddOnList = callaza_i_clsAddOn.CALLAZA_p_AddOnCode + ";";
                string callaza_l_sAddOnNameList = callaza_i_clsAddOn.CALLAZA_p_AddOnName.PadRight(20) + ";";
                string[] callaza_l_sNames;
                // Segments are read by the string keys "1" to Count, each value in the form
                // "code;name". For example, add-on code A01 and {"1":"S01;Seg"} give the code list
                // "A01;S01". The keys must run without gaps from "1".
                for (int callaza_l_nCounter = 1; callaza_l_nCounter <= callaza_a_htSegmentsInfo.Count; callaza_l_nCounter++)
                {
                    callaza_l_sNames = callaza_a_htSegmentsInfo[callaza_l_nCounter.ToString()].ToString().Split(';');
                    callaza_l_sAddOnList += callaza_l_sNames[0] + ";";
                    callaza_l_sAddOnNameList += callaza_l_sNames[1].PadRight(20) + ";";
                }

                // Drops the trailing separator left by the loop. With no segments, both lists hold
                // only this add-on.
                callaza_l_sAddOnList = callaza_l_sAddOnList.Substring(0, callaza_l_sAddOnList.Length - 1);
                callaza_l_sAddOnNameList = callaza_l_sAddOnNameList.Substring(0, callaza_l_sAddOnNameList.Length - 1);

                //Vyvolat
                ArrayList callaza_l_clsColl = new ArrayList();
                // The only procedure parameter is the ';'-joined code list.
                callaza_l_clsColl.Add(callaza_l_sAddOnList);
                CALLAZA_ResultSP callaza_l_clsResultSP = CALLAZA_m_RunStoredProcedure("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_GlobalTablePrefix + "_CheckCLC", callaza_l_clsColl, false);

                if (callaza_l_clsResultSP.CALLAZA_p_IsError)
                {
                    //..toto je chybova situacia
                    if (callaza_l_clsResultSP.CALLAZA_p_ResultTable != null && callaza_l_clsResultSP.CALLAZA_p_ResultTable.Rows.Count > 0)
                    {
                        callaza_l_sRunResult = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, "CALLAZA_SP", callaza_l_clsResultSP.CALLAZA_p_ResultTable.Rows[0]["CALLAZA_LogErrMsg"].ToString());
                        int callaza_l_nErrorCode = CALLAZA_m_ParseInt(callaza_l_clsResultSP.CALLAZA_p_ResultTable.Rows[0]["CALLAZA_LogErrCode"].ToString());

                        // Error codes 1 to 6 name a position in the add-on list, so %par1% is
                        // filled with that entry's trimmed name. Code 1 picks the first segment,
                        // because index 0 is this add-on.
                        if (callaza_l_nErrorCode >= 1 && callaza_l_nErrorCode <= 6)
                        {
                            callaza_l_asAddOns = callaza_l_sAddOnNameList.Split(';');

                            callaza_l_sRunResult = callaza_l_sRunResult.Replace("%par1%", callaza_l_asAddOns[callaza_l_nErrorCode].Trim());
                        }
                    }
                    else
                    {
                        callaza_l_sRunResult = callaza_l_clsResultSP.CALLAZA_p_ErrorDescription;
                    }

                    // Any procedure error ends in this message box, with the result false and both
                    // outputs empty.
                    callaza_i_clsAddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_sRunResult, 1, "OK");
                }
                else
                {

                    if (callaza_l_clsResultSP.CALLAZA_p_ResultTable != null)
                    {
                        if (callaza_l_clsResultSP.CALLAZA_p_ResultTable.Rows.Count > 0)
                        {
                            // When the first row's code is 10, the user sees the listing built
                            // below and is asked to choose SK or CZ. Cancel leaves bGoOn false, so
                            // the method returns false.
                            if (CALLAZA_m_ParseInt(callaza_l_clsResultSP.CALLAZA_p_ResultTable.Rows[0]["CALLAZA_LogErrCode"].ToString()) == 10)
                            {
                                callaza_l_sRunResult = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_CheckCLC_01");
                    
                                callaza_l_sRunResult = callaza_l_sRunResult.Replace("%par1%", callaza_i_clsAddOn.CALLAZA_p_AddOnName) + "\n\r";

                                // CALLAZA_LogErrMsg holds '|'-separated groups, each a 3-character
                                // prefix followed by ';'-separated entries. For example,
                                // "ABC1;2|DEF3" becomes the lines ABC1, ABC2 and DEF3. Each group
                                // needs at least three characters for Substring.
                                foreach (string callaza_l_sTemp in callaza_l_clsResultSP.CALLAZA_p_ResultTable.Rows[0]["CALLAZA_LogErrMsg"].ToString().Split('|'))
                                {
                                    string callaza_l_sAppName = callaza_l_sTemp.Substring(0, 3);
                                    foreach (string callaza_l_sAppCo in callaza_l_sTemp.Substring(3).Split(';'))
                                    {
                                        callaza_l_sRunResult += callaza_l_sAppName + callaza_l_sAppCo + "\r\n";
                                    }
                                }

                                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_CheckCLC_02");
                                callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", callaza_i_clsAddOn.CALLAZA_p_AddOnName);
                                callaza_l_sRunResult += callaza_i_sErrMsg;

                                // MessageBox returns the 1-based number of the pressed button: 1
                                // for SK, 2 for CZ and 3 for the localized Cancel label. The
                                // default button is CZ when the home country is "CZ", and SK
                                // otherwise.
                                int callaza_l_nCLC = callaza_i_clsAddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_sRunResult, CALLAZA_p_AddOn.CALLAZA_p_HomeCountry == "CZ" ? 2 : 1, "SK", "CZ", this.CALLAZA_p_MessageCancel);
                    
                                switch (callaza_l_nCLC)
                                {
                                    case 1: callaza_l_sRunResult = "SK"; callaza_l_bGoOn = true; break;
                                    case 2: callaza_l_sRunResult = "CZ"; callaza_l_bGoOn = true; break;
                                    default:    break;
                                }
                            }
                            else
                            {
                                // Without code 10, the CLCOK column, if present, is taken as the
                                // code. An empty or missing value falls through to the user prompt
                                // below.
                                callaza_l_bGoOn = true;
                                if (callaza_l_clsResultSP.CALLAZA_p_ResultTable.Columns.Contains("CLCOK"))
                                {
                                    callaza_l_sCLCOK = callaza_l_clsResultSP.CALLAZA_p_ResultTable.Rows[0]["CLCOK"].ToString();
                                }
                                else
                                {
                                    callaza_l_sCLCOK = "";
                                }
                                callaza_l_sRunResult = callaza_l_sCLCOK;
                            }
                        }
                        else
                        {
                            // An empty result table is treated like an empty CLCOK and leads to
                            // the prompt. A null table leaves bGoOn false, so the method returns
                            // false without any message.
                            callaza_l_bGoOn = true;
                            callaza_l_sCLCOK = "";
                            callaza_l_sRunResult = callaza_l_sCLCOK;
                        }
                    }

                    if (callaza_l_bGoOn)
                    {
                        // A non-empty code, whether from CLCOK or from the code-10 choice, is
                        // accepted without asking again.
                        if (callaza_l_sRunResult != "")
                        {
                            callaza_l_bResult = true;
                        }
                        else
                        {
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_CheckCLC_02");
                            callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", callaza_i_clsAddOn.CALLAZA_p_AddOnName);

                            // Same SK/CZ prompt as above. Any answer other than 1 or 2 keeps
                            // bResult false.
                            int callaza_l_nCLC = callaza_i_clsAddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, CALLAZA_p_AddOn.CALLAZA_p_HomeCountry == "CZ" ? 2 : 1, "SK", "CZ", this.CALLAZA_p_MessageCancel);

                            switch (callaza_l_nCLC)
                            {
                                case 1:
                                    callaza_l_sRunResult = "SK";
                                    callaza_l_bResult = true;
                                    break;
                                case 2:
                                    callaza_l_sRunResult = "CZ";
                                    callaza_l_bResult = true;
                                    break;
                            }
                        }

                        // Outputs are written only on success. After a code-10 choice, sCLCOK is
                        // still empty, so sCLCEx comes back empty while sCLCReq holds SK or CZ.
                        if (callaza_l_bResult)
                        {
                            callaza_a_sCLCEx = callaza_l_sCLCOK;
                            callaza_a_sCLCReq = callaza_l_sRunResult;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return callaza_l_bResult;
        }

        #endregion

        #region Delete menu items

        /// <summary>
        /// Walks a ';'-separated path of menu UIDs down from the fixed top menu 43520, trying each
        /// UID as given and then with the prefix in front. The last item is removed only if every
        /// step was found. For example, prefix "X" and path "A;B" look for A or XA under the root,
        /// then B or XB under that item, and remove the match for B.
        /// </summary>
        public void CALLAZA_m_DeleteMenuItem(string callaza_a_sPrefix, string callaza_a_sMenuUIDs)
        {
            try
            {
                bool callaza_l_bSearch = true;
                MenuItem callaza_l_mnuItem = callaza_i_clsAddOn.CALLAZA_p_SboApplication.Menus.Item("43520");
                Menus callaza_l_mnuMenus = null;

                //Search the menu
                string[] callaza_l_sPath = callaza_a_sMenuUIDs.Split(';');
                if (callaza_l_sPath.Length > 0)
                {
                    for (int callaza_l_nMnu = 0; callaza_l_nMnu < callaza_l_sPath.Length; callaza_l_nMnu++)
                    {
                        // Once a step fails, bSearch stays false and the remaining steps are
                        // skipped, so a broken path deletes nothing.
                        if (!callaza_l_bSearch)
                        {
                            continue;
                        }
                        callaza_l_bSearch = false;
                        string callaza_l_sMnuItem = callaza_l_sPath[callaza_l_nMnu];
                        bool callaza_l_bMnuExists = callaza_l_mnuItem.SubMenus.Exists(callaza_l_sMnuItem);
                        if (!callaza_l_bMnuExists)
                        {
                            callaza_l_sMnuItem = callaza_a_sPrefix + callaza_l_sPath[callaza_l_nMnu];
                            callaza_l_bMnuExists = callaza_l_mnuItem.SubMenus.Exists(callaza_l_sMnuItem);
                        }

                        if (callaza_l_bMnuExists)
                        {
                            // Keeps the parent's SubMenus collection so that the final Remove runs
                            // on the collection holding the found item.
                            callaza_l_mnuMenus = callaza_l_mnuItem.SubMenus;
                            foreach (MenuItem callaza_l_mnuSubMenu in callaza_l_mnuMenus)
                            {
                                if (callaza_l_mnuSubMenu.UID == callaza_l_sMnuItem)
                                {
                                    callaza_l_mnuItem = callaza_l_mnuSubMenu;
                                    callaza_l_bSearch = true;
                                    break;
                                }
                            }
                        }
                    }
                }
                else
                {
                    callaza_l_bSearch = false;
                }

                // mnuMenus is set whenever bSearch is true here, because Split returns at least
                // one element and a step sets bSearch back to true only after assigning mnuMenus.
                if (callaza_l_bSearch)
                {
                    callaza_l_mnuMenus.Remove(callaza_l_mnuItem);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion

        #region CreateDBObject

        /// <summary>
        /// Returns true when the object already exists or its creation SQL runs without an
        /// exception. Any exception becomes the out message and a false result.
        /// </summary>
        private bool CALLAZA_m_CreateDBObject(string callaza_a_sType, string callaza_a_sName, string callaza_a_sContent, string callaza_a_sTableName, out string callaza_a_sErrMsg)
        {
            bool callaza_l_bResult = false;
            callaza_a_sErrMsg = "";

            try
            {
                string callaza_l_sObject = callaza_a_sName.Trim();
                string callaza_l_sSQLText = callaza_a_sContent.Trim();

                // Existence is checked by type code and trimmed name, so an existing object is
                // left untouched and its SQL is not run.
                if (CALLAZA_m_VerifyDBObject(callaza_a_sType, callaza_l_sObject))
                {//ak objekt existuje
                    callaza_l_bResult = true;
                }
                else
                {//ak objekt neexistuje
                    // Line breaks and tabs become spaces, so the stored multi-line text runs as
                    // one line.
                    callaza_l_sSQLText = callaza_l_sSQLText.Replace("\r\n", " ");
                    callaza_l_sSQLText = callaza_l_sSQLText.Replace("\t", " ");
                    callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(callaza_l_sSQLText);
                    callaza_l_bResult = true;
                }
            }
            catch (Exception ex)
            {
                callaza_a_sErrMsg = ex.Message;
            };

            return callaza_l_bResult;

        }
        #endregion

        #region Upgrade info for Adjustment QBA Tool

        /// <summary>
        /// Appends one block of key=value lines to the ref body. When a_bAddon is true, the block
        /// is an add-on and company header; otherwise it is a segment block starting with a blank
        /// line. The block is built separately and appended last, so a swallowed exception leaves
        /// the body unchanged.
        /// </summary>
        public void m_PrepareUpgradeMail(bool a_bAddon, ref CALLAZA.Base.AddOn.CALLAZA_AddOn a_clsAddSegm, ref string a_sBody)
        {
            try
            {
                string body = "";

                if (a_bAddon)
                {
                    body += "addon=" + a_clsAddSegm.CALLAZA_p_AddOnName + "\r\n";
                    body += "version=" + a_clsAddSegm.CALLAZA_p_AddOnVersion + "\r\n";
                    body += "companyid=" + a_clsAddSegm.CALLAZA_p_CompanyICO + "\r\n";
                    body += "companyname=" + this.CALLAZA_p_SboCompany.CompanyName + "\r\n";
                    body += "sapversion=" + this.CALLAZA_p_SboCompany.Version.ToString() + "\r\n";
                    body += "sapplatform=HANA" + "\r\n";
                    body += "specific=" + "\r\n";
                    // The timestamp is local time in sortable yyyy-MM-dd HH:mm:ss form.
                    body += "date=" + System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "\r\n";
                }
                else
                {
                    body += "\r\n";
                    body += "segment=" + a_clsAddSegm.CALLAZA_p_AddOnName + "\r\n";
                    body += "sversion=" + a_clsAddSegm.CALLAZA_p_AddOnVersion + "\r\n";
                    body += "sspecific=" + "\r\n";
                }

                a_sBody += body;
            }
            catch { }
        }

        /// <summary>
        /// Removes one trailing CRLF left by the last appended line, then sends the body. The
        /// send's error text lands in callaza_i_sErrMsg and any exception is swallowed, so this
        /// method gives the caller no failure signal.
        /// </summary>
        public void m_SendUpgradeMail(string a_sBody)
        {
            try
            {
                if (a_sBody.EndsWith("\r\n"))
                {
                    a_sBody = a_sBody.Substring(0, a_sBody.Length - 2);
                }

                // The subject joins the add-on name, "_upgrade_" and the company name; for
                // example, add-on Q and company Co give Q_upgrade_Co. The password comes from the
                // global crypting helper when the message object is built.
                var mail = new CALLAZA_EmailViaSMTP()
                {
                    CALLAZA_p_From = "addonupgrader@mail.example"
                    ,
                    CALLAZA_p_To = "upgrades@mail.example"
                    ,
                    CALLAZA_p_Subject = this.CALLAZA_p_AddOn.CALLAZA_p_AddOnName + "_upgrade_" +
                    this.CALLAZA_p_AddOn.CALLAZA_p_CompanyName
                    ,
                    CALLAZA_p_Body = a_sBody
                    ,
                    CALLAZA_p_Host = "mail.example"
                    ,
                    CALLAZA_p_Port = 25
                    ,
                    CALLAZA_p_EnableSsl = false
                    ,
                    CALLAZA_p_UseDefaultCredentials = false
                    ,
                    CALLAZA_p_User = "<SMTP_USER>"
                    ,
                    CALLAZA_p_Password = CALLAZA_p_GlobalCrypting.CALLAZA_m_DecryptDataG("G", "<ENCRYPTED_SMTP_PASSWORD>")
                    ,
                    CALLAZA_p_Domain = ""
                };

                mail.CALLAZA_m_SendEmail(out callaza_i_sErrMsg);
            }
            catch { }
        }

        #endregion

        #endregion
    }
}

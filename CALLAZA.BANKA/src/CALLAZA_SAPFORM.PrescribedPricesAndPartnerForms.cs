/*
 * Event handlers of one partial form class, each reacting to items, rows and buttons on other
 * forms of the SAPbouiCOM application and working on those forms through their item UIDs and data
 * sources. The class fields carry state between handlers and between forms. CALLAZA_p_CallerForm
 * tells a later event which add-on form opened the current one. callaza_i_sCennik must be filled
 * by the F155 handler before the F608 handlers do anything, and callaza_i_htFormParamsCENSPEC
 * takes the values they collect to a CALLAZA_FDCENS form. One handler reads a supplier's IBANs
 * from the database, checks them against a web search service by the supplier's VAT number, and
 * writes the results back with SQL templates.
 */
using System;
using System.Collections;
using System.Data;
using System.Drawing;

using SAPbouiCOM;

using CALLAZA.Base;
using CALLAZA.Base.Form;

namespace CALLAZA.BANKA
{
    public partial class CALLAZA_SAPFORM : CALLAZA_Form
    {
        #region "Static"

        /// <summary>
        /// Handles events from a list form while the caller is a CALLAZA_FDPREC form. Pressing item
        /// "1", or double-clicking a data row of matrix "7", starts a check on the chosen row's
        /// Substitute value. From that point the event is blocked unless the check lets it through.
        /// Other items leave BubbleEvent true.
        /// </summary>
        private void CALLAZA_m_HandleFormCFL10072(ref ItemEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;

            if (CALLAZA_p_CallerForm != null)
            {
                bool lSetCode = false;
                if (CALLAZA_p_CallerForm.CALLAZA_p_FormName == "CALLAZA_FDPREC")
                {
                    CALLAZA_FDPREC lForm = (CALLAZA_FDPREC)CALLAZA_p_CallerForm;

                    // The row stays 0 for item "1", so the first selected matrix row is searched
                    // for below.
                    lSetCode = false;
                    int lRow = 0;
                    switch (pVal.ItemUID)
                    {
                        case "1":
                            lSetCode = true;
                            break;
                        case "7":
                            if (pVal.Row > 0 && pVal.EventType == BoEventTypes.et_DOUBLE_CLICK)
                            {
                                lRow = pVal.Row;
                                lSetCode = true;
                            }
                            break;
                    }

                    if (lSetCode)
                    {
                        // Blocked by default: an empty matrix, no selected row, or a duplicate
                        // count of 0 all leave the event stopped.
                        BubbleEvent = false;

                        Matrix lMatrix = CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID).Items.Item("7").Specific;
                        if (lMatrix.RowCount > 0)
                        {
                            // The search is 1-based and stops at the first selected row. With rows
                            // 2 and 4 selected, lRow becomes 2.
                            if (lRow == 0)
                            {
                                for (int i = 1; i <= lMatrix.RowCount; i++)
                                {
                                    if (lMatrix.IsRowSelected(i))
                                    {
                                        lRow = i;
                                        break;
                                    }
                                }
                            }

                            if (lRow > 0)
                            {
                                string lSubstitute = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(lMatrix, "Substitute", lRow);
                                // A count of exactly 1 passes the event on. A count above 1 asks
                                // the user, and anything else keeps the event blocked.
                                int lCountBarCode = CALLAZA_p_Bussiness.CALLAZA_m_GetBarCodeDupl(lSubstitute);
                                if (lCountBarCode == 1)
                                {
                                    BubbleEvent = true;
                                }
                                else if (lCountBarCode > 1)
                                {
                                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_HandleFormCFL10072_01");

                                    int lResult = CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageOK, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "");
                                    // The message box returns the 1-based index of the pressed
                                    // button, so only the first (OK) button lets the choice go
                                    // through.
                                    BubbleEvent = lResult == 1;
                                }
                            }
                        }
                    }

                    // The caller link is cleared after an accepted choice and after events from
                    // this caller form other than the matrix, so later list events from other
                    // forms are not routed here.
                    if (lSetCode ? BubbleEvent : pVal.ItemUID != "7")
                    {
                        // Once cleared, the outer null check makes this handler do nothing until
                        // another form sets the caller again.
                        CALLAZA_p_CallerForm = null;
                    }
                }
            }
        }
        /// <summary>
        /// Reads item "9" as a bool and, when it is true, prepares the state that the F608 handlers
        /// depend on. A non-bool value in item "9" makes the cast throw, and that error is shown in
        /// a message box.
        /// </summary>
        private void CALLAZA_m_HandleF155_DC_CenSpec(ref ItemEvent pVal)
        {
            try
            {
                Form lForm = CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);

                if ((bool)CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(lForm, "9"))
                {
                    DBDataSource lDBDSOPLN = lForm.DataSources.DBDataSources.Item("OPLN");

                    // Only a single-row OPLN data source with a non-empty ListNum is accepted. If
                    // item "9" is true but this test fails, callaza_i_sCennik keeps whatever value
                    // it had before.
                    if (lDBDSOPLN.Size == 1 &&
                        lDBDSOPLN.GetValue("ListNum", 0) != "")
                    {
                        callaza_i_sCennik = lDBDSOPLN.GetValue("ListNum", 0);

                        // Hashtable.Add throws on a duplicate key, so the table is cleared before
                        // every key is added again. The filter keys start empty, and the F608 item
                        // handler fills them later.
                        callaza_i_htFormParamsCENSPEC.Clear();
                        callaza_i_htFormParamsCENSPEC.Add("CardCode1", "");
                        callaza_i_htFormParamsCENSPEC.Add("CardCode2", "");
                        callaza_i_htFormParamsCENSPEC.Add("ItemCode1", "");
                        callaza_i_htFormParamsCENSPEC.Add("ItemCode2", "");
                        callaza_i_htFormParamsCENSPEC.Add("ItmsGrpCod", "");
                        callaza_i_htFormParamsCENSPEC.Add("QueryGroups", "");
                        // The data source object itself is stored, not its values, so the CENSPEC
                        // form reads the live data source.
                        callaza_i_htFormParamsCENSPEC.Add("DBDataSourceOPLN", lDBDSOPLN);
                        callaza_i_htFormParamsCENSPEC.Add("Form608", "");
                        callaza_i_htFormParamsCENSPEC.Add("Form608Refresh", false);
                    }
                }
                else
                {
                    // An empty value turns off both F608 handlers, because each of them checks it
                    // first.
                    callaza_i_sCennik = "";
                }
            }
            catch (System.Exception lErr)
            {
                CALLAZA_p_SboApplication.MessageBox(lErr.Message, 1, "", "", "");
            }
        }
        /// <summary>
        /// Adds a button CALLAZA_BOK to the form and gives it a caption from the language table.
        /// The form is frozen while the button is added. The catch unfreezes the form and swallows
        /// the error, which includes an Add call for a UID that already exists.
        /// </summary>
        private void CALLAZA_m_HandleF608_FL_CenSpec(ref ItemEvent pVal)
        {
            Form lForm = CALLAZA_p_AddOn.CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);
            try
            {
                lForm.Freeze(true);

                Item lItem = lForm.Items.Add("CALLAZA_BOK", BoFormItemTypes.it_BUTTON);
                lItem.Top = lForm.Items.Item("1").Top;
                // The new button sits as far right of item "2" as "2" sits right of "1". For
                // example, "1" at 5 and "2" at 75 put the button at 75 + 75 - 5 = 145.
                lItem.Left = lForm.Items.Item("2").Left + lForm.Items.Item("2").Left - lForm.Items.Item("1").Left;
                lItem.Width = lForm.Items.Item("1").Width;
                lItem.Height = lForm.Items.Item("1").Height;
                lItem.Specific.Caption = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_HandleF608_FL_CenSpec_01");

                lForm.Freeze(false);
            }
            catch
            {
                lForm.Freeze(false);
            }
        }
        /// <summary>
        /// Returns the BubbleEvent value for item events on the F608 form. Nothing happens unless
        /// callaza_i_sCennik is set. Before the action, two cases are handled: the added
        /// CALLAZA_BOK button collects filters, and item "2" goes back to an open CENSPEC form. The
        /// after-action branch does not check which item fired and always passes control to the
        /// CENSPEC form.
        /// </summary>
        private bool CALLAZA_m_HandleF608_IP_CenSpec(ref ItemEvent pVal)
        {
            bool lBubbleEvent = true;

            if (callaza_i_sCennik != "")
            {
                Form lForm = CALLAZA_p_AddOn.CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);
                try
                {
                    if (pVal.BeforeAction)
                    {
                        if (pVal.ItemUID == "CALLAZA_BOK")
                        {
                            // Copies the filter fields of the form into the shared table: items
                            // "5" and "8" as a CardCode range, "16" and "19" as an ItemCode range,
                            // "11" as the group and "13" as the query group choice.
                            callaza_i_htFormParamsCENSPEC["CardCode1"] = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(lForm, "5");
                            callaza_i_htFormParamsCENSPEC["CardCode2"] = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(lForm, "8");
                            callaza_i_htFormParamsCENSPEC["ItemCode1"] = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(lForm, "16");
                            callaza_i_htFormParamsCENSPEC["ItemCode2"] = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(lForm, "19");
                            callaza_i_htFormParamsCENSPEC["ItmsGrpCod"] = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(lForm, "11");
                            callaza_i_htFormParamsCENSPEC["QueryGroups"] = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(lForm, "13");

                            // A group value of "0" is stored as an empty string, so it reaches the
                            // CENSPEC form the same way as no group.
                            if (callaza_i_htFormParamsCENSPEC["ItmsGrpCod"].ToString() == "0")
                            {
                                callaza_i_htFormParamsCENSPEC["ItmsGrpCod"] = "";
                            }
                            // Any query group choice whose text does not start with "Ignor" blocks
                            // the press and shows a message, so the action part of the button
                            // never runs.
                            if (!callaza_i_htFormParamsCENSPEC["QueryGroups"].ToString().StartsWith("Ignor"))
                            {
                                lBubbleEvent = false;
                                CALLAZA_p_SboApplication.MessageBox("Vlastnosti materiálu musia byť ignorované!", 1, "", "", "");
                            }
                        }
                        else if (pVal.ItemUID == "2" && callaza_i_sFormCENSPEC != "")
                        {
                            // With a CENSPEC form already open, the event is stopped and this form
                            // is only hidden. Refresh is set to false, so the CENSPEC form gets
                            // focus again without reloading.
                            lBubbleEvent = false;
                            callaza_i_htFormParamsCENSPEC["Form608Refresh"] = false;
                            lForm.Visible = false;

                            CALLAZA_p_CallerForm = this;
                            CALLAZA_p_SboApplication.Forms.Item(callaza_i_sFormCENSPEC).Select();
                        }
                    }
                    else
                    {
                        // callaza_i_sFormCENSPEC empty means no CENSPEC form exists yet. One is
                        // created with this class as its caller, and the F608 form UID is passed
                        // in the parameter table so that the new form can reach it.
                        if (callaza_i_sFormCENSPEC == "")
                        {
                            //NU doplneny
                            callaza_i_htFormParamsCENSPEC["Form608"] = pVal.FormUID;
                            callaza_i_htFormParamsCENSPEC["Form608Refresh"] = false;
                            lForm.Visible = false;

                            CALLAZA_p_CallerForm = this;
                            CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDCENS", this, false);
                        }
                        else
                        {
                            //U doplneny
                            callaza_i_htFormParamsCENSPEC["Form608Refresh"] = true;
                            lForm.Visible = false;

                            CALLAZA_p_CallerForm = this;
                            CALLAZA_p_SboApplication.Forms.Item(callaza_i_sFormCENSPEC).Select();
                        }
                    }
                }
                catch (System.Exception lErr)
                {
                    CALLAZA_p_SboApplication.MessageBox(lErr.Message, 1, "", "", "");
                }
            }

            return lBubbleEvent;
        }
        /// <summary>
        /// Returns the BubbleEvent value for this F608 event. When callaza_i_sCennik is set and a
        /// CENSPEC form exists, it stops the event, hides the F608 form so that it stays alive, and
        /// selects the CENSPEC form without a refresh. In every other case the event passes
        /// unchanged.
        /// </summary>
        private bool CALLAZA_m_HandleF608_FC_CenSpec(ref ItemEvent pVal)
        {
            bool lBubbleEvent = true;

            if (callaza_i_sCennik != "")
            {
                Form lForm = CALLAZA_p_AddOn.CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);
                try
                {
                    if (callaza_i_sFormCENSPEC != "")
                    {
                        lBubbleEvent = false;
                        callaza_i_htFormParamsCENSPEC["Form608Refresh"] = false;
                        lForm.Visible = false;

                        CALLAZA_p_CallerForm = this;
                        CALLAZA_p_SboApplication.Forms.Item(callaza_i_sFormCENSPEC).Select();
                    }
                }
                catch (System.Exception lErr)
                {
                    CALLAZA_p_SboApplication.MessageBox(lErr.Message, 1, "", "", "");
                }
            }

            return lBubbleEvent;
        }

        /// <summary>
        /// Adds the CALLAZA_BOBUKB button, 100 pixels wide, next to items "1" and "2", with a
        /// caption and a description taken from the language table. Items.Item throws for an
        /// unknown UID, and the probes below rely on that to test whether an item exists.
        /// </summary>
        private void m_CreateButtonOverIBAN(ref ItemEvent pVal)
            {
            Form lForm = CALLAZA_p_AddOn.CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);
            try
            {
                // The flag becomes true only when both probes throw, so the button is added only
                // if neither CALLAZA_BOBULV nor CALLAZA_BOBUKB is on the form. If the first item
                // is found, the second is never probed.
                bool lExistsItems = false;

                try
                {
                    string lUID = lForm.Items.Item("CALLAZA_BOBULV").UniqueID;
                }
                catch
                {
                    try
                    {
                        string lUID = lForm.Items.Item("CALLAZA_BOBUKB").UniqueID;
                    }
                    catch
                    {
                        lExistsItems = true;
                    }
                }

                if (lExistsItems)
                {
                    lForm.Freeze(true);

                    Item lItem = lForm.Items.Add("CALLAZA_BOBUKB", BoFormItemTypes.it_BUTTON);
                    lItem.Top = lForm.Items.Item("1").Top;
                    // Same placement rule as the CALLAZA_BOK button: one step of the "1"-to-"2"
                    // distance to the right of item "2".
                    lItem.Left = lForm.Items.Item("2").Left + lForm.Items.Item("2").Left - lForm.Items.Item("1").Left;
                    lItem.Width = 100;
                    lItem.Height = lForm.Items.Item("1").Height;

                    lItem.Specific.Caption = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "m_CreateButtonOverIBAN_01");
                    lItem.Description = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "m_CreateButtonOverIBAN_02");

                    lForm.Freeze(false);
                }
            }
            catch
            {
                // Only the button's adding can throw here, after the form was frozen.
                lForm.Freeze(false);
            }
        }
        /// <summary>
        /// Checks a supplier's bank accounts against a web search service. The IBANs are read from
        /// the database, matched against the service's results for the supplier's VAT number, and
        /// the match result is written back with two SQL templates. A summary is shown, and if
        /// nothing matched, a second service lookup may supply another IBAN. Errors in the outer
        /// block are swallowed, and lDTQRY is always released at the end.
        /// </summary>
        private void m_HandleForm134_BOVBU(ref ItemEvent pVal)
        {
            Form lForm = CALLAZA_p_AddOn.CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);
            System.Data.DataTable lDTQRY = null;

            try
            {
                string lCardCode = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(lForm, "5").ToString();
                // Single quotes are doubled because the code is pasted into an SQL literal, so
                // O'Hara becomes O''Hara.
                string lCardCodeSql = lCardCode.Replace("'", "''");

                string lCommand = _sSelectOVBU.Replace("callaza_parameter(CardCode)", lCardCodeSql);
                lDTQRY = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(lCommand);

                bool lOKGetList = false;
                ArrayList lAIBAN = new ArrayList();
                ArrayList lAIBANPathWS = new ArrayList();
                string lICDPH = "";
                string lIBANOUD = "";
                bool lZobrazujDotazVysledku = false;

                // When the U_CALLAZA_AKTD setting is "Y", the supplier's validFor column must also
                // be "Y".
                bool lAKTD = CALLAZA_p_Bussiness.CALLAZA_m_GetNastaveniaMain("U_CALLAZA_AKTD") == "Y";

                if (lDTQRY != null && lDTQRY.Rows.Count > 0)
                {
                    // Supplier header data is taken from row 0. The IBAN loop below then walks
                    // every row the query returned.
                    if (lDTQRY.Rows[0]["CardType"].ToString() == "S")
                    {
                        if (!lAKTD || (lAKTD && lDTQRY.Rows[0]["validFor"].ToString() == "Y"))
                        {
                            // The length test stops Substring from throwing on values shorter than
                            // two characters. Only VAT numbers starting with "SK" are checked.
                            if (lDTQRY.Rows[0]["LicTradNum"].ToString().Length >= 2 &&
                                lDTQRY.Rows[0]["LicTradNum"].ToString().Substring(0, 2) == "SK")
                            {
                                lICDPH = lDTQRY.Rows[0]["LicTradNum"].ToString();

                                lZobrazujDotazVysledku = lDTQRY.Rows[0]["U_CALLAZA_DFLBU"].ToString() == "Y";

                                foreach (DataRow lRow in lDTQRY.Rows)
                                {
                                    if (lRow["IBAN"].ToString().Trim() != "")
                                    {
                                        // A row of type OUD does not go into the check list. Its
                                        // IBAN is kept separately, and if several rows are OUD,
                                        // the last one wins.
                                        if (lRow["U_CALLAZA_TYPU"].ToString().Trim() == "OUD")
                                        {
                                            lIBANOUD = lRow["IBAN"].ToString().Trim();
                                        }
                                        else if ((lZobrazujDotazVysledku && lRow["IBAN"].ToString().Trim() == lRow["DflIBAN"].ToString().Trim() && lRow["U_CALLAZA_MOV"].ToString() != "N") ||
                                                (lRow["U_CALLAZA_MOV"].ToString() == "Y" || (!lZobrazujDotazVysledku && lRow["U_CALLAZA_MOV"].ToString() != "N")))
                                        {
                                            lAIBAN.Add(lRow["IBAN"].ToString().Trim());
                                            // A second copy without spaces is kept at the same
                                            // index for matching the service results. For example,
                                            // "SK12 3456" becomes "SK123456". The two lists must
                                            // stay the same length.
                                            lAIBANPathWS.Add(lRow["IBAN"].ToString().Trim().Replace(" ", ""));
                                        }
                                    }
                                }

                                lOKGetList = lAIBANPathWS.Count > 0;
                            }
                        }
                    }
                }

                //vymaz nezname
                DataRow[] lRowsDell = lDTQRY.Select("U_CALLAZA_MOV='N'");
                // If any row has MOV "N", the IBANs of all rows are joined into a quoted list and
                // passed to _sUpdateOVBUX with the card code. For example, rows A and B give
                // 'A','B'.
                if (lRowsDell.GetLength(0) > 0)
                {
                    string lAllIBAN = "";
                    foreach (DataRow lRow in lDTQRY.Rows)
                    {
                        lAllIBAN += "'" + lRow["IBAN"].ToString().Replace("'", "''") + "',";
                    }
                    // Strips the trailing comma that the loop leaves after the last entry.
                    if (lAllIBAN != "") lAllIBAN = lAllIBAN.Substring(0, lAllIBAN.Length - 1);
                    lCommand = _sUpdateOVBUX.Replace("callaza_parameter(CardCode)", lCardCodeSql);
                    lCommand = lCommand.Replace("callaza_parameter(IBAN)", lAllIBAN);

                    if (!CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(lCommand, ref callaza_i_sErrMsg))
                    {
                        CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                    }
                }

                if (lOKGetList)
                {
                    // A U_CALLAZA_DOV value equal to today's date in yyyyMMdd form shows message
                    // _03 and skips the service call.
                    string lValidUntil = lDTQRY.Rows[0]["U_CALLAZA_DOV"].ToString();

                    if (lValidUntil != "" && lValidUntil == DateTime.Now.ToString("yyyyMMdd"))
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "m_HandleForm134_BOVBU_03");
                        CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                    }
                    else
                    {
                        string lItemUID = pVal.ItemUID;
                        try
                        {
                            // The triggering item stays disabled during the service calls, and the
                            // finally block below enables it again even after an error.
                            lForm.Items.Item(lItemUID).Enabled = false;

                            // The first table is released here because lDTQRY is about to be
                            // reassigned. The outer finally releases only the last table.
                            CALLAZA_p_Bussiness.CALLAZA_m_ReleaseDataTable(lDTQRY);
                            // The register is searched by the supplier's VAT number, which is
                            // already known to start with "SK" and be at least two characters
                            // long; the query asks for the first page only.
                            // The register's search service: the setting CALLAZA_FS_API_SERVER, by default this machine.
                            string lQuery = "?page=1&column=ic_dph&search=(ICDPH)".Replace("(ICDPH)", lICDPH);
                            lDTQRY = CALLAZA_p_Bussiness.m_CallWebServiceGET(Environment.GetEnvironmentVariable("CALLAZA_FS_API_SERVER") ?? "http://localhost:8180/api/data/", "ds_dph_iban/search", lQuery, "root", "data", ref callaza_i_sErrMsg);

                            string lAIBANOver = "";
                            string lAIBANNeover = "";
                            int lCountOver = 0;
                            int lCountNeover = 0;
                            bool lOK = true;
                            // The call reports errors only through the ref message, so an empty
                            // message counts as success.
                            if (callaza_i_sErrMsg == "")
                            {
                                if (lDTQRY != null && lDTQRY.Rows.Count > 0)
                                {
                                    DataRow[] lRetDR = null;
                                    string lIBAN = "";
                                    string lIBANPathWS = "";
                                    for (int i = 0; i < lAIBAN.Count; i++)
                                    {
                                        lIBAN = lAIBAN[i].ToString();
                                        lIBANPathWS = lAIBANPathWS[i].ToString();

                                        // Each listed IBAN is counted either as a match or as a
                                        // non-match, so the two counts add up to the list size.
                                        // For example, a list A, B, C with only A returned gives
                                        // one match and two non-matches.
                                        lRetDR = lDTQRY.Select("iban='" + lIBANPathWS + "'");
                                        if (lRetDR.Length > 0)
                                        {
                                            lAIBANOver += "'" + lIBAN.Replace("'", "''") + "',";
                                            lCountOver++;
                                        }
                                        else
                                        {
                                            lAIBANNeover += "'" + lIBAN.Replace("'", "''") + "',";
                                            lCountNeover++;
                                        }
                                    }
                                }
                                else
                                {
                                    // An empty result marks every listed IBAN as not matched.
                                    foreach (string lIBAN in lAIBAN)
                                    {
                                        lAIBANNeover += "'" + lIBAN.Replace("'", "''") + "',";
                                    }
                                    lCountNeover = lAIBAN.Count;
                                }
                            }
                            else
                            {
                                // An error text that contains "(404)" is treated like an empty
                                // result. Any other error stops the updates and the summary.
                                if (callaza_i_sErrMsg.IndexOf("(404)") > -1)
                                {
                                    foreach (string lIBAN in lAIBAN)
                                    {
                                        lAIBANNeover += "'" + lIBAN.Replace("'", "''") + "',";
                                    }
                                    lCountNeover = lAIBAN.Count;
                                }
                                else
                                {
                                    lOK = false;
                                    CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                                }
                            }

                            if (lOK)
                            {
                                // Matched IBANs are written with OVER "Y" and non-matched ones
                                // with OVER "N", each through _sUpdateOVBU with an empty TYPU.
                                // Each update runs only if its list is non-empty.
                                if (lAIBANOver != "")
                                {
                                    lAIBANOver = lAIBANOver.Substring(0, lAIBANOver.Length - 1);
                                    lCommand = _sUpdateOVBU.Replace("callaza_parameter(CardCode)", lCardCodeSql);
                                    lCommand = lCommand.Replace("callaza_parameter(OVER)", "Y");
                                    lCommand = lCommand.Replace("callaza_parameter(IBAN)", lAIBANOver);
                                    lCommand = lCommand.Replace("callaza_parameter(TYPU)", "");

                                    lOK = CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(lCommand, ref callaza_i_sErrMsg);

                                    if (!lOK)
                                    {
                                        CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                                    }
                                }

                                if (lAIBANNeover != "")
                                {
                                    lAIBANNeover = lAIBANNeover.Substring(0, lAIBANNeover.Length - 1);
                                    lCommand = _sUpdateOVBU.Replace("callaza_parameter(CardCode)", lCardCodeSql);
                                    lCommand = lCommand.Replace("callaza_parameter(OVER)", "N");
                                    lCommand = lCommand.Replace("callaza_parameter(IBAN)", lAIBANNeover);
                                    lCommand = lCommand.Replace("callaza_parameter(TYPU)", "");

                                    lOK = CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(lCommand, ref callaza_i_sErrMsg);

                                    if (!lOK)
                                    {
                                        CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                                    }
                                }

                                // The summary is shown after the updates even if one of them
                                // failed: %par1% is the number of IBANs checked, %par2% the
                                // matches and %par3% the non-matches.
                                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "m_HandleForm134_BOVBU_02");
                                callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", lAIBAN.Count.ToString());
                                callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par2%", lCountOver.ToString());
                                callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par3%", lCountNeover.ToString());

                                CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");

                                // The second lookup runs only if no IBAN matched, no OUD row was
                                // found in the database, and the U_CALLAZA_DOUD setting is "Y". It
                                // reuses the same VAT number query.
                                if (lCountOver == 0 &&
                                    lIBANOUD == "" &&
                                    CALLAZA_p_Bussiness.CALLAZA_m_GetNastaveniaMain("U_CALLAZA_DOUD") == "Y")
                                {
                                    lDTQRY = CALLAZA_p_Bussiness.m_CallWebServiceGET(Environment.GetEnvironmentVariable("CALLAZA_FS_API_SERVER") ?? "http://localhost:8180/api/data/", "ds_dph_oud/search", lQuery, "root", "data", ref callaza_i_sErrMsg);

                                    if (callaza_i_sErrMsg == "")
                                    {
                                        if (lDTQRY != null && lDTQRY.Rows.Count > 0)
                                        {
                                            // Only the first returned row is used.
                                            lIBANOUD = lDTQRY.Rows[0]["iban"].ToString();

                                            if (CALLAZA_p_Bussiness.m_VerifyBankSK8180(out callaza_i_sErrMsg))
                                            {
                                                int lRetCode = 0;
                                                // On success, the message becomes text _05. On
                                                // failure, the message set through the out parameter
                                                // is shown, if it is not empty.
                                                if (CALLAZA_p_Bussiness.m_DoplnOUD(lCardCode, lIBANOUD, ref lRetCode, out callaza_i_sErrMsg))
                                                {
                                                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "m_HandleForm134_BOVBU_05");
                                                }
                                                if (callaza_i_sErrMsg != "")
                                                {
                                                    CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                                                }
                                            }
                                            else
                                            {
                                                CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // A "(404)" error is replaced by the language text _04
                                        // before it is shown.
                                        if (callaza_i_sErrMsg.IndexOf("(404)") > -1)
                                        {
                                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "m_HandleForm134_BOVBU_04");
                                        }
                                        CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                                    }
                                }
                            }
                        }
                        catch (System.Exception lErr)
                        {
                            CALLAZA_p_SboApplication.MessageBox(lErr.Message, 1, "", "", "");
                        }
                        finally
                        {
                            lForm.Items.Item(lItemUID).Enabled = true;
                        }
                    }
                }
                else
                {
                    // No IBAN list to check: text _06 is used when AKTD is off, and _01 when it is
                    // on. %par1% becomes a line break.
                    if (!lAKTD)
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "m_HandleForm134_BOVBU_06");
                    }
                    else
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "m_HandleForm134_BOVBU_01");
                    }
                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", "\r\n");
                    CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                }
            }
            catch
            {
            }
            finally
            {
                // Releases whichever table lDTQRY holds last.
                CALLAZA_p_Bussiness.CALLAZA_m_ReleaseDataTable(lDTQRY);
            }
        }

        /// <summary>
        /// Handles two modes and ignores every other mode. "L" fills and confirms the target form
        /// for a FAKTOR caller form, or sets one field when no caller is set. "A" writes the stored
        /// codes into a matrix once. Any exception is rethrown to the caller.
        /// </summary>
        private void CALLAZA_m_HandleF120060803(ref ItemEvent pVal, string callaza_a_sMode)
        {
            /* MODE: treba vykonat iba pri pridavani a pri prepajani z informacii
             * 
             * Zmena kliknutia na prenasa vytovrenia pohladavky z FAKTOR
             */
            try
            {
                switch (callaza_a_sMode)
                {
                    case "L":
                    // With no caller form, the else branch below runs. It only needs the ZAP
                    // module.
                    if (CALLAZA_p_CallerForm != null)
                    {
                        switch (CALLAZA_p_CallerForm.CALLAZA_p_FormName)
                        {
                            case "CALLAZA_FDFAKT":
                                {
                                    // Without the FAKTOR module permission, the break leaves the
                                    // switch and the target form stays as it is.
                                    if (!CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("FAKTOR", CALLAZA_DEMO.CALLAZA_p_UseDemo, false))
                                    {
                                        break;
                                    }

                                    CALLAZA_FDFAKT lForm = (CALLAZA_FDFAKT)CALLAZA_p_CallerForm;

                                    // The activation flag is used up here, so this caller is
                                    // served once per activation, and Selected records that it
                                    // happened.
                                    if (!lForm.CALLAZA_p_F120060803Activated)
                                    {
                                        break;
                                    }
                                    else
                                    {
                                        lForm.CALLAZA_p_F120060803Activated = false;
                                        lForm.CALLAZA_p_F120060803Selected = true;
                                    }

                                    Hashtable htParams = lForm.CALLAZA_p_Params;
                                    Form lFormSAP = CALLAZA_p_AddOn.CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);

                                    // zrus docValueMain
                                    lFormSAP.Items.Item("120000005").Click(BoCellClickType.ct_Regular);

                                    // Platba na bankovy ucet PRIZU
                                    CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(lFormSAP, "10000084", "N");

                                    // CC pre MO prizu
                                    CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(lFormSAP, "120000008", htParams["OdberCC"].ToString());

                                    // potvrd prijatie
                                    lFormSAP.Items.Item("120000001").Click(BoCellClickType.ct_Regular);

                                    // zatvor ARPPS
                                    lFormSAP.Close();
                                    break;
                                }

                            case "CALLAZA_FDBGND":
                                {
                                    if (!CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("FAKTOR", CALLAZA_DEMO.CALLAZA_p_UseDemo, false))
                                    {
                                        break;
                                    }

                                    CALLAZA_FDBGND lForm = (CALLAZA_FDBGND)CALLAZA_p_CallerForm;

                                    if (!lForm.CALLAZA_p_F120060803Activated)
                                    {
                                        break;
                                    }
                                    else
                                    {
                                        lForm.CALLAZA_p_F120060803Activated = false;
                                        lForm.CALLAZA_p_F120060803Selected = true;
                                    }

                                    // Same steps as for CALLAZA_FDFAKT, but OdberCC comes from the
                                    // business object's FHIVParams table and not from the caller
                                    // form's own parameters.
                                    Hashtable htParams = CALLAZA_p_Bussiness.CALLAZA_p_FHIVParams;
                                    Form lFormSAP = CALLAZA_p_AddOn.CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);

                                    // zrus docValueMain
                                    lFormSAP.Items.Item("120000005").Click(BoCellClickType.ct_Regular);

                                    // Platba na bankovy ucet PRIZU
                                    CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(lFormSAP, "10000084", "N");

                                    // CC pre MO prizu
                                    CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(lFormSAP, "120000008", htParams["OdberCC"].ToString());

                                    // potvrd prijatie
                                    lFormSAP.Items.Item("120000001").Click(BoCellClickType.ct_Regular);

                                    // zatvor ARPPS
                                    lFormSAP.Close();

                                    break;
                                }
                        }
                    }
                    else
                    {
                        if (CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("ZAP", CALLAZA_DEMO.CALLAZA_p_UseDemo, false))
                        {
                            // Without a caller form, the target form only gets the click on
                            // 120000005 and "Y" in 10000084. It is not confirmed or closed.
                            Form lFormSAP = CALLAZA_p_AddOn.CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);

                            // zrus docValueMain
                            lFormSAP.Items.Item("120000005").Click(BoCellClickType.ct_Regular);


                            // Platba na bankovy ucet PRIZU
                            CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(lFormSAP, "10000084", "Y");
                        }
                    }
                    break;

                    case "A":
                        // Runs only when callaza_i_bWriteBPfromCFL was set before. The finally
                        // block resets it, so the codes are written at most once per setting, even
                        // after an error.
                        if (CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("ZAP", CALLAZA_DEMO.CALLAZA_p_UseDemo, false) && callaza_i_bWriteBPfromCFL)
                        {
                            Form lForm = CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);

                            try
                            {
                                lForm.Freeze(true);

                                Matrix lMatrix = lForm.Items.Item("10000085").Specific;
                                // Writing starts at the row after the last OCRD row, and empty
                                // codes are skipped without using a row. For example, Size 3 and
                                // codes C1, "", C2 fill rows 4 and 5.
                                int lRowPosition = lForm.DataSources.DBDataSources.Item("OCRD").Size + 1;
                                foreach (string lItemCode in callaza_i_alConnBP)
                                {
                                    if (lItemCode != "")
                                    {
                                        CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValue(lMatrix, "10000003", lRowPosition, lItemCode);
                                        lRowPosition++;
                                    }
                                }
                            }
                            catch (System.Exception lErr)
                            {
                                CALLAZA_p_SboApplication.MessageBox(lErr.Message, 1, "", "", "");
                            }
                            finally
                            {
                                callaza_i_bWriteBPfromCFL = false;
                                lForm.Freeze(false);
                            }
                        }
                        break;
                }
            }
            catch(Exception ex)
            {
                throw ex;
            }
        }
        #endregion
    }
}

/*
 * Handles three jobs on an SAP Business One form: it reacts to a change of the account segment
 * separator, sets a user's default print layout for payment documents, and imports a CSV batch
 * into the form's matrix. The import starts with CALLAZA_m_GetFile. That method runs
 * CALLAZA_m_ThreadGetFile on an STA thread, which picks a file and checks it for a duplicate by
 * its name against the OJDT query. It then calls CALLAZA_m_ImportDavky, which reads the lines,
 * checks the columns, converts each line and writes one debit row and one credit row per record.
 * The methods share the instance field callaza_i_sErrMsg for error texts and return values, and
 * callaza_i_bThread marks while the file thread is running.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.IO;
using SAPbouiCOM;
using SAPbobsCOM;
using CALLAZA.Base;
using System.Data;

namespace CALLAZA.BANKA
{
    public partial class CALLAZA_SAPFORM : CALLAZA.Base.Form.CALLAZA_Form
    {
        /// <summary>
        /// Metóda spracováva udalosť kliknutia na tlačidlo OK na formulári 138 - zmena analytiky účtu
        /// </summary>
        /// <remarks></remarks>
        private void CALLAZA_m_HandleForm138_ActSep()
        {
            // Compares the separator the add-on has cached with the one read from the admin
            // settings, and rewrites the stored account codes only when the two differ.
            try
            {
                string sql, callaza_l_sActSep;

                string callaza_l_sActSepOld = CALLAZA_p_AddOn.CALLAZA_p_AccountSegmentsSeparator;
                string callaza_l_sActSepMy = "";
                CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("AccountSegmentsSeparator", ref callaza_l_sActSepMy);
                // An empty or null admin value is treated as a single space. For example, if the
                // admin value is "" and the cached separator is " ", the two match and no update
                // runs.
                callaza_l_sActSepMy = string.IsNullOrEmpty(callaza_l_sActSepMy) ? " " : callaza_l_sActSepMy;

                if (callaza_l_sActSepMy != callaza_l_sActSepOld)
                {
                    //update pre UCTY1
                    sql = callaza_i_sSelectUpdateUcty1.Replace("callaza_parameter1", callaza_l_sActSepOld);
                    // The SQL template is filled in two steps: callaza_parameter1 becomes the old
                    // separator and callaza_parameter2 the new one. The variable holds the
                    // finished SQL text, not a separator.
                    callaza_l_sActSep = sql.Replace("callaza_parameter2", callaza_l_sActSepMy);
                    if (CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommandH(callaza_l_sActSep, ref callaza_i_sErrMsg))
                    {
                        // The cache is updated only after the SQL succeeds. If the SQL fails, the
                        // values still differ, so the next call tries the update again.
                        CALLAZA_p_AddOn.CALLAZA_p_AccountSegmentsSeparator = callaza_l_sActSepMy;
                    }
                    else
                    {
                        // The error text comes back from CALLAZA_m_ExecSQLCommandH through the ref
                        // argument.
                        CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                    }
                }
            }
            catch (Exception ex)
            {
                CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
            }
        }
        /// <summary>
        /// Metóda meni nastavenie pôvodnej default tlače pri výberovej doklade na Info o platebnom doklade,
        /// ako default bude nastavená vybraná tlač.
        /// </summary>
        /// <param name="callaza_a_sFormType"></param>
        /// <remarks></remarks>
        private void CALLAZA_m_HandlePrinting(string callaza_a_sFormType)
        {
            try
            {
                string sql = "";
                string callaza_l_sReportCode;
                string callaza_l_sLayoutCode;
                // Form type "170" selects report RCT1 with layout PrijmovyPD88. Any other form
                // type, including an unexpected one, falls through to VPM1 with VydajovyPD88.
                if (callaza_a_sFormType == "170")
                {
                    callaza_l_sReportCode = "RCT1";
                    callaza_l_sLayoutCode = "PrijmovyPD88";
                }
                else
                {
                    callaza_l_sReportCode = "VPM1";
                    callaza_l_sLayoutCode = "VydajovyPD88";
                }
                sql = callaza_i_sSelectLayoutSAP.Replace("callaza_parameter1", callaza_l_sReportCode);
                // The layout is looked up by its name joined to the message language with a pipe,
                // for example "PrijmovyPD88|" followed by the language code.
                sql = sql.Replace("callaza_parameter2", callaza_l_sLayoutCode + "|" + CALLAZA_p_AddOn.CALLAZA_p_MessagesLng);
                string callaza_l_sLayoutCodeDb = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(sql);

                // An empty result means no layout matched that name and language, so the else
                // branch reports the layout name to the user instead.
                if (callaza_l_sLayoutCodeDb != "")
                {
                    CompanyService sboCompanyService = callaza_i_clsAddOn.CALLAZA_p_SboCompany.GetCompanyService();
                    ReportLayoutsService sboReportLayoutService = (ReportLayoutsService)sboCompanyService.GetBusinessService(ServiceTypes.ReportLayoutsService);
                    ReportLayoutParams sboParams = (ReportLayoutParams)sboReportLayoutService.GetDataInterface(ReportLayoutsServiceDataInterfaces.rlsdiReportLayoutParams);
                    sboParams.LayoutCode = callaza_l_sLayoutCodeDb;
                    // Loads the found layout through the ReportLayoutsService so its LayoutCode
                    // can be compared with the user's current default.
                    ReportLayout sboReportLayout = sboReportLayoutService.GetReportLayout(sboParams);

                    bool callaza_l_bIsNew = false;
                    ReportParams sboParams1 = (ReportParams)sboReportLayoutService.GetDataInterface(ReportLayoutsServiceDataInterfaces.rlsdiReportParams);
                    sboParams1.ReportCode = callaza_l_sReportCode;
                    sboParams1.UserID = callaza_i_clsAddOn.CALLAZA_p_SboCompany.UserSignature;
                    // Asks for the current default layout of this report code for the logged-in
                    // user (UserSignature).
                    ReportLayout sboNewReportLayout = sboReportLayoutService.GetDefaultReportLayout(sboParams1);
                    // The flag means the wanted layout is already the default. In that case
                    // nothing is written; otherwise the default is set through a direct SQL
                    // statement.
                    if (sboNewReportLayout != null && (sboNewReportLayout.LayoutCode == sboReportLayout.LayoutCode))
                    {
                        callaza_l_bIsNew = true;
                    }
                    if (!(callaza_l_bIsNew))
                    {
                        // The template takes three values in order: the report code, the user
                        // signature and the layout code found in the database.
                        sql = callaza_i_sSelectSetDefaultLayoutSAP.Replace("callaza_parameter1", callaza_l_sReportCode);
                        sql = sql.Replace("callaza_parameter2", CALLAZA_p_SboCompany.UserSignature.ToString());
                        sql = sql.Replace("callaza_parameter3", callaza_l_sLayoutCodeDb);
                        CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(sql);
                    }
                }
                else
                {
                    // The message text comes from the language resources, and %par1% is replaced
                    // with the layout name that was not found.
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_HandlePrinting_01");
                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", callaza_l_sLayoutCode);
                    callaza_i_clsAddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                }
            }
            catch (Exception ex)
            {
                // Any COM or SQL error during the lookup or the update is shown only as a message
                // box; it is not thrown on.
                callaza_i_clsAddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "OK", "", "");
            }
        }

        #region Import davky
        /// <summary>
        /// Adds the button CALLAZA_BIMPD to the form named by pVal.FormUID. The form is frozen
        /// while the button is placed and is unfrozen again on both success and failure.
        /// </summary>
        private void CALLAZA_m_CreateImportButton(ref ItemEvent pVal)
        {
            SAPbouiCOM.Form callaza_l_sboForm = this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);
            try
            {
                callaza_l_sboForm.Freeze(true);
                SAPbouiCOM.Item callaza_l_sboItem = callaza_l_sboForm.Items.Add("CALLAZA_BIMPD", SAPbouiCOM.BoFormItemTypes.it_BUTTON);
                SAPbouiCOM.Item callaza_l_sboItemTest = null;
                try
                {
                    // Looks for an existing CALLAZA_BIMP button so the new one can be lined up
                    // after it.
                    callaza_l_sboItemTest = callaza_l_sboForm.Items.Item("CALLAZA_BIMP");
                }
                catch { }
                // The new button is placed to the right of button 2. If CALLAZA_BIMP exists the
                // position is worked out from it, otherwise from the spacing between buttons 1 and
                // 2. The catch is there because Items.Item throws when the id is absent.
                if (callaza_l_sboItemTest != null)
                    callaza_l_sboItem.Left = (callaza_l_sboItemTest.Left * 2) + callaza_l_sboItemTest.Width - callaza_l_sboForm.Items.Item("2").Left - callaza_l_sboForm.Items.Item("2").Width;
                else
                    callaza_l_sboItem.Left = (callaza_l_sboForm.Items.Item("2").Left + callaza_l_sboForm.Items.Item("2").Left) - callaza_l_sboForm.Items.Item("1").Left;
                // Top and height are copied from button 1 so the new button sits in the same row.
                // The width is fixed at 90.
                callaza_l_sboItem.Top = (callaza_l_sboForm.Items.Item("1").Top);
                callaza_l_sboItem.Width = 90;
                callaza_l_sboItem.Height = (callaza_l_sboForm.Items.Item("1").Height);
                SAPbouiCOM.Button callaza_l_sboButton = (SAPbouiCOM.Button)callaza_l_sboItem.Specific;
                // The caption is a language resource, so it follows the add-on's message language.
                callaza_l_sboButton.Caption = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_CreateImportButton_01");
                callaza_l_sboForm.Freeze(false);
            }
            catch
            {
                // Any failure while building the button is swallowed. The only action is to
                // unfreeze, so the form is not left frozen.
                callaza_l_sboForm.Freeze(false);
            }
        }
        /// <summary>
        /// Metóda otvorí dialógové okno pre výber súboru (súbory s koncovkou .csv). 
        /// Metóda spustí úlohu (thread) v režime STA, v ktorej sa dialógové okno zobrazí.
        /// </summary>
        /// <remarks></remarks>
        private void CALLAZA_m_GetFile()
        {
            // The file dialog needs an STA apartment, so it runs on a new thread set to STA. The
            // thread is not joined, so this method returns at once while the file choice and the
            // import continue on that thread.
            try
            {
                System.Threading.Thread oThread;
                oThread = new System.Threading.Thread(CALLAZA_m_ThreadGetFile);
                oThread.SetApartmentState(System.Threading.ApartmentState.STA);
                oThread.Start();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        /// <summary>
        /// Metóda vyvolá dialógové okno pre výber súboru (súbory s koncovkou .csv).
        /// Následne child metóda CALLAZA_m_ImportDavky spracuje vybraný súbor.
        /// </summary>
        /// <remarks></remarks>
        private void CALLAZA_m_ThreadGetFile()
        {
            try
            {
                // Set for the whole time the thread runs and cleared in the finally block,
                // including on the early return and in the exception path.
                callaza_i_bThread = true;

                // This resource text is passed to CALLAZA_m_OpenFileDialog together with the
                // default folder and the "CSV" filter.
                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ThreadGetFile_01");
                // The default folder comes from the settings value U_WELRILIO_IMPDP.
                string defaultpath = CALLAZA_p_Bussiness.p_Nastavenia["U_WELRILIO_IMPDP"].ToString();
                string sFullFileName = CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(defaultpath, callaza_i_sErrMsg, "CSV");
                // An empty string means no file was chosen, and the method ends without a message.
                if (sFullFileName != "")
                {
                    if (sFullFileName != "" && !File.Exists(sFullFileName))
                    { 
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ThreadGetFile_02");
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                        return;
                    }
                    else
                    {
                        bool callaza_l_bImport = false;
                        string callaza_l_sFileCSV;
                        // Strips the folder part. For example, "C:\data\davka01.csv" becomes
                        // "davka01.csv", and after the next step "DAVKA01". Upper-casing happens
                        // before ".CSV" is removed, so the extension is removed whatever its case.
                        if (sFullFileName.LastIndexOf("\\") > -1)
                        {
                            try
                            {
                                callaza_l_sFileCSV = sFullFileName.Substring(sFullFileName.LastIndexOf("\\") + 1);
                            }
                            catch
                            {
                                callaza_l_sFileCSV = sFullFileName;
                            }
                        }
                        else
                            callaza_l_sFileCSV = sFullFileName;
                        callaza_l_sFileCSV = callaza_l_sFileCSV.ToUpper().Replace(".CSV", "");
                        string callaza_l_sMemo = "";
                        //Kontrola duplicity súboru podla Memo
                        string callaza_l_sQuery = callaza_i_sSelectOJDT.Replace("callaza_parameter", callaza_l_sFileCSV.Replace("'", "''"));
                        System.Data.DataTable callaza_l_sboDataTable = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_l_sQuery);
                        try
                        {
                            // A hit means a record with this batch name already exists. The
                            // resource text holds four parts split by ';': the message with %par%,
                            // then three button captions in which '#' becomes the '&' accelerator
                            // mark.
                            if (callaza_l_sboDataTable.Rows.Count > 0)
                            {
                                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ThreadGetFile_03");
                                string[] callaza_l_sMessages = callaza_i_sErrMsg.Split(';');
                                callaza_i_sErrMsg = callaza_l_sMessages[0].Replace("%par%", callaza_l_sFileCSV);
                                string callaza_l_sButton1 = callaza_l_sMessages[1].Replace("#", "&");
                                string callaza_l_sButton2 = callaza_l_sMessages[2].Replace("#", "&");
                                string callaza_l_sButton3 = callaza_l_sMessages[3].Replace("#", "&");
                                int callaza_l_iChoice = CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 3, callaza_l_sButton1, callaza_l_sButton2, callaza_l_sButton3);
                                // Button 1 stores the first matching TransId, sets
                                // callaza_i_bFindOJDT and activates menu 1540. The import does not
                                // run in this case.
                                if (callaza_l_iChoice == 1)
                                {
                                    callaza_i_sTransId = callaza_l_sboDataTable.Rows[0]["TransId"].ToString();
                                    callaza_i_bFindOJDT = true;
                                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.ActivateMenuItem("1540");
                                }
                                else if (callaza_l_iChoice == 2)
                                {
                                    // Button 2 imports anyway and passes on the existing Memo,
                                    // from which CALLAZA_m_ImportDavky derives the next sequence
                                    // number. Button 3 does nothing.
                                    callaza_l_sMemo = callaza_l_sboDataTable.Rows[0]["Memo"].ToString();
                                    callaza_l_bImport = true;
                                }
                            }
                            else
                                callaza_l_bImport = true;
                            // Import dávky do SAP, platobného dokladu
                            if (callaza_l_bImport)
                                CALLAZA_m_ImportDavky(callaza_i_sboFormIMPD, sFullFileName, callaza_l_sFileCSV, callaza_l_sMemo);
                        }
                        finally
                        { CALLAZA_p_Bussiness.CALLAZA_m_ReleaseDataTable(callaza_l_sboDataTable); }
                    }
                }
                // The finally block above has already released the DataTable on every path,
                // including when the import throws.
                return;
            }
            catch (Exception ex)
            {
                // The error text is prefixed with the form name and the method name, because this
                // runs on the dialog thread where no caller could catch it.
                CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_ThreadGetFile :: " + ex.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
                return;
            }
            finally
            {
                callaza_i_bThread = false;
            }
        }
        /// <summary>
        /// Metóda načíta dáta zo súboru CSV a vyplní nimi riadky matice formulára.
        /// </summary>
        /// <param name="callaza_a_sboForm">Formulár, do ktorého sa dáta importujú</param>
        /// <param name="callaza_a_sPathFile">Cesta k súboru csv</param>
        /// <param name="callaza_a_sFile">Meno súboru csv</param>
        /// <param name="callaza_a_sMemo">Poznámak (memo) platebného dokladu</param>
        /// <remarks></remarks>
        private void CALLAZA_m_ImportDavky(SAPbouiCOM.Form callaza_a_sboForm, string callaza_a_sPathFile, string callaza_a_sFile, string callaza_a_sMemo)
        {
            // Records whether the form is frozen, so the catch block unfreezes it only when
            // needed.
            bool callaza_l_bFrozen = false;
            try
            {
                // Serves as a pass flag: each later stage runs only while every earlier stage has
                // passed, and any failure shows a message and skips the rest.
                bool callaza_l_bMessage = true;
                Matrix callaza_l_sboMatrix = (Matrix)callaza_a_sboForm.Items.Item("76").Specific;
                // The value false makes CALLAZA_m_ReadDataLinesFromFile keep every line, including
                // the first one.
                bool callaza_l_bFirstRowHead = false;
                //-----------------
                StringCollection callaza_l_clsLinesData = null;
                string callaza_l_sMessage = "";
                if (callaza_l_bMessage)
                {
                    callaza_l_sMessage = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ImportDavky_01");
                    callaza_l_sMessage = callaza_l_sMessage + callaza_a_sFile + " ";
                    CALLAZA_p_SboApplication.SetStatusBarMessage(callaza_l_sMessage, SAPbouiCOM.BoMessageTime.bmt_Short, false);

                    callaza_l_clsLinesData = CALLAZA_m_ReadDataLinesFromFile(callaza_a_sPathFile, callaza_l_bFirstRowHead);

                    // A file with no lines stops the import before any conversion starts.
                    if (callaza_l_clsLinesData.Count == 0)
                    {
                        callaza_l_bMessage = false;
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ImportDavky_02");
                        CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                    }
                }
                //-----------------
                ArrayList callaza_l_boQuery = new ArrayList();
                // These existence-check queries go to CALLAZA_IMPDItems in this order: account,
                // business partner, profit code, project.
                callaza_l_boQuery.Add(callaza_i_sSelectExistAccount);
                callaza_l_boQuery.Add(callaza_i_sSelectExistBP);
                callaza_l_boQuery.Add(callaza_i_sSelectExistProfitCode);
                callaza_l_boQuery.Add(callaza_i_sSelectExistProject);

                string callaza_l_sMultiDimCode1;
                string callaza_l_sMultiDimCode2;
                CALLAZA_p_Bussiness.CALLAZA_m_GetMultiDimInfo(out callaza_l_sMultiDimCode1, out callaza_l_sMultiDimCode2);
                CALLAZA_IMPDItems callaza_l_clsItems = new CALLAZA_IMPDItems(callaza_a_sboForm, callaza_l_boQuery, callaza_l_sMultiDimCode1, callaza_l_sMultiDimCode2);

                string callaza_l_sTaxDate = "";
                if (callaza_l_bMessage)
                {
                    // Stops the import when any mapped matrix column is hidden or read-only; that
                    // check reports the columns itself.
                    callaza_l_bMessage = CALLAZA_m_VerifyColumns(callaza_l_sboMatrix, ref callaza_l_clsItems);
                }
                ArrayList callaza_l_aData = new ArrayList();
                CALLAZA_IMPDValues callaza_l_sData;
                if (callaza_l_bMessage)
                {
                    int callaza_l_iLinesData = 0;
                    bool callaza_l_bErr = false;
                    foreach (string callaza_l_sLine in callaza_l_clsLinesData)
                    {
                        // Each line is converted with its zero-based index. A null result leaves
                        // the line out, and the out error flag ends the loop.
                        callaza_l_sData = CALLAZA_m_ConvertDataLineToStruct(callaza_l_sLine, callaza_l_iLinesData, callaza_l_bFirstRowHead, ref callaza_l_clsItems, out callaza_l_bErr);
                        if (callaza_l_sData != null)
                        {
                            callaza_l_aData.Add(callaza_l_sData);
                            // The tax date comes only from the record at index 0. If that line
                            // converts to null, no date is set from it.
                            if (callaza_l_iLinesData == 0)
                            {
                                // CALLAZA_m_ConvertDateToSAP reports failure through
                                // callaza_i_sErrMsg, so a non-empty text ends the loop at once.
                                callaza_l_sTaxDate = CALLAZA_m_ConvertDateToSAP(callaza_l_sData.Date, ref callaza_i_sErrMsg);
                                if (callaza_i_sErrMsg != "")
                                {
                                    callaza_l_bMessage = false;
                                    CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                                    break;
                                }
                            }
                        }
                        callaza_l_iLinesData++;
                        if (callaza_l_bErr)
                            break;
                    }
                    // Any skipped line or early break leaves fewer records than lines. The whole
                    // batch is then refused, so the matrix is filled with every record or with
                    // none.
                    if (callaza_l_aData.Count != callaza_l_clsLinesData.Count)
                    {
                        callaza_l_bMessage = false;
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ImportDavky_05");
                        CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                    }
                }
                if (callaza_l_bMessage)
                {
                    int callaza_l_iMemo = 0;
                    // Derives the next number from the memo found for the same batch. For example,
                    // the memo "3. …" gives 3 and then 4. A memo with no dot, a leading dot or a
                    // failed parse counts as 0, so the first import gets 1.
                    if (callaza_a_sMemo != "" && callaza_a_sMemo.IndexOf(".") > 0)
                    {
                        try
                        {
                            callaza_l_iMemo = CALLAZA_m_ParseInt(callaza_a_sMemo.Substring(0, callaza_a_sMemo.IndexOf(".")));
                        }
                        catch
                        {
                            callaza_l_iMemo = 0;
                        }
                    }
                    callaza_l_iMemo = callaza_l_iMemo + 1;
                    string callaza_l_sTextField = callaza_l_iMemo.ToString() + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ImportDavky_03") + callaza_a_sFile;
                    // The header text must fit in 50 characters. The message reports the excess,
                    // so a 57-character text shows 7.
                    if (callaza_l_sTextField.Length > 50)
                    { 
                        callaza_l_bMessage = false;
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ImportDavky_06");
                        callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par%", (callaza_l_sTextField.Length - 50).ToString());
                        CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                    }
                    if (callaza_l_bMessage)
                    {
                        // Writes the tax date into items 6, 102, 97 and 1000 and the numbered text
                        // into item 10 while the form is frozen.
                        callaza_a_sboForm.Freeze(true);
                        callaza_l_bFrozen = true;
                        CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(callaza_a_sboForm, "6", callaza_l_sTaxDate);
                        CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(callaza_a_sboForm, "102", callaza_l_sTaxDate);
                        CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(callaza_a_sboForm, "97", callaza_l_sTaxDate);
                        CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(callaza_a_sboForm, "1000", callaza_l_sTaxDate);
                        CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(callaza_a_sboForm, "10", callaza_l_sTextField);
                    }
                }
                if (callaza_l_bMessage)
                {
                    // Builds a progress template such as "…DAVKA01 #/12", where '#' is replaced by
                    // the current record number on each pass.
                    callaza_l_sMessage = callaza_l_sMessage + "#/" + callaza_l_aData.Count.ToString();
                    for (int callaza_l_i = 0; callaza_l_i < callaza_l_aData.Count; callaza_l_i++)
                    {
                        callaza_l_sData = (CALLAZA_IMPDValues)callaza_l_aData[callaza_l_i];
                        int callaza_l_iRow;
                        //AccountDB
                        callaza_l_iRow = callaza_l_sboMatrix.RowCount;
                        CALLAZA_IMPDOptions callaza_l_OptAct1 = callaza_l_clsItems.GetOptions("AccountDB");
                        // A business partner code is typed into the cell: the form is unfrozen,
                        // the cell is clicked and the code is sent followed by Ctrl+Tab, then the
                        // form is frozen again. Other account types are set directly.
                        if (callaza_l_sData.AccountTypeDB == CALLAZA_e_IMPDAccountType.BP)
                        {
                            callaza_a_sboForm.Freeze(false);
                            callaza_l_bFrozen = false;
                            callaza_l_sboMatrix.Columns.Item(callaza_l_OptAct1.column).Cells.Item(callaza_l_iRow).Click(BoCellClickType.ct_Regular);
                            CALLAZA_p_SboApplication.SendKeys(callaza_l_sData.AccountDB);
                            CALLAZA_p_SboApplication.SendKeys("^{TAB}");
                            callaza_a_sboForm.Freeze(true);
                            callaza_l_bFrozen = true;
                        }
                        else
                            CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValue(callaza_l_sboMatrix, callaza_l_OptAct1.column, callaza_l_iRow, callaza_l_sData.AccountDB);
                        //Debit
                        CALLAZA_IMPDOptions callaza_l_OptDeb = callaza_l_clsItems.GetOptions("Debit");
                        // The Debit value is written into the same row as the debit account.
                        CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValue(callaza_l_sboMatrix, callaza_l_OptDeb.column, callaza_l_iRow, callaza_l_sData.Debit);
                        //ProfitCode DB
                        if (callaza_l_sData.ProfitCode != "")
                        {
                            CALLAZA_IMPDOptions callaza_l_OptPC1 = callaza_l_clsItems.GetOptions("ProfitCode");
                            CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValue(callaza_l_sboMatrix, callaza_l_OptPC1.column, callaza_l_iRow, callaza_l_sData.ProfitCode);
                        }
                        //ProfitCode DB
                        if (callaza_l_sData.ProfitCode != "")
                        {
                            CALLAZA_IMPDOptions callaza_l_OptPC1 = callaza_l_clsItems.GetOptions("ProfitCode");
                            CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValue(callaza_l_sboMatrix, callaza_l_OptPC1.column, callaza_l_iRow, callaza_l_sData.ProfitCode);
                        }
                        //Project DB
                        if (callaza_l_sData.Project != "")
                        {
                            CALLAZA_IMPDOptions callaza_l_OptProj1 = callaza_l_clsItems.GetOptions("Project");
                            CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValue(callaza_l_sboMatrix, callaza_l_OptProj1.column, callaza_l_iRow, callaza_l_sData.Project);
                        }
                        //LineMemo DB
                        if (callaza_l_sData.LineMemo != "")
                        {
                            CALLAZA_IMPDOptions callaza_l_OptMem1 = callaza_l_clsItems.GetOptions("LineMemo");
                            CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValue(callaza_l_sboMatrix, callaza_l_OptMem1.column, callaza_l_iRow, callaza_l_sData.LineMemo);
                        }
                        //AccountCR
                        callaza_l_iRow = callaza_l_sboMatrix.RowCount;
                        CALLAZA_IMPDOptions callaza_l_OptAct2 = callaza_l_clsItems.GetOptions("AccountCR");
                        if (callaza_l_sData.AccountTypeCR == CALLAZA_e_IMPDAccountType.BP)
                        {
                            callaza_a_sboForm.Freeze(false);
                            callaza_l_bFrozen = false;
                            callaza_l_sboMatrix.Columns.Item(callaza_l_OptAct2.column).Cells.Item(callaza_l_iRow).Click(BoCellClickType.ct_Regular);
                            CALLAZA_p_SboApplication.SendKeys(callaza_l_sData.AccountCR);
                            CALLAZA_p_SboApplication.SendKeys("^{TAB}");
                            callaza_a_sboForm.Freeze(true);
                            callaza_l_bFrozen = true;
                        }
                        else
                            CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValue(callaza_l_sboMatrix, callaza_l_OptAct2.column, callaza_l_iRow, callaza_l_sData.AccountCR);
                        //Credit
                        CALLAZA_IMPDOptions callaza_l_OptCred = callaza_l_clsItems.GetOptions("Credit");
                        // The Credit value is written into the row picked for the credit account.
                        CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValue(callaza_l_sboMatrix, callaza_l_OptCred.column, callaza_l_iRow, callaza_l_sData.Credit);
                        //ProfitCode CR
                        if (callaza_l_sData.ProfitCode != "")
                        {
                            CALLAZA_IMPDOptions callaza_l_OptPC2 = callaza_l_clsItems.GetOptions("ProfitCode");
                            CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValue(callaza_l_sboMatrix, callaza_l_OptPC2.column, callaza_l_iRow, callaza_l_sData.ProfitCode);
                        }
                        //ProfitCode CR
                        if (callaza_l_sData.ProfitCode != "")
                        {
                            CALLAZA_IMPDOptions callaza_l_OptPC2 = callaza_l_clsItems.GetOptions("ProfitCode");
                            CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValue(callaza_l_sboMatrix, callaza_l_OptPC2.column, callaza_l_iRow, callaza_l_sData.ProfitCode);
                        }
                        //Project CR
                        if (callaza_l_sData.Project != "")
                        {
                            CALLAZA_IMPDOptions callaza_l_OptProj2 = callaza_l_clsItems.GetOptions("Project");
                            CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValue(callaza_l_sboMatrix, callaza_l_OptProj2.column, callaza_l_iRow, callaza_l_sData.Project);
                        }
                        //LineMemo CR
                        if (callaza_l_sData.LineMemo != "")
                        {
                            CALLAZA_IMPDOptions callaza_l_OptMem2 = callaza_l_clsItems.GetOptions("LineMemo");
                            CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValue(callaza_l_sboMatrix, callaza_l_OptMem2.column, callaza_l_iRow, callaza_l_sData.LineMemo);
                        }
                        // The '#' in the template becomes the record number counted from 1. For
                        // example, record index 2 of 12 shows "3/12".
                        string callaza_l_sMess = callaza_l_sMessage.Replace("#", (callaza_l_i + 1).ToString());
                        CALLAZA_p_SboApplication.SetStatusBarMessage(callaza_l_sMess, SAPbouiCOM.BoMessageTime.bmt_Short, false);
                    }
                    // Item 10000152 is set to true only after all rows are written.
                    CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(callaza_a_sboForm, "10000152", true);
                    // The form is unfrozen and redrawn before the success message, so the user
                    // sees the filled rows.
                    callaza_a_sboForm.Freeze(false);
                    callaza_a_sboForm.Update();
                    callaza_l_bFrozen = false;
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ImportDavky_04");
                    CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                }
            }
            catch (Exception ex)
            {
                // Unfreezes only if an error hit while frozen. Rows already written stay in the
                // matrix.
                if (callaza_l_bFrozen)
                {
                    callaza_a_sboForm.Freeze(false);
                    callaza_a_sboForm.Update();
                }
                CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
            }
        }
        /// <summary>
        /// Metóda validuje výber SAP parametrov, na základe ktorých sa odchitávajú dátové bunky v súbore CSV.
        /// </summary>
        /// <param name="callaza_a_sboMatrix"></param>
        /// <param name="callaza_a_clsItems"></param>
        /// <returns></returns>
        /// <remarks></remarks>
        private bool CALLAZA_m_VerifyColumns(Matrix callaza_a_sboMatrix, ref CALLAZA_IMPDItems callaza_a_clsItems)
        {
            // Goes through every option entry that names both an item and a matrix column, and
            // collects the captions of the columns that are not both visible and editable.
            bool callaza_l_bPass = false;
            try
            {
                string callaza_l_sRozpoznane = "";
                Columns callaza_l_sboColumns = callaza_a_sboMatrix.Columns;
                SAPbouiCOM.Column callaza_l_sboColumn;
                CALLAZA_IMPDOptions callaza_l_clsOptions;
                foreach (DictionaryEntry de in callaza_a_clsItems.OptionsItem)
                {
                    callaza_l_clsOptions = (CALLAZA_IMPDOptions)de.Value;
                    if (callaza_l_clsOptions.item != "" && callaza_l_clsOptions.column != "")
                    {
                        callaza_l_sboColumn = callaza_l_sboColumns.Item(callaza_l_clsOptions.column);
                        if (!(callaza_l_sboColumn.Visible && callaza_l_sboColumn.Editable))
                            callaza_l_sRozpoznane = callaza_l_sRozpoznane + callaza_l_sboColumn.TitleObject.Caption + ", ";
                    }
                }
                // For example, "Project, Line memo, " loses its trailing ", " and is added to the
                // message on a new line. The method then returns false.
                if(callaza_l_sRozpoznane != "")
                {
                    callaza_l_sRozpoznane = callaza_l_sRozpoznane.Substring(0, callaza_l_sRozpoznane.Length - 2);
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_VerifyColumns_01");
                    callaza_i_sErrMsg = callaza_i_sErrMsg + "\r\n" + callaza_l_sRozpoznane;
                    CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                }
                else
                    callaza_l_bPass = true;
                // True only when no mapped column failed the check. Lookup errors are thrown on to
                // CALLAZA_m_ImportDavky.
                return callaza_l_bPass;
            }
            catch (Exception ex) { throw ex; }            
        }
        /// <summary>
        /// Metóda načíta riadky zo súboru v typovanom tvare pre C#.
        /// </summary>
        /// <param name="callaza_a_sPathFile">Adresa súboru</param>
        /// <returns></returns>
        private StringCollection CALLAZA_m_ReadDataLinesFromFile(string callaza_a_sPathFile, bool callaza_a_bHeadRow)
        {
            StringCollection callaza_l_sRetVal = new StringCollection();
            try
            {
                // Reads with Encoding.Default, the system's ANSI code page, so the CSV must be
                // saved in that encoding.
                using (StreamReader sr = new StreamReader(callaza_a_sPathFile, System.Text.Encoding.Default))
                {
                    // When the head-row flag is true, i starts at 0 and the first line is skipped;
                    // when it is false, i starts at 1 and every line is kept.
                    int i = callaza_a_bHeadRow ? 0 : 1;
                    string callaza_l_sLine;
                    while ((callaza_l_sLine = sr.ReadLine()) != null)
                    {
                        if (i > 0)
                        {
                            // Every double quote is removed, so "A","B" becomes A,B. A quoted
                            // field that contains the separator is therefore not protected.
                            callaza_l_sLine = callaza_l_sLine.Replace("\"", "");
                            callaza_l_sRetVal.Add(callaza_l_sLine);
                        }
                        i++;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any read error is thrown on as a FileNotFoundException with the path added.
                // CALLAZA_m_ImportDavky's catch then shows it in a message box.
                throw new FileNotFoundException(ex.Message + " " + callaza_a_sPathFile);
            }
            return callaza_l_sRetVal;
        }
        #endregion
    }
}

/*
 * Imports semicolon-separated CSV lines into the line matrix of an open SAP Business One form, and
 * also sets a print layout as the user's default and adds a second import button to a form.
 * CALLAZA_m_GetFile starts an STA thread that runs CALLAZA_m_ThreadGetFile, which picks a file,
 * checks through an OJDT query whether a file of that name was imported before, and then calls
 * CALLAZA_m_ImportDavky. The import reads the lines, checks the matrix columns, converts and
 * validates each line, and only then writes header fields and two matrix rows (debit and credit)
 * per line. callaza_i_sErrMsg is shared scratch text that nearly every method overwrites, so its
 * value is only meaningful straight after the call that set it.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Data;
using System.IO;
using System.Text;
using System.Threading;
using SAPbobsCOM;
using SAPbouiCOM;
using CALLAZA.Base;
using CALLAZA.Base.Form;
using Form = SAPbouiCOM.Form;
using DataTable = System.Data.DataTable;

namespace CALLAZA.BANKA
{
    public partial class CALLAZA_SAPFORM : CALLAZA_Form
    {
        #region ..... METODY .....

        /// <summary>
        /// Metoda nacita layout tlace a nastavi ho ako predvoleny.
        /// </summary>
        private void CALLAZA_m_HandlePrinting(String callaza_a_sFormType)
        {
            // Any failure in the lookup or the layout service is shown in a message box and not
            // rethrown, so printing setup never stops the caller.
            try
            {
                String reportCode, layoutName;

                // Form type "170" uses the RCT1 report with the PrijmovyPD88 layout; every other
                // form type uses VPM1 with VydajovyPD88.
                if (callaza_a_sFormType == "170")
                {
                    reportCode = "RCT1";
                    layoutName = "PrijmovyPD88";
                }
                else
                {
                    reportCode = "VPM1";
                    layoutName = "VydajovyPD88";
                }

                // The layout is looked up by report code and by the layout name joined with the
                // add-on message language by "|", so each language needs its own layout record.
                String sql = callaza_i_sSelectLayoutSAP.Replace("callaza_parameter1", reportCode);
                sql = sql.Replace("callaza_parameter2", layoutName + "|" + CALLAZA_p_AddOn.CALLAZA_p_MessagesLng);

                // An empty result means no matching layout exists, which leads to the error
                // message in the else branch.
                String layoutCode = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(sql);

                if (layoutCode != "")
                {
                    // The layout is loaded through ReportLayoutsService so its code can be
                    // compared with the current default for this user.
                    CompanyService companyService = callaza_i_clsAddOn.CALLAZA_p_SboCompany.GetCompanyService();
                    ReportLayoutsService layoutsService = (ReportLayoutsService)companyService.GetBusinessService(ServiceTypes.ReportLayoutsService);
                    ReportLayoutParams layoutParams = (ReportLayoutParams)layoutsService.GetDataInterface(ReportLayoutsServiceDataInterfaces.rlsdiReportLayoutParams);
                    layoutParams.LayoutCode = layoutCode;
                    ReportLayout layout = layoutsService.GetReportLayout(layoutParams);

                    Boolean isDefault = false;

                    // The default is asked for the signed-in user's signature, so the setting is
                    // per user and per report code.
                    ReportParams reportParams = (ReportParams)layoutsService.GetDataInterface(ReportLayoutsServiceDataInterfaces.rlsdiReportParams);
                    reportParams.ReportCode = reportCode;
                    reportParams.UserID = callaza_i_clsAddOn.CALLAZA_p_SboCompany.UserSignature;

                    ReportLayout defaultLayout = layoutsService.GetDefaultReportLayout(reportParams);

                    // A null default (none set yet) leaves isDefault false, so the layout is then
                    // made the default.
                    if (defaultLayout != null)
                    {
                        if (defaultLayout.LayoutCode == layout.LayoutCode) isDefault = true;
                    }

                    // The default is written by a direct SQL command only when it differs, which
                    // avoids a write on every call.
                    if (!isDefault)
                    {
                        sql = callaza_i_sSelectSetDefaultLayoutSAP.Replace("callaza_parameter1", reportCode);
                        sql = sql.Replace("callaza_parameter2", CALLAZA_p_SboCompany.UserSignature.ToString());
                        sql = sql.Replace("callaza_parameter3", layoutCode);
                        CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(sql);
                    }
                }
                else
                {
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_HandlePrinting_01");
                    // %par1% in the resource text is replaced by the layout name that was not
                    // found.
                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", layoutName);
                    callaza_i_clsAddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                }
            }
            catch (Exception ex)
            {
                callaza_i_clsAddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "OK", "", "");
            }
        }

        /// <summary>
        /// Metoda vytvori tlacidlo Import.
        /// </summary>
        private void CALLAZA_m_CreateImportButton(ref ItemEvent pVal)
        {
            // The form is fetched outside the try, so a bad FormUID propagates to the caller
            // instead of reaching the message box.
            Form form = CALLAZA_p_AddOn.CALLAZA_p_SboApplication.Forms.Item(pVal.FormUID);
            try
            {
                // The form stays frozen while the item is added and positioned; both the normal
                // path and the catch unfreeze it.
                form.Freeze(true);

                // The new button always gets the UID "CALLAZA_BIMPD"; a failing Add lands in the
                // catch, which unfreezes and shows the error.
                var button = form.Items.Add("CALLAZA_BIMPD", BoFormItemTypes.it_BUTTON);
                Item importItem = null;

                // Items.Item throws when the UID is missing, so the empty catch turns "no
                // CALLAZA_BIMP button" into a null importItem.
                try
                {
                    importItem = form.Items.Item("CALLAZA_BIMP");
                }
                catch { }

                if (importItem != null)
                {
                    // Places the button to the right of CALLAZA_BIMP with the same gap that
                    // separates CALLAZA_BIMP from the right edge of item "2": with item 2 at Left
                    // 70, Width 65 and CALLAZA_BIMP at Left 145, Width 90, Left = 290 + 90 - 70 -
                    // 65 = 245, leaving a gap of 10 on both sides.
                    button.Left = 2 * importItem.Left + importItem.Width - form.Items.Item("2").Left - form.Items.Item("2").Width;
                }
                else
                {
                    // Without CALLAZA_BIMP, the step from item "1" to item "2" is repeated: with
                    // Left 5 and 70 the button goes to 70 + 70 - 5 = 135.
                    button.Left = form.Items.Item("2").Left + form.Items.Item("2").Left - form.Items.Item("1").Left;
                }

                // Top and height follow button "1" so the new button lines up with the standard
                // buttons; the width is fixed at 90.
                button.Top = form.Items.Item("1").Top;
                button.Width = 90;
                button.Height = form.Items.Item("1").Height;
                ((Button)button.Specific).Caption = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_CreateImportButton_01");
                form.Freeze(false);
            }
            catch (Exception ex)
            {
                form.Freeze(false);
                callaza_i_clsAddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "OK", "", "");
            }
        }

        /// <summary>
        /// Metoda spusti dialog entita Open.
        /// </summary>
        private void CALLAZA_m_GetFile()
        {
            try
            {
                // The file dialog runs on its own single-threaded-apartment thread, as Windows
                // common dialogs require STA; this method returns at once while picking and
                // importing continue on that thread.
                var thread = new Thread(CALLAZA_m_ThreadGetFile);
                thread.SetApartmentState(ApartmentState.STA);
                thread.Start();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        /// <summary>
        /// Metoda spusti dialog entita Open.
        /// </summary>
        private void CALLAZA_m_ThreadGetFile()
        {
            try
            {
                // callaza_i_bThread is true while the dialog and import run and is reset in the
                // finally block, even after an exception.
                callaza_i_bThread = true;

                // The resource text loaded here is passed to the file dialog together with the
                // default folder and the "CSV" filter.
                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ThreadGetFile_01");

                String defaultPath = CALLAZA_p_Bussiness.p_Nastavenia["U_WELRILIO_IMPDP"].ToString();
                String pathFile = CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(defaultPath, callaza_i_sErrMsg, "CSV");

                // An empty path from the dialog skips all further work without any message.
                if (pathFile != "")
                {
                    if (pathFile != "" && !File.Exists(pathFile))
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ThreadGetFile_02");
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                    }
                    else
                    {
                        Boolean doImport = false;

                        String fileName;

                        // Keeps only the part after the last backslash; a path with no backslash
                        // is used whole as the name.
                        if (pathFile.LastIndexOf("\\") > -1)
                        {
                            try
                            {
                                fileName = pathFile.Substring(pathFile.LastIndexOf("\\") + 1);
                            }
                            catch
                            {
                                fileName = pathFile;
                            }
                        }
                        else
                        {
                            fileName = pathFile;
                        }

                        // The name is upper-cased and every ".CSV" is removed, so
                        // "C:\Imp\davka_01.csv" becomes "DAVKA_01"; this key is matched against
                        // earlier postings.
                        fileName = fileName.ToUpper().Replace(".CSV", "");

                        String memo = "";

                        // Single quotes are doubled before the name goes into the SQL text.
                        String sql = callaza_i_sSelectOJDT.Replace("callaza_parameter", fileName.Replace("'", "''"));
                        DataTable table = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(sql);

                        try
                        {
                            // A row means this file name was imported before; its TransId and Memo
                            // columns drive the user's choice.
                            if (table.Rows.Count > 0)
                            {
                                //Subor %par% uz bol naimportovany. Chcete vykonat dalsi import?
                                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ThreadGetFile_03");
                                // The resource text must hold four ';'-separated parts (message,
                                // then three button captions), otherwise indexing throws and the
                                // outer catch shows the error; '#' in captions becomes '&'.
                                String[] parts = callaza_i_sErrMsg.Split(';');

                                callaza_i_sErrMsg = parts[0].Replace("%par%", fileName);
                                String button1 = parts[1].Replace("#", "&");
                                String button2 = parts[2].Replace("#", "&");
                                String button3 = parts[3].Replace("#", "&");

                                // The three-button box returns 1, 2 or 3 for the button pressed;
                                // button 3 does nothing.
                                Int32 answer = CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 3, button1, button2, button3);

                                if (answer == 1)
                                {
                                    // Answer 1 opens the earlier posting instead of importing: its
                                    // TransId is stored and callaza_i_bFindOJDT set before menu
                                    // "1540" is activated.
                                    callaza_i_sTransId = table.Rows[0]["TransId"].ToString();
                                    callaza_i_bFindOJDT = true;

                                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.ActivateMenuItem("1540");
                                }
                                else if (answer == 2)
                                {
                                    // Answer 2 imports again and passes the earlier Memo on, so
                                    // the batch number in the new memo continues from it.
                                    memo = table.Rows[0]["Memo"].ToString();
                                    doImport = true;
                                }
                            }
                            else
                            {
                                doImport = true;
                            }


                            if (doImport)
                            {
                                // The import always targets callaza_i_sboFormIMPD, not the form
                                // that raised the event.
                                CALLAZA_m_ImportDavky(callaza_i_sboFormIMPD, pathFile, fileName, memo);
                            }
                        }
                        finally
                        {
                            // The DataTable is released whether the import succeeds or throws.
                            CALLAZA_p_Bussiness.CALLAZA_m_ReleaseDataTable(table);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors on this thread end here as a message box with the form name and method
                // name as prefix.
                CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_ThreadGetFile :: " + ex.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
            }
            finally
            {
                callaza_i_bThread = false;
            }
        }

        /// <summary>
        /// Metoda importuje davku zo suboru.
        /// </summary>
        /// <param name="callaza_a_sboForm">The CALLAZA a sbo form.</param>
        /// <param name="callaza_a_sPathFile">The CALLAZA a s path file.</param>
        /// <param name="callaza_a_sFile">The CALLAZA a s file.</param>
        /// <param name="callaza_a_sMemo">The CALLAZA a s memo.</param>
        private void CALLAZA_m_ImportDavky(Form callaza_a_sboForm, String callaza_a_sPathFile, String callaza_a_sFile, String callaza_a_sMemo)
        {
            // frozen records whether this method has left the form frozen, so the catch block can
            // unfreeze it and refresh it.
            Boolean frozen = false;

            try
            {
                // ok gates each stage; the first failed check shows its own message and every
                // later stage is skipped.
                Boolean ok = true;

                // Matrix item "76" receives the imported rows; its columns are found through the
                // options in clsItems.
                Matrix matrix = (Matrix)callaza_a_sboForm.Items.Item("76").Specific;
                // With headRow false, every file line is data; the same flag makes reported line
                // numbers 1-based file line numbers.
                Boolean headRow = false;
                StringCollection lines = null;

                String statusMsg = "";

                if (ok)
                {
                    statusMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ImportDavky_01");
                    statusMsg = statusMsg + callaza_a_sFile + " ";
                    CALLAZA_p_SboApplication.SetStatusBarMessage(statusMsg, BoMessageTime.bmt_Short, false);

                    // Read errors come back as FileNotFoundException and end in the catch below.
                    lines = CALLAZA_m_ReadDataLinesFromFile(callaza_a_sPathFile, headRow);

                    if (lines.Count == 0)
                    {
                        ok = false;
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ImportDavky_02");
                        CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                    }
                }

                // The order must match the verification queries that CALLAZA_IMPDItems expects for
                // accounts, business partners, profit centres and projects.
                ArrayList CALLAZA_s_sSQLQueries = new ArrayList();

                CALLAZA_s_sSQLQueries.Add(callaza_i_sSelectExistAccount);
                CALLAZA_s_sSQLQueries.Add(callaza_i_sSelectExistBP);
                CALLAZA_s_sSQLQueries.Add(callaza_i_sSelectExistProfitCode);
                CALLAZA_s_sSQLQueries.Add(callaza_i_sSelectExistProject);

                String multiDim1 = "";
                String multiDim2 = "";
                // The two multi-dimension values come out of CALLAZA_m_GetMultiDimInfo and are
                // passed to the column options together with the verification queries.
                CALLAZA_p_Bussiness.CALLAZA_m_GetMultiDimInfo(out multiDim1, out multiDim2);

                CALLAZA_IMPDItems clsItems = new CALLAZA_IMPDItems(callaza_a_sboForm, CALLAZA_s_sSQLQueries, multiDim1, multiDim2);


                String date = "";

                if (ok)
                {
                    // Import stops when any mapped column is hidden or read-only.
                    ok = CALLAZA_m_VerifyColumns(matrix, ref clsItems);
                }

                var values = new ArrayList();
                CALLAZA_IMPDValues value;

                if (ok)
                {
                    Int32 lineIndex = 0;
                    Boolean cancel = false;

                    // Lines are converted in file order; a null value means the line was rejected
                    // or blank, and the loop moves on unless the user chose cancel.
                    foreach (String line in lines)
                    {
                        value = CALLAZA_m_ConvertDataLineToStruct(line, lineIndex, headRow, ref clsItems, out cancel);

                        if (value != null)
                        {
                            values.Add(value);

                            // Only the first line's date is used for the whole batch; a bad date
                            // stops the loop at once.
                            if (lineIndex == 0)
                            {
                                // callaza_i_sErrMsg is passed by ref, so the shared field itself
                                // carries the conversion error that is tested next.
                                date = CALLAZA_m_ConvertDateToSAP(value.Date, ref callaza_i_sErrMsg);

                                if (callaza_i_sErrMsg != "")
                                {
                                    ok = false;
                                    CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                                    break;
                                }
                            }
                        }

                        lineIndex++;

                        if (cancel) break;
                    }

                    // Any rejected line, including a blank line, makes the counts differ and
                    // cancels the whole import, so nothing is written unless every line converted.
                    if (values.Count != lines.Count)
                    {
                        ok = false;
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ImportDavky_05");
                        CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                    }
                }

                if (ok)
                {
                    Int32 batchNo = 0;

                    // The previous batch number is the text before the first '.' in the earlier
                    // memo, e.g. "3. ..." gives 3 and this batch becomes 4; no memo, no dot at
                    // position 1 or later, or a parse failure all start from 0, giving batch 1.
                    if (callaza_a_sMemo != "" && callaza_a_sMemo.IndexOf(".") > 0)
                    {
                        try
                        {
                            batchNo = CALLAZA_m_ParseInt(callaza_a_sMemo.Substring(0, callaza_a_sMemo.IndexOf(".")));
                        }
                        catch
                        {
                            batchNo = 0;
                        }
                    }

                    batchNo++;

                    //Import davky
                    String memo = batchNo + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ImportDavky_03") + callaza_a_sFile;

                    // A memo over 50 characters is rejected and the message states how many
                    // characters are too many, e.g. 57 characters gives 7.
                    if (memo.Length > 50)
                    {
                        ok = false;
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ImportDavky_06");
                        callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par%", (memo.Length - 50).ToString());

                        CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                    }

                    if (ok)
                    {
                        // Header fields are filled while frozen; frozen is set so a later
                        // exception still unfreezes the form.
                        callaza_a_sboForm.Freeze(true);
                        frozen = true;

                        CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(callaza_a_sboForm, "6", date); //TransData
                        CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(callaza_a_sboForm, "102", date); //TransData naspat
                        CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(callaza_a_sboForm, "97", date); //Createdate
                        CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(callaza_a_sboForm, "1000", date); //DOcDate    
                        CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(callaza_a_sboForm, "10", memo); //Memo    
                    }
                }

                if (ok)
                {
                    // statusMsg becomes a template with '#' for the current line, e.g. "… DAVKA_01
                    // #/12", and '#' is replaced per line below.
                    statusMsg = statusMsg + "#/" + values.Count.ToString();

                    // Each file line becomes two matrix rows: first the debit side, then the
                    // credit side with the same profit code, project and line memo.
                    for (Int32 i = 0; i < values.Count; i++)
                    {
                        value = (CALLAZA_IMPDValues)values[i];
                        Int32 row;
                        CALLAZA_IMPDOptions clsTmpCol;

                        // Values go into the last matrix row; RowCount is read again before the
                        // credit side, so the code relies on the last row being the empty row
                        // ready for input after the previous row is filled.
                        row = matrix.RowCount;
                        clsTmpCol = clsItems.GetOptions("AccountDB");

                        // A business-partner code is typed into the cell by click and SendKeys
                        // followed by Ctrl+Tab instead of being set directly, and the form is
                        // unfrozen for these keystrokes and frozen again after them.
                        if (value.AccountTypeDB == CALLAZA_e_IMPDAccountType.BP)
                        {
                            callaza_a_sboForm.Freeze(false);
                            frozen = false;
                            matrix.Columns.Item(clsTmpCol.column).Cells.Item(row).Click(BoCellClickType.ct_Regular, 0);
                            CALLAZA_p_SboApplication.SendKeys(value.AccountDB);
                            CALLAZA_p_SboApplication.SendKeys("^{TAB}");
                            callaza_a_sboForm.Freeze(true);
                            frozen = true;
                        }
                        else
                        {
                            // Accounts of type HK are written straight into the cell.
                            CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValue(matrix, clsTmpCol.column, row, value.AccountDB);
                        }

                        clsTmpCol = clsItems.GetOptions("Debit");
                        CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValue(matrix, clsTmpCol.column, row, value.Debit);

                        if (value.ProfitCode != "")
                        {
                            clsTmpCol = clsItems.GetOptions("ProfitCode");
                            CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValue(matrix, clsTmpCol.column, row, value.ProfitCode);
                        }

                        if (value.ProfitCode != "")
                        {
                            clsTmpCol = clsItems.GetOptions("ProfitCode");
                            CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValue(matrix, clsTmpCol.column, row, value.ProfitCode);
                        }

                        if (value.Project != "")
                        {
                            clsTmpCol = clsItems.GetOptions("Project");
                            CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValue(matrix, clsTmpCol.column, row, value.Project);
                        }

                        if (value.LineMemo != "")
                        {
                            clsTmpCol = clsItems.GetOptions("LineMemo");
                            CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValue(matrix, clsTmpCol.column, row, value.LineMemo);
                        }


                        // Reread so the credit side goes into the row that is now last, not the
                        // debit row.
                        row = matrix.RowCount;
                        clsTmpCol = clsItems.GetOptions("AccountCR");

                        // Same business-partner keystroke handling as for the debit side, using
                        // the credit account.
                        if (value.AccountTypeCR == CALLAZA_e_IMPDAccountType.BP)
                        {
                            callaza_a_sboForm.Freeze(false);
                            frozen = false;
                            matrix.Columns.Item(clsTmpCol.column).Cells.Item(row).Click(BoCellClickType.ct_Regular, 0);
                            CALLAZA_p_SboApplication.SendKeys(value.AccountCR);
                            CALLAZA_p_SboApplication.SendKeys("^{TAB}");
                            callaza_a_sboForm.Freeze(true);
                            frozen = true;
                        }
                        else
                        {
                            CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValue(matrix, clsTmpCol.column, row, value.AccountCR);
                        }

                        clsTmpCol = clsItems.GetOptions("Credit");
                        CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValue(matrix, clsTmpCol.column, row, value.Credit);

                        if (value.ProfitCode != "")
                        {
                            clsTmpCol = clsItems.GetOptions("ProfitCode");
                            CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValue(matrix, clsTmpCol.column, row, value.ProfitCode);
                        }

                        if (value.ProfitCode != "")
                        {
                            clsTmpCol = clsItems.GetOptions("ProfitCode");
                            CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValue(matrix, clsTmpCol.column, row, value.ProfitCode);
                        }

                        if (value.Project != "")
                        {
                            clsTmpCol = clsItems.GetOptions("Project");
                            CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValue(matrix, clsTmpCol.column, row, value.Project);
                        }

                        if (value.LineMemo != "")
                        {
                            clsTmpCol = clsItems.GetOptions("LineMemo");
                            CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValue(matrix, clsTmpCol.column, row, value.LineMemo);
                        }

                        // Shows progress such as "3/12" in the status bar for each line.
                        String status = statusMsg.Replace("#", (i + 1).ToString());
                        CALLAZA_p_SboApplication.SetStatusBarMessage(status, BoMessageTime.bmt_Short, false);
                    }

                    CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(callaza_a_sboForm, "10000152", true); //VatDate

                    // Unfreezing and Update show all rows at once; frozen is cleared so the catch
                    // does not touch the form again.
                    callaza_a_sboForm.Freeze(false);
                    callaza_a_sboForm.Update();
                    frozen = false;


                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ImportDavky_04");

                    CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                }
            }
            catch (Exception ex)
            {
                // The form is unfrozen only when an exception hit while it was frozen.
                if (frozen)
                {
                    callaza_a_sboForm.Freeze(false);
                    callaza_a_sboForm.Update();
                }

                CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
            }

        }

        /// <summary>
        /// Metoda overi, ci sa na obrazovke nachadzaju potrebne stlpce.
        /// </summary>
        /// <returns>Boolean.</returns>
        private Boolean CALLAZA_m_VerifyColumns(Matrix callaza_a_sboMatrix, ref CALLAZA_IMPDItems callaza_a_clsItems)
        {
            Boolean result = false;


            try
            {
                String missing = "";

                Columns columns = callaza_a_sboMatrix.Columns;
                Column column;

                CALLAZA_IMPDOptions options;

                // Every option with both an item name and a column UID must map to a visible,
                // editable matrix column; options lacking either are not checked.
                foreach (DictionaryEntry entry in callaza_a_clsItems.OptionsItem)
                {
                    options = (CALLAZA_IMPDOptions)entry.Value;

                    if (options.item != "" && options.column != "")
                    {
                        // Columns.Item throws for an unknown column UID; the exception is rethrown
                        // to the caller.
                        column = columns.Item(options.column);

                        if (!column.Visible || !column.Editable)
                        {
                            // Captions of failing columns are collected as "A, B, " and the
                            // trailing ", " is cut before display.
                            missing = missing + column.TitleObject.Caption + ", ";
                        }
                    }
                }

                if (missing != "")
                {
                    missing = missing.Substring(0, missing.Length - 2);
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_VerifyColumns_01");
                    callaza_i_sErrMsg = callaza_i_sErrMsg + "\r\n" + missing;

                    CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                }
                else
                {
                    // True only when every checked column is usable; otherwise the list of columns
                    // has already been shown.
                    result = true;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return result;
        }

        /// <summary>
        /// Metoda nacita z textoveho suboru data.
        /// </summary>
        /// <returns>StringCollection.</returns>
        private StringCollection CALLAZA_m_ReadDataLinesFromFile(String callaza_a_sPathFile, Boolean callaza_a_bHeadRow)
        {
            var lines = new StringCollection();

            try
            {
                // The file is read with the system's default ANSI code page, so it must be saved
                // in that encoding for accents to survive.
                using (var readerStream = new StreamReader(callaza_a_sPathFile, Encoding.Default))
                {
                    // When callaza_a_bHeadRow is true, lineNo starts at 0 and the first line is
                    // skipped as a header; otherwise every line is kept.
                    Int32 lineNo = callaza_a_bHeadRow ? 0 : 1;
                    String lineData;

                    while ((lineData = readerStream.ReadLine()) != null)
                    {
                        if (lineNo > 0)
                        {
                            // All double quotes are removed instead of parsed, so a ';' inside a
                            // quoted value still splits the field later.
                            lineData = lineData.Replace("\"", "");
                            lines.Add(lineData);
                        }

                        lineNo++;
                    }
                }
            }
            catch (Exception ex)
            {
                // Error. Can't read file because it is empty or nonexistent
                throw new FileNotFoundException(ex.Message + " " + callaza_a_sPathFile);
            }

            return lines;
        }

        /// <summary>
        /// Metoda konvertuje udaj do struktury, overuje spravnost.
        /// </summary>
        private CALLAZA_IMPDValues CALLAZA_m_ConvertDataLineToStruct(String callaza_a_sLine, Int32 callaza_a_iLine, Boolean callaza_a_bHeadRow,
            ref CALLAZA_IMPDItems callaza_a_clsItems, out Boolean callaza_a_bCancel)
        {
            // Returns the filled values, or null when the line is blank, has the wrong field count
            // or fails validation; callaza_a_bCancel is true only when the user pressed the second
            // button of the error box.
            CALLAZA_IMPDValues values = new CALLAZA_IMPDValues();

            callaza_a_bCancel = false;
            try
            {
                String[] fields = callaza_a_sLine.Split(';');
                Boolean valid;

                String errors = "";
                Int32 validCount = 0;

                //Udaj sa v subore nepodarilo vyhladat.
                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ConvertDataLineToStruct_01");
                // The resource must hold six ';'-separated parts: continue and cancel captions,
                // then labels for line, empty value, not found and wrong count; it is split before
                // the blank-line check, so it must be complete even for blank lines.
                String[] msgParts = callaza_i_sErrMsg.Split(';');
                String continueText = msgParts[0].Replace("#", "&");
                String cancelText = msgParts[1].Replace("#", "&");
                String lineText = msgParts[2];
                String emptyText = msgParts[3];
                String notFoundText = msgParts[4];
                String countText = msgParts[5];

                // A line without any ';' gives a single field and is skipped without a message.
                if (fields.Length == 0 || fields.Length == 1)
                {
                    return null;
                }

                // ItemCount + 1 fields are accepted so a trailing ';' (one extra empty field)
                // still passes; the extra field is ignored.
                if (fields.Length == values.ItemCount || fields.Length == values.ItemCount + 1)
                {
                    CALLAZA_IMPDOptions clsTmpCol;
                    String fieldValue, sql;

                    // Field i is paired with the option at index i, so the file's column order is
                    // the option order in clsItems.
                    for (Int32 i = 0; i < values.ItemCount; i++)
                    {
                        valid = true;
                        // Field values are trimmed before any check.
                        fieldValue = fields[i].Trim();

                        clsTmpCol = callaza_a_clsItems.GetOptions(i);

                        //Overenie mandatory.
                        if (clsTmpCol.mandatory)
                        {
                            valid = fieldValue != "";

                            if (!valid)
                            {
                                if (errors == "")
                                {
                                    // The header "line:N|raw line| " is added once per line; N is
                                    // the 1-based file line, e.g. index 2 without a header row
                                    // gives 3.
                                    errors = errors + lineText + ":" + (callaza_a_iLine + (callaza_a_bHeadRow ? 2 : 1)) + "|" + callaza_a_sLine + "| ";
                                }

                                errors = errors + clsTmpCol.caption + " (" + emptyText + "), ";
                            }
                        }

                        //Overenie datoveho typu, existencie udaja v evidencii
                        if (clsTmpCol.datatype == "string")
                        {
                            if (valid && clsTmpCol.verify != "" && fieldValue != "")
                            {
                                // The value goes into the verify query with quotes doubled; a
                                // non-empty first result means it exists.
                                sql = clsTmpCol.verify.Replace("callaza_parameter", fieldValue.Replace("'", "''"));
                                valid = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(sql) != "";

                                if (!valid)
                                {
                                    // When the first query finds nothing, verify2 is tried; a
                                    // match there marks a debit or credit account as business
                                    // partner (BP), which later makes the import type it by
                                    // keystrokes.
                                    if (clsTmpCol.verify2 != "")
                                    {
                                        sql = clsTmpCol.verify2.Replace("callaza_parameter", fieldValue.Replace("'", "''"));
                                        valid = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(sql) != "";

                                        if (valid)
                                        {
                                            switch (clsTmpCol.item)
                                            {
                                                case "AccountDB":
                                                    values.AccountTypeDB = CALLAZA_e_IMPDAccountType.BP;
                                                    break;

                                                case "AccountCR":
                                                    values.AccountTypeCR = CALLAZA_e_IMPDAccountType.BP;
                                                    break;

                                                default:
                                                    break;
                                            }
                                        }
                                    }

                                    if (!valid)
                                    {
                                        if (errors == "")
                                        {
                                            errors = errors + lineText + ":" + (callaza_a_iLine + (callaza_a_bHeadRow ? 2 : 1)) + "|" + callaza_a_sLine + "| ";
                                        }

                                        errors = errors + clsTmpCol.caption + " (" + notFoundText + "), ";
                                    }
                                }
                            }
                        }
                        else if (clsTmpCol.datatype == "decimal")
                        {
                            // Decimals are checked only when the mandatory check passed: spaces
                            // are dropped and ',' becomes '.', so "1 234,50" becomes "1234.50"
                            // before conversion to SAP number text.
                            if (valid)
                            {
                                fieldValue = fieldValue.Replace(" ", "");
                                fieldValue = fieldValue.Replace(",", ".");

                                // Values that parse to zero are stored as plain "0".
                                if (CALLAZA_m_ParseDecimal(fieldValue) == 0)
                                {
                                    fieldValue = "0";
                                }
                                else
                                {
                                    fieldValue = CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSqlToSap(fieldValue);
                                }
                            }
                        }

                        // validCount counts fields that passed; each field can fail only once, so
                        // full success means validCount equals ItemCount.
                        if (valid)
                        {
                            validCount++;
                        }

                        switch (clsTmpCol.item)
                        {
                            case "Date":
                                values.Date = fieldValue;
                                break;

                            case "AccountDB":
                                values.AccountDB = fieldValue;

                                // An account found by the first query keeps NotDefined until here
                                // and becomes HK; one found by verify2 is already BP and stays so.
                                if (valid && values.AccountTypeDB == CALLAZA_e_IMPDAccountType.NotDefined)
                                {
                                    values.AccountTypeDB = CALLAZA_e_IMPDAccountType.HK;
                                }
                                break;

                            case "AccountCR":
                                values.AccountCR = fieldValue;

                                if (valid && values.AccountTypeCR == CALLAZA_e_IMPDAccountType.NotDefined)
                                {
                                    values.AccountTypeCR = CALLAZA_e_IMPDAccountType.HK;
                                }
                                break;

                            case "Debit":
                                values.Debit = fieldValue;
                                break;

                            case "Credit":
                                values.Credit = fieldValue;
                                break;

                            case "ProfitCode":
                                values.ProfitCode = fieldValue;
                                break;

                            case "Project":
                                values.Project = fieldValue;
                                break;

                            case "LineMemo":
                                values.LineMemo = fieldValue;
                                break;
                        }
                    }

                    // On failure the collected errors, minus the trailing ", ", are shown with
                    // continue and cancel buttons; answer 2 sets callaza_a_bCancel so the caller
                    // stops its loop.
                    if (validCount != values.ItemCount)
                    {
                        if (errors != "")
                        {
                            errors = errors.Substring(0, errors.Length - 2);

                            callaza_a_bCancel = CALLAZA_p_SboApplication.MessageBox(errors, 1, continueText, cancelText, "") == 2;
                        }

                        return null;
                    }
                }
                else
                {
                    //Chybny pocet udajov na riadku
                    errors = errors + lineText + ":" + (callaza_a_iLine + (callaza_a_bHeadRow ? 2 : 1)) + "|" + callaza_a_sLine + "| ";
                    // A wrong field count shows only an OK button, so the caller's loop always
                    // continues to the next line.
                    errors = errors + " (" + countText + ")";

                    CALLAZA_p_SboApplication.MessageBox(errors, 1, "", "", "");

                    return null;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return values;
        }

        /// <summary>
        /// Metoda konvertuje datum z formatu DD.MM.YYYY na format SAP
        /// </summary>
        /// <param name="callaza_s_sDate">Datum v typu From form entita.</param>
        /// <param name="callaza_a_sErrMsg">Chybova hlaska na zaklade vstupnych dat metody.</param>
        /// <returns>String</returns>
        private String CALLAZA_m_ConvertDateToSAP(String callaza_s_sDate, ref String callaza_a_sErrMsg)
        {
            String result = "";
            // callaza_a_sErrMsg is cleared first, so an empty value after the call means success;
            // the caller passes the shared callaza_i_sErrMsg here.
            callaza_a_sErrMsg = "";

            try
            {
                // A missing date gives a resource error and an empty result.
                if (String.IsNullOrEmpty(callaza_s_sDate))
                {
                    callaza_a_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ConvertDateToSAP_01");
                    return result;
                }

                // The text is split on '.' as day, month and year; a missing part or an impossible
                // date throws, and the exception text becomes the error.
                String[] parts = callaza_s_sDate.Split('.');
                var date = new DateTime(Convert.ToInt32(parts[2]), Convert.ToInt32(parts[1]), Convert.ToInt32(parts[0]));
                // The date is formatted as yyyyMMdd and converted to SAP date text by the business
                // layer.
                result = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSqlToSap(date.ToString("yyyyMMdd"));
            }
            catch (Exception ex)
            {
                callaza_a_sErrMsg = ex.Message;
            }

            return result;
        }


        #endregion
    }
}

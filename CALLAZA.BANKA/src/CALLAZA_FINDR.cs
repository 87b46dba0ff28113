/*
 * Runs a configurable search for a parent form and hands the chosen key back to it. The
 * constructor takes a parameter table, which is the caller's table when the form is opened from
 * CALLAZA_FDFAKT. CALLAZA_m_LoadForm then reads the parent form, key item and click item from that
 * table and shows up to four labelled filter fields. Pressing CALLAZA_BFIND puts the filter texts
 * into the SELECT template and runs it; on the first non-empty result it also builds the matrix
 * columns and their user data sources from the shape of the result. Double-clicking a result row
 * writes its first column into the parent's key item and clicks the parent's load item, and
 * closing the form resets the FINDR flags on a CALLAZA_FDFAKT caller.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Collections;
using CALLAZA.Base;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.Form;
using CALLAZA.BANKA;
using SAPbouiCOM;

namespace CALLAZA.BANKA
{
    public partial class CALLAZA_FINDR : CALLAZA_Form
    {
        // Fields of the form (the state its constructor and event handlers keep).
        private CALLAZA_AddOn callaza_i_clsAddOn;
        /// <summary>
        /// Set only when the caller is CALLAZA_FDFAKT, and null otherwise. The load, double-click
        /// and close handlers use it to report this search window's state back to that form.
        /// </summary>
        private CALLAZA_FDFAKT callaza_i_clsFDFAKT;
        private CALLAZA_Matrix callaza_i_clsMatrix;
        /// <summary>
        /// Parameter table read by key: FORM (the parent SBO form), KEY and CLICK (item UIDs on
        /// that form), SELECT (the SQL template) and the optional F1L to F4L (filter labels). A
        /// missing FORM, KEY or CLICK makes CALLAZA_m_LoadForm throw.
        /// </summary>
        private Hashtable callaza_i_htParams;
        private Matrix callaza_i_sboMatrix;
        private SAPbouiCOM.Form callaza_i_sboParentForm;
        /// <summary>
        /// Stays false until the first non-empty search has created the matrix columns, and stops
        /// later searches from adding them again. Every SELECT run on one opened form must
        /// therefore return the same column layout.
        /// </summary>
        private bool callaza_i_bMtxOK;
        /// <summary>
        /// Item UIDs on the parent form: the key item receives the chosen value, and the click item
        /// is pressed afterwards so the parent acts on that value.
        /// </summary>
        private string callaza_i_sParentClick, callaza_i_sParentKey;

        /// <summary>
        /// Starts from an empty parameter table so the form can be built without a CALLAZA_FDFAKT
        /// caller. The parent form, key and filter settings are read later, at load.
        /// </summary>
        public CALLAZA_FINDR(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject) 
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            callaza_i_sFormName = "CALLAZA_FINDR";
            callaza_i_sErrMsg = string.Empty;
            callaza_i_htParams = new Hashtable();

            callaza_i_sParentKey = "";
            callaza_i_sParentClick = "";

            callaza_i_clsAddOn = callaza_a_clsAddOn;
            // When opened from CALLAZA_FDFAKT, the parameter table is taken from that form instead
            // of the empty one created above, and the caller is kept so its FINDR flags can be
            // updated.
            if (CALLAZA_p_CallerForm != null && CALLAZA_p_CallerForm.CALLAZA_p_FormName == "CALLAZA_FDFAKT")
            {
                callaza_i_clsFDFAKT = (CALLAZA_FDFAKT)CALLAZA_p_CallerForm;
                callaza_i_htParams = callaza_i_clsFDFAKT.CALLAZA_p_ParamsFINDR;
            }
        }

        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get { return callaza_i_clsAddOn; }
        }

        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get { return CALLAZA_p_AddOn.CALLAZA_p_Bussiness; }
        }

        //========
        // Events
        //========

        protected override void CALLAZA_m_FormLoadEvent()
        {
            //Vykonaj priradeni objektov oproti novemu modelu
            CALLAZA_m_LoadForm();

            //base metoda musi by na konci
            base.CALLAZA_m_FormLoadEvent();
        }

        /// <summary>
        /// Acts on a double-click in the CALLAZA_MFIND matrix, and only on rows numbered 1 and up.
        /// Nothing is sent back when the first column is empty or no caller form is set, but the
        /// base handler still runs in every case.
        /// </summary>
        protected override void CALLAZA_m_DOUBLE_CLICK_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            if (pVal.ItemUID == "CALLAZA_MFIND" && pVal.Row > 0)
            {
                // Loads the row's values into the bound user data sources, which is how
                // S_CALLAZA_0 receives the first result column.
                callaza_i_sboMatrix.GetLineData(pVal.Row);

                String sK = CALLAZA_p_SboForm.DataSources.UserDataSources.Item("S_CALLAZA_0").ValueEx;

                if (sK != "" && CALLAZA_p_CallerForm != null)
                {
                    //Nastaveni informace, ze FINDR byl vyvolan z dokladu a je platny
                    if (CALLAZA_p_CallerForm.CALLAZA_p_FormName == "CALLAZA_FDFAKT" && callaza_i_clsFDFAKT.CALLAZA_p_FINDRActivated)
                    {
                        // Marks on the calling document that a result was chosen. Clearing the
                        // activated flag means a second double-click in the same search window
                        // does not enter this block again.
                        callaza_i_clsFDFAKT.CALLAZA_p_FINDRSelected = true;
                        callaza_i_clsFDFAKT.CALLAZA_p_FINDRActivated = false;
                    }

                    //Rodicovskemu formu nastavi hodnotu a speni click pro nacteni
                    callaza_i_sboParentForm.Select();
                    // Order matters here: the parent was selected on the line above, then its mode
                    // is switched through menu item "1281" when it is not already fm_FIND_MODE,
                    // and only after that are the key written and the click item pressed.
                    if (callaza_i_sboParentForm.Mode != BoFormMode.fm_FIND_MODE)
                    {
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.ActivateMenuItem("1281");
                    }

                    // Writes the key taken from S_CALLAZA_0 into the parent's KEY item. The click
                    // on the CLICK item that follows is what makes the parent react to the new
                    // value.
                    CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(callaza_i_sboParentForm, callaza_i_sParentKey, sK);
                    callaza_i_sboParentForm.Items.Item(callaza_i_sParentClick).Click(BoCellClickType.ct_Regular);

                }
            }

            //base metoda musi by na konci
            base.CALLAZA_m_DOUBLE_CLICK_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        //Pred akci FALSE
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Records whether Freeze(true) actually ran, so the finally block only unfreezes a
            // form that this handler froze.
            bool bFrozen = false;
            try
            {
                // Only the search button is handled here; every other item goes straight to the
                // base handler.
                if (pVal.ItemUID == "CALLAZA_BFIND")
                {
                    CALLAZA_p_SboForm.Freeze(true);
                    bFrozen = true;

                    // Old results are cleared before the query runs, so an empty or failed search
                    // leaves the matrix empty.
                    callaza_i_clsMatrix.CALLAZA_m_Clear();

                    // Filter texts bound to the four filter edits. They are read whether or not
                    // the filter is shown, and every one of them is substituted into the SQL.
                    String s1 = CALLAZA_p_SboForm.DataSources.UserDataSources.Item("S_CALLAZA_F1").ValueEx;
                    String s2 = CALLAZA_p_SboForm.DataSources.UserDataSources.Item("S_CALLAZA_F2").ValueEx;
                    String s3 = CALLAZA_p_SboForm.DataSources.UserDataSources.Item("S_CALLAZA_F3").ValueEx;
                    String s4 = CALLAZA_p_SboForm.DataSources.UserDataSources.Item("S_CALLAZA_F4").ValueEx;

                    // The SELECT parameter holds SQL with placeholders callaza_parameter1 to
                    // callaza_parameter4, replaced below by the filter texts.
                    String sSQL = callaza_i_htParams["SELECT"].ToString();
                    // A leading asterisk becomes the SQL wildcard %: "*" gives "%" and "*ab" gives
                    // "%ab". Only the first character is changed, so "a*b" is used exactly as
                    // typed.
                    if (s1.StartsWith("*"))
                    {
                        if (s1.Length == 1) { s1 = "%"; } else { s1 = "%" + s1.Substring(1, s1.Length - 1); }
                    }
                    if (s2.StartsWith("*"))
                    {
                        if (s2.Length == 1) { s2 = "%"; } else { s2 = "%" + s2.Substring(1, s2.Length - 1); }
                    }
                    if (s3.StartsWith("*"))
                    {
                        if (s3.Length == 1) { s3 = "%"; } else { s3 = "%" + s3.Substring(1, s3.Length - 1); }
                    }
                    if (s4.StartsWith("*"))
                    {
                        if (s4.Length == 1) { s4 = "%"; } else { s4 = "%" + s4.Substring(1, s4.Length - 1); }
                    }

                    // Single quotes are doubled before substitution, so "a'b" goes in as "a''b",
                    // which a quoted SQL string literal reads back as one quote. Each Replace
                    // swaps every occurrence of its placeholder.
                    sSQL = sSQL.Replace("callaza_parameter1", s1.Replace("'", "''"));
                    sSQL = sSQL.Replace("callaza_parameter2", s2.Replace("'", "''"));
                    sSQL = sSQL.Replace("callaza_parameter3", s3.Replace("'", "''"));
                    sSQL = sSQL.Replace("callaza_parameter4", s4.Replace("'", "''"));

                    // A null or empty table skips the matrix and goes to the status-bar message in
                    // the else branch.
                    System.Data.DataTable dt = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(sSQL);
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        //Pokud nema formular strukturu tabulky vytvori ju DataSources a Columns v matici
                        if (!callaza_i_bMtxOK)
                        {
                            // Building pass: walks the result columns in order, picks up the title
                            // list and the type list from helper columns, and creates one matrix
                            // column for each data column.
                            String sC, sK;
                            String sT = "";
                            int iCC = -1;
                            int iL = 0;
                            bool bR = false;
                            String[] aT = null;
                            String[] aTp = null;
                            CALLAZA_ColumnsMtx cs = callaza_i_clsMatrix.CALLAZA_p_ColumnsMtx;
                            CALLAZA_ColumnMtx c;
                            Columns cc = callaza_i_sboMatrix.Columns;
                            UserDataSource ds;
                            BoDataType eT;

                            foreach (System.Data.DataColumn dc in dt.Columns)
                            {
                                sC = dc.ColumnName;
                                // Only the title column whose name ends with the add-on's message
                                // language is used, e.g. ColumnTitleEN when the language is EN;
                                // its first row holds the titles separated by semicolons. Both
                                // lists are read as the walk reaches them, so helper columns must
                                // come before the data columns to take effect.
                                if (sC.StartsWith("ColumnTitle"))
                                {
                                    if (sC.EndsWith(CALLAZA_p_AddOn.CALLAZA_p_MessagesLng))
                                    {
                                        aT = dt.Rows[0][dc].ToString().Split(';');
                                    }
                                }
                                else if (sC == "ColumnType")
                                {
                                    // Types come from the first row of ColumnType, one entry per
                                    // data column, separated by semicolons.
                                    aTp = dt.Rows[0][dc].ToString().Split(';');
                                }
                                else
                                {
                                    // iCC counts data columns only, so it indexes the type and
                                    // title lists and names the data source S_CALLAZA_0,
                                    // S_CALLAZA_1 and so on. The double-click handler reads
                                    // S_CALLAZA_0, so the first data column must be the key.
                                    iCC++;
                                    sK = "S_CALLAZA_" + iCC.ToString();
                                    // A type entry is used only when the list has at least iCC+1
                                    // items. For example, with "dt_DATE;dt_SUM" the third data
                                    // column (iCC 2) falls back to short text of length 100.
                                    if (aTp != null && aTp.Length >= iCC + 1)
                                    {
                                        // Each type name sets the data source type, its length and
                                        // whether the column is right-justified. dt_PRICE,
                                        // dt_QUANTITY, dt_SUM, dt_MEASURE, dt_PERCENT and dt_RATE
                                        // are right-justified, and any unrecognised name takes the
                                        // short-text default.
                                        switch (aTp[iCC].Trim())
                                        {
                                            case "dt_DATE":
                                                eT = BoDataType.dt_DATE;
                                                iL = 20;
                                                bR = false;
                                                break;
                                            case "dt_PRICE":
                                                eT = BoDataType.dt_PRICE;
                                                iL = 10;
                                                bR = true;
                                                break;
                                            case "dt_QUANTITY":
                                                eT = BoDataType.dt_QUANTITY;
                                                iL = 10;
                                                bR = true;
                                                break;
                                            case "dt_SUM":
                                                eT = BoDataType.dt_SUM;
                                                iL = 10;
                                                bR = true;
                                                break;
                                            case "dt_MEASURE":
                                                eT = BoDataType.dt_MEASURE;
                                                iL = 10;
                                                bR = true;
                                                break;
                                            case "dt_PERCENT":
                                                eT = BoDataType.dt_PERCENT;
                                                iL = 10;
                                                bR = true;
                                                break;
                                            case "dt_RATE":
                                                eT = BoDataType.dt_RATE;
                                                iL = 10;
                                                bR = true;
                                                break;
                                            case "dt_SHORT_NUMBER":
                                                eT = BoDataType.dt_SHORT_NUMBER;
                                                iL = 6;
                                                bR = false;
                                                break;
                                            case "dt_LONG_NUMBER":
                                                eT = BoDataType.dt_LONG_NUMBER;
                                                iL = 100;
                                                bR = false;
                                                break;
                                            case "dt_LONG_TEXT":
                                                eT = BoDataType.dt_LONG_TEXT;
                                                iL = 254;
                                                bR = false;
                                                break;
                                            default:
                                                eT = BoDataType.dt_SHORT_TEXT;
                                                iL = 100;
                                                bR = false;
                                                break;
                                        }
                                    }
                                    else
                                    {
                                        eT = BoDataType.dt_SHORT_TEXT;
                                        iL = 100;
                                        bR = false;
                                    }
                                    // A blank entry in the title list falls back to the column's
                                    // name in the result.
                                    if (aT != null && aT.Length >= iCC + 1)
                                    {
                                        if (aT[iCC].Trim() != "")
                                        {
                                            sT = aT[iCC].Trim();
                                        }
                                        else
                                        {
                                            sT = sC;
                                        }
                                    }

                                    // Each data column gets its own user data source named sK and
                                    // an edit column named after the result column, bound to that
                                    // source. Registering both in a CALLAZA_ColumnMtx keeps the
                                    // class-side column list in step with the SBO matrix.
                                    ds = CALLAZA_p_SboForm.DataSources.UserDataSources.Add(sK, eT, iL);

                                    cc.Add(sC, BoFormItemTypes.it_EDIT);
                                    Column C = cc.Item(sC);
                                    C.DataBind.SetBound(true, "", sK);
                                    C.TitleObject.Caption = sT;
                                    C.RightJustified = bR;

                                    c = new CALLAZA_ColumnMtx(sC, cs);
                                    c.CALLAZA_p_SboColumn = cc.Item(sC);
                                    c.CALLAZA_p_SboUserDataSource = ds;

                                    cs.CALLAZA_m_Add(c);
                                }
                            }
                            // Set only after every column has been created, so later searches on
                            // this form skip the build.
                            callaza_i_bMtxOK = true;
                        }
                          
                            // The helper columns for titles and types are removed before the data
                            // is copied, so the table handed to the matrix holds only data
                            // columns. Only these seven names are removed.
                            if (dt.Columns.Contains("ColumnTitleSK"))
                            {
                                dt.Columns.Remove("ColumnTitleSK");
                            }
                            if (dt.Columns.Contains("ColumnTitleCZ"))
                            {
                                dt.Columns.Remove("ColumnTitleCZ");
                            }
                            if (dt.Columns.Contains("ColumnTitleEN"))
                            {
                                dt.Columns.Remove("ColumnTitleEN");
                            }
                            if (dt.Columns.Contains("ColumnTypeSK"))
                            {
                                dt.Columns.Remove("ColumnTypeSK");
                            }
                            if (dt.Columns.Contains("ColumnTypeCZ"))
                            {
                                dt.Columns.Remove("ColumnTypeCZ");
                            }
                            if (dt.Columns.Contains("ColumnTypeEN"))
                            {
                                dt.Columns.Remove("ColumnTypeEN");
                            }
                            if (dt.Columns.Contains("ColumnType"))
                            {
                                dt.Columns.Remove("ColumnType");
                            }

                        // Fills the matrix rows from the table, then sizes the columns to their
                        // content.
                        callaza_i_clsMatrix.CALLAZA_m_SetMatrixFromDataTable(dt, true);
                        callaza_i_sboMatrix.AutoResizeColumns();
                    }
                    else
                    {
                        // No rows found: the language text for this form and key has %par1%
                        // replaced by the parent form's title and is shown briefly in the status
                        // bar as an error.
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_01");
                        callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", callaza_i_sboParentForm.Title);
                        CALLAZA_p_SboApplication.SetStatusBarMessage(callaza_i_sErrMsg, BoMessageTime.bmt_Short, true);
                    }

                }
            }
            catch (Exception ex)
            {
                // Errors from the query or the column build are shown in a message box and are not
                // rethrown, so the base handler below still runs.
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
            }
            finally
            {
                if (bFrozen) { CALLAZA_p_SboForm.Freeze(false); }
            }

            //base metoda musi by na konci
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        //Pred akci FALSE
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Closing reports to CALLAZA_FDFAKT that the search has ended: the init and activated
            // flags are cleared, canceled is set, the form UID is emptied and the caller link is
            // dropped. This happens on every close from that caller, whether or not a row was
            // chosen before.
            if (CALLAZA_p_CallerForm != null && CALLAZA_p_CallerForm.CALLAZA_p_FormName == "CALLAZA_FDFAKT")
            {
                callaza_i_clsFDFAKT.CALLAZA_p_FINDRInit = false;
                callaza_i_clsFDFAKT.CALLAZA_p_FINDRCanceled = true;
                callaza_i_clsFDFAKT.CALLAZA_p_FINDRActivated = false;
                callaza_i_clsFDFAKT.CALLAZA_p_FINDRFormUID = "";
                CALLAZA_p_CallerForm = null;
            }

            //base metoda musi by na konci
            base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        //===========================
        // Metody ze standard menu
        //===========================
        private void CALLAZA_m_LoadForm()
        {
            // Runs once per form load, before the base load handler.
            try
            {
                //Vypne aktualni ikony v menu
                CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

                // FORM must hold the parent SBO form, and KEY and CLICK must hold item UIDs on it.
                // A missing entry throws here, and the exception is rethrown to the caller.
                callaza_i_sboParentForm = (SAPbouiCOM.Form)callaza_i_htParams["FORM"];
                callaza_i_sParentKey = callaza_i_htParams["KEY"].ToString();
                callaza_i_sParentClick = callaza_i_htParams["CLICK"].ToString();
                CALLAZA_p_SboForm.Title = CALLAZA_p_SboForm.Title + " " + callaza_i_sboParentForm.Title;

                if (callaza_i_clsFDFAKT != null)
                {
                    // Tells CALLAZA_FDFAKT which open form is its search window; the close handler
                    // clears this again.
                    callaza_i_clsFDFAKT.CALLAZA_p_FINDRFormUID = CALLAZA_p_SboForm.UniqueID;
                }

                // Each filter Fn is shown only when its label FnL is in the parameters. The label
                // receives the text, and the edit is made visible and emptied.
                if (callaza_i_htParams.ContainsKey("F1L"))
                {
                    CALLAZA_p_Items["CALLAZA_LF1"].CALLAZA_p_SboStaticText.Caption = callaza_i_htParams["F1L"].ToString();
                    CALLAZA_p_Items["CALLAZA_LF1"].CALLAZA_p_SboItem.Visible = true;
                    CALLAZA_p_Items["CALLAZA_EF1"].CALLAZA_p_SboItem.Visible = true;
                    CALLAZA_p_Items["CALLAZA_EF1"].CALLAZA_p_ValueConverted = "";
                }
                if (callaza_i_htParams.ContainsKey("F2L"))
                {
                    CALLAZA_p_Items["CALLAZA_LF2"].CALLAZA_p_SboStaticText.Caption = callaza_i_htParams["F2L"].ToString();
                    CALLAZA_p_Items["CALLAZA_LF2"].CALLAZA_p_SboItem.Visible = true;
                    CALLAZA_p_Items["CALLAZA_EF2"].CALLAZA_p_SboItem.Visible = true;
                    CALLAZA_p_Items["CALLAZA_EF2"].CALLAZA_p_ValueConverted = "";
                }
                if (callaza_i_htParams.ContainsKey("F3L"))
                {
                    CALLAZA_p_Items["CALLAZA_LF3"].CALLAZA_p_SboStaticText.Caption = callaza_i_htParams["F3L"].ToString();
                    CALLAZA_p_Items["CALLAZA_LF3"].CALLAZA_p_SboItem.Visible = true;
                    CALLAZA_p_Items["CALLAZA_EF3"].CALLAZA_p_SboItem.Visible = true;
                    CALLAZA_p_Items["CALLAZA_EF3"].CALLAZA_p_ValueConverted = "";
                }
                if (callaza_i_htParams.ContainsKey("F4L"))
                {
                    CALLAZA_p_Items["CALLAZA_LF4"].CALLAZA_p_SboStaticText.Caption = callaza_i_htParams["F4L"].ToString();
                    CALLAZA_p_Items["CALLAZA_LF4"].CALLAZA_p_SboItem.Visible = true;
                    CALLAZA_p_Items["CALLAZA_EF4"].CALLAZA_p_SboItem.Visible = true;
                    CALLAZA_p_Items["CALLAZA_EF4"].CALLAZA_p_ValueConverted = "";
                }

                // The form's first matrix is the result list, and its column-build state is reset
                // for this load.
                callaza_i_clsMatrix = CALLAZA_p_Matrixes[0];
                callaza_i_sboMatrix = callaza_i_clsMatrix.CALLAZA_p_SboMatrix;
                callaza_i_bMtxOK = false;

                // Puts the cursor into the first filter when that filter is shown.
                if (callaza_i_htParams.ContainsKey("F1L"))
                {
                    CALLAZA_p_Items["CALLAZA_EF1"].CALLAZA_p_SboItem.Click(BoCellClickType.ct_Regular);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}

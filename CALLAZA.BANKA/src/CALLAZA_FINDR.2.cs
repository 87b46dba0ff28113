/*
 * Runs a search popup for a parent form, driven by a parameter table from the caller. The table
 * holds the parent form, a key item, an item to click, up to four field labels and a SELECT text
 * with placeholders. On load, the form shows only the fields whose labels are given. Pressing
 * CALLAZA_BFIND fills the placeholders from those fields, runs the query and fills the matrix; the
 * first search that returns rows also builds the matrix columns and their user data sources.
 * Double-clicking a row reads its first column through S_CALLAZA_0, writes it into the parent's
 * key item and clicks the parent's click item. With a CALLAZA_FDFAKT caller, the form also updates
 * that form's selection, activation, cancel and unique-ID properties on load, select and close.
 */
using System;
using System.Collections;
using System.Data;

using CALLAZA.Base;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.Form;
using CALLAZA.Base.Application;

using SAPbouiCOM;



namespace CALLAZA.BANKA
{
    public partial class CALLAZA_FINDR : CALLAZA_Form
    {
        #region Constructors
        /// <summary>
        /// Builds the search popup for a caller form. Only a caller named CALLAZA_FDFAKT supplies
        /// the parameter table; with any other caller, or none, the table stays empty.
        /// </summary>
        public CALLAZA_FINDR(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
            : base((CALLAZA_AddOn)callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            //Settings
            callaza_i_sFormName = "CALLAZA_FINDR";
            callaza_i_sErrMsg = string.Empty;

            // These defaults stay in place for any caller other than CALLAZA_FDFAKT. With an empty
            // table, CALLAZA_m_LoadForm fails at the KEY lookup, because ToString is called on a
            // missing entry, and the exception is rethrown.
            callaza_i_htParams = new Hashtable();
            callaza_i_sParentKey = "";
            callaza_i_sParentClick = "";
            
            callaza_i_clsAddOn = callaza_a_clsAddOn;

            // When the caller is CALLAZA_FDFAKT, the parameters are its own table, not a copy, so
            // this form reads whatever that form has stored.
            if (CALLAZA_p_CallerForm != null)
            {
                // The caller is matched by its form name string, so a caller with any other name
                // leaves callaza_i_clsFDFAKT unassigned here and gets no flag updates later.
                switch (CALLAZA_p_CallerForm.CALLAZA_p_FormName)
                {
                    case "CALLAZA_FDFAKT":
                        callaza_i_clsFDFAKT = (CALLAZA_FDFAKT)CALLAZA_p_CallerForm;
                        callaza_i_htParams = callaza_i_clsFDFAKT.CALLAZA_p_ParamsFINDR;
                        break;

                }
            }
        }
        #endregion Contructors

        #region Properties
        public CALLAZA_AddOn CALLAZA_p_AddOn { get { return callaza_i_clsAddOn; } }
        public CALLAZA_Bussiness CALLAZA_p_Bussiness { get { return (CALLAZA_Bussiness)CALLAZA_p_AddOn.CALLAZA_p_Bussiness; } }
        #endregion Properties


        #region Event Functions
        /// <summary>
        /// The parameter table is read and the matrix references are set by CALLAZA_m_LoadForm, and
        /// only then does the base load run.
        /// </summary>
        protected override void CALLAZA_m_FormLoadEvent()
        {
            //1) load
            CALLAZA_m_LoadForm();

            //2) base
            base.CALLAZA_m_FormLoadEvent();
        }

        /// <summary>
        /// Turns a double-clicked matrix row into a lookup on the parent form. Nothing is sent back
        /// unless the row's first column has a value and a caller is still attached.
        /// </summary>
        protected override void CALLAZA_m_DOUBLE_CLICK_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            switch(pVal.ItemUID)
            {
                case "CALLAZA_MFIND":
                    // Rows of 0 or less, such as a click on the column titles, are ignored.
                    if(pVal.Row > 0)
                    {
                        //data z matrixu
                        callaza_i_sboMatrix.GetLineData(pVal.Row);

                        //overenie vyberu z matrixu
                        string callaza_l_sVal = CALLAZA_p_SboForm.DataSources.UserDataSources.Item("S_CALLAZA_0").ValueEx;

                        // An empty first column or a detached caller does nothing at all: the
                        // popup stays open and the parent is not touched.
                        if(callaza_l_sVal != "" && CALLAZA_p_CallerForm != null)
                        {
                            //nastavenie po select
                            switch (CALLAZA_p_CallerForm.CALLAZA_p_FormName)
                            {
                                //####################################################################################################################
                                case "CALLAZA_FDFAKT":
                                    // The selection flags move only when the caller has
                                    // FINDRActivated set. Otherwise the parent is still updated
                                    // below, but the caller's flags keep their values.
                                    if (callaza_i_clsFDFAKT.CALLAZA_p_FINDRActivated)
                                    {
                                        callaza_i_clsFDFAKT.CALLAZA_p_FINDRSelected = true;
                                        callaza_i_clsFDFAKT.CALLAZA_p_FINDRActivated = false;
                                    }
                                    break;

                            }//switch caller

                            //SetFocuse + MODE_FIND
                            callaza_i_sboParentForm.Select();

                            // Menu item 1281 is activated only when the parent is not already in
                            // find mode. A parent already in that mode keeps its current state
                            // before the key is written.
                            if (callaza_i_sboParentForm.Mode != BoFormMode.fm_FIND_MODE)
                            {
                                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.ActivateMenuItem("1281");
                            }

                            //hodnota do itemu FORM a odkaz na findr
                            CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(callaza_i_sboParentForm, callaza_i_sParentKey, callaza_l_sVal);
                            // The click runs after the key value is written, so whatever the
                            // parent does on that click sees the selected value.
                            callaza_i_sboParentForm.Items.Item(callaza_i_sParentClick).Click();

                        }//if vyber

                    }//if row

                    break;

            }//switch


            //base
            base.CALLAZA_m_DOUBLE_CLICK_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Runs the search for CALLAZA_BFIND. Exceptions anywhere in it, including a missing SELECT
        /// entry or a failing query, are shown in a message box, and the base handler still runs
        /// afterwards.
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // This records whether Freeze(true) actually ran, so the finally block unfreezes only
            // a form this handler froze. Presses of other items never freeze it.
            bool callaza_l_bFrozen = false;

            try
            {
                switch(pVal.ItemUID)
                {
                    case "CALLAZA_BFIND":
                        CALLAZA_p_SboForm.Freeze(true);
                        callaza_l_bFrozen = true;

                        //master matrix clear
                        callaza_i_clsMatrix.CALLAZA_m_Clear();

                        //parametre
                        string callaza_l_sQP;

                        // All four fields are read even when their labels were not supplied and
                        // the fields stay hidden. A hidden field then gives an empty value for its
                        // placeholder.
                        string callaza_l_sQF1 = CALLAZA_p_SboForm.DataSources.UserDataSources.Item("S_CALLAZA_F1").ValueEx;
                        string callaza_l_sQF2 = CALLAZA_p_SboForm.DataSources.UserDataSources.Item("S_CALLAZA_F2").ValueEx;
                        string callaza_l_sQF3 = CALLAZA_p_SboForm.DataSources.UserDataSources.Item("S_CALLAZA_F3").ValueEx;
                        string callaza_l_sQF4 = CALLAZA_p_SboForm.DataSources.UserDataSources.Item("S_CALLAZA_F4").ValueEx;

                        // The caller's SELECT text holds placeholders callaza_parameter1 to
                        // callaza_parameter4, which are replaced below. A table without "SELECT"
                        // makes this throw, and the catch block shows the error.
                        callaza_l_sQP = callaza_i_htParams["SELECT"].ToString();

                        // Only a leading star becomes the SQL wildcard: "*abc" becomes "%abc" and
                        // a lone "*" becomes "%". A star anywhere else, as in "ab*c", is passed on
                        // unchanged.
                        if (callaza_l_sQF1.StartsWith("*"))
                        {
                            if(callaza_l_sQF1.Length == 1)
                            {
                                callaza_l_sQF1 = "%";
                            }
                            else
                            {
                                callaza_l_sQF1 = "%" + callaza_l_sQF1.Substring(1);
                            }
                        }
                        if (callaza_l_sQF2.StartsWith("*"))
                        {
                            if(callaza_l_sQF2.Length == 1)
                            {
                                callaza_l_sQF2 = "%";
                            }
                            else
                            {
                                callaza_l_sQF2 = "%" + callaza_l_sQF2.Substring(1);
                            }
                        }
                        if (callaza_l_sQF3.StartsWith("*"))
                        {
                            if(callaza_l_sQF3.Length == 1)
                            {
                                callaza_l_sQF3 = "%";
                            }
                            else
                            {
                                callaza_l_sQF3 = "%" + callaza_l_sQF3.Substring(1);
                            }
                        }
                        if (callaza_l_sQF4.StartsWith("*"))
                        {
                            if (callaza_l_sQF4.Length == 1)
                            {
                                callaza_l_sQF4 = "%";
                            }
                            else
                            {
                                callaza_l_sQF4 = "%" + callaza_l_sQF4.Substring(1);
                            }
                        }
                       
                        // Each single quote is doubled before the value goes into the text, so
                        // O'Brien becomes O''Brien inside a quoted literal. String.Replace swaps
                        // every occurrence of a placeholder, not just the first.
                        callaza_l_sQP = callaza_l_sQP.Replace("callaza_parameter1", callaza_l_sQF1.Replace("'", "''"));
                        callaza_l_sQP = callaza_l_sQP.Replace("callaza_parameter2", callaza_l_sQF2.Replace("'", "''"));
                        callaza_l_sQP = callaza_l_sQP.Replace("callaza_parameter3", callaza_l_sQF3.Replace("'", "''"));
                        callaza_l_sQP = callaza_l_sQP.Replace("callaza_parameter4", callaza_l_sQF4.Replace("'", "''"));

                        //data
                        System.Data.DataTable callaza_l_clsDT = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_l_sQP);
                        // A null table and a table with zero rows both take the else branch, which
                        // shows a status-bar message and leaves the matrix cleared.
                        if (callaza_l_clsDT != null && callaza_l_clsDT.Rows.Count > 0)
                        {
                            // Starts at -1 so the first data column gets index 0, which matches
                            // S_CALLAZA_0. The double-click handler reads that data source as the
                            // selected key.
                            int callaza_l_iCnt = -1;
                            string callaza_l_sUDS;

                            //udrzuj master matrix sync s tabulkou
                            if (!callaza_i_bMtxOK)
                            {
                                // Columns are built only on the first search that returns rows
                                // after load. Later searches skip this block, reuse the existing
                                // columns and data sources, and only refill the rows.
                                string callaza_l_sItmUid;

                                string callaza_l_sValue = "";

                                // These hold the data source length and alignment chosen for the
                                // current column. They are reassigned on every pass of the type
                                // switch.
                                int callaza_l_iUDSLngh = 0;
                                bool callaza_l_bUDSRightJust = false;

                                // These stay null until the loop meets the ColumnTitle and
                                // ColumnType columns. Those columns must come before the data
                                // columns in the query result, or the earlier data columns fall
                                // back to default titles and types.
                                string[] callaza_l_arrValue = null;
                                string[] callaza_l_arrType = null;

                                //matrix
                                CALLAZA_ColumnsMtx callaza_l_clsColumns = callaza_i_clsMatrix.CALLAZA_p_ColumnsMtx;
                                CALLAZA_ColumnMtx callaza_l_clsColumn;
                                SAPbouiCOM.Columns callaza_l_sboCls = callaza_i_sboMatrix.Columns;
                                SAPbouiCOM.UserDataSource callaza_l_sboUds;

                                //column
                                BoDataType callaza_l_boDT;

                                // Each data column gets the next position number, while the
                                // ColumnTitle and ColumnType columns take none. That way, entry n
                                // of each semicolon list belongs to data column n.
                                foreach (System.Data.DataColumn callaza_l_clsRow in callaza_l_clsDT.Columns)
                                {
                                    //input
                                    callaza_l_sItmUid = callaza_l_clsRow.ColumnName;

                                    //ak startwith ColumnTitle
                                    if (callaza_l_sItmUid.StartsWith("ColumnTitle"))
                                    {
                                        //Lng? 
                                        if (callaza_l_sItmUid.EndsWith(CALLAZA_p_AddOn.CALLAZA_p_MessagesLng))
                                        {
                                            // Only the title column whose name ends with the
                                            // add-on's message language is used, and only its
                                            // first-row value. For example, with the language EN,
                                            // ColumnTitleEN holding "Code;Name" gives the titles
                                            // "Code" and "Name".
                                            callaza_l_arrValue = callaza_l_clsDT.Rows[0][callaza_l_clsRow].ToString().Split(';');
                                        }
                                    }
                                    else if (callaza_l_sItmUid == "ColumnType")
                                    {
                                            //column type: string
                                            callaza_l_arrType = callaza_l_clsDT.Rows[0][callaza_l_clsRow].ToString().Split(';');
                                    }
                                    else
                                    {
                                        //column counter (od 0)
                                        callaza_l_iCnt++;

                                        //column uds type, length  (a aj pripadny item string)
                                        callaza_l_sUDS = "S_CALLAZA_" + callaza_l_iCnt.ToString();

                                        // The type comes from the data column's position in the
                                        // ColumnType list. For example,
                                        // "dt_SHORT_TEXT;dt_DATE;dt_SUM" gives column 0 short text
                                        // of length 100, column 1 a date of length 20, and column
                                        // 2 a sum of length 10, right-justified. A list shorter
                                        // than the column count falls through to the short-text
                                        // default.
                                        if (callaza_l_arrType != null && callaza_l_arrType.Length >= (callaza_l_iCnt + 1) )
                                        {
                                            callaza_l_sValue = callaza_l_arrType[callaza_l_iCnt].Trim();

                                            switch (callaza_l_sValue)
                                            {
                                                case "dt_DATE":
                                                    callaza_l_boDT = BoDataType.dt_DATE;
                                                    callaza_l_iUDSLngh = 20;
                                                    callaza_l_bUDSRightJust = false;
                                                    break;
                                                case "dt_PRICE":
                                                    callaza_l_boDT = BoDataType.dt_PRICE;
                                                    callaza_l_iUDSLngh = 10;
                                                    callaza_l_bUDSRightJust = true;
                                                    break;
                                                case "dt_QUANTITY":
                                                    callaza_l_boDT = BoDataType.dt_QUANTITY;
                                                    callaza_l_iUDSLngh = 10;
                                                    callaza_l_bUDSRightJust = true;
                                                    break;
                                                case "dt_SUM":
                                                    callaza_l_boDT = BoDataType.dt_SUM;
                                                    callaza_l_iUDSLngh = 10;
                                                    callaza_l_bUDSRightJust = true;
                                                    break;
                                                case "dt_MEASURE":
                                                    callaza_l_boDT = BoDataType.dt_MEASURE;
                                                    callaza_l_iUDSLngh = 10;
                                                    callaza_l_bUDSRightJust = true;
                                                    break;
                                                case "dt_PERCENT":
                                                    callaza_l_boDT = BoDataType.dt_PERCENT;
                                                    callaza_l_iUDSLngh = 10;
                                                    callaza_l_bUDSRightJust = true;
                                                    break;
                                                case "dt_RATE":
                                                    callaza_l_boDT = BoDataType.dt_RATE;
                                                    callaza_l_iUDSLngh = 10;
                                                    callaza_l_bUDSRightJust = true;
                                                    break;
                                                case "dt_SHORT_NUMBER":
                                                    callaza_l_boDT = BoDataType.dt_SHORT_NUMBER;
                                                    callaza_l_iUDSLngh = 6;
                                                    callaza_l_bUDSRightJust = false;
                                                    break;
                                                case "dt_LONG_NUMBER":
                                                    callaza_l_boDT = BoDataType.dt_LONG_NUMBER;
                                                    callaza_l_iUDSLngh = 100;
                                                    callaza_l_bUDSRightJust = false;
                                                    break;
                                                case "dt_LONG_TEXT":
                                                    callaza_l_boDT = BoDataType.dt_LONG_TEXT;
                                                    callaza_l_iUDSLngh = 254;
                                                    callaza_l_bUDSRightJust = false;
                                                    break;
                                                // An unknown type name, including one with different
                                                // case, is treated like a missing one: short text,
                                                // length 100, left-justified.
                                                default:
                                                    callaza_l_boDT = BoDataType.dt_SHORT_TEXT;
                                                    callaza_l_iUDSLngh = 100;
                                                    callaza_l_bUDSRightJust = false;
                                                    break;
                                            }

                                        }
                                        else
                                        {
                                            callaza_l_boDT = BoDataType.dt_SHORT_TEXT;
                                            callaza_l_iUDSLngh = 100;
                                            callaza_l_bUDSRightJust = false;
                                        }


                                        //column title
                                        if (callaza_l_arrValue != null && callaza_l_arrValue.Length >= (callaza_l_iCnt + 1))
                                        {
                                            //column title
                                            if (callaza_l_arrValue[callaza_l_iCnt].Trim() != "")
                                            {
                                                // A blank title entry, a missing entry or a missing
                                                // title column all fall back to the query column
                                                // name as the caption.
                                                callaza_l_sValue = callaza_l_arrValue[callaza_l_iCnt].Trim();
                                            }
                                            else
                                            {
                                                callaza_l_sValue = callaza_l_sItmUid;
                                            }
                                        }
                                        else
                                        {
                                            callaza_l_sValue = callaza_l_sItmUid;
                                        }

                                        //Column define
                                        callaza_l_sboUds = CALLAZA_p_SboForm.DataSources.UserDataSources.Add(callaza_l_sUDS, callaza_l_boDT, callaza_l_iUDSLngh);
                                        // The grid column ID and the data source name differ: the
                                        // column uses the query column name, while the data source
                                        // uses the position-based S_CALLAZA_n name.
                                        callaza_l_sboCls.Add(callaza_l_sItmUid, BoFormItemTypes.it_EDIT);
                                        SAPbouiCOM.Column callaza_l_clsC = callaza_l_sboCls.Item(callaza_l_sItmUid);
                                        // This binding is what lets GetLineData in the
                                        // double-click handler read a row's values back through
                                        // the S_CALLAZA_n names.
                                        callaza_l_clsC.DataBind.SetBound(true, "", callaza_l_sUDS);
                                        callaza_l_clsC.TitleObject.Caption = callaza_l_sValue;
                                        callaza_l_clsC.RightJustified = callaza_l_bUDSRightJust;

                                        // The wrapper column keeps both the grid column and its
                                        // data source, and it is registered in the matrix
                                        // wrapper's column collection.
                                        callaza_l_clsColumn = new CALLAZA_ColumnMtx(callaza_l_sItmUid, callaza_l_clsColumns);
                                        callaza_l_clsColumn.CALLAZA_p_SboColumn = callaza_l_sboCls.Item(callaza_l_sItmUid);
                                        callaza_l_clsColumn.CALLAZA_p_SboUserDataSource = callaza_l_sboUds;

                                        //Add
                                        callaza_l_clsColumns.CALLAZA_m_Add(callaza_l_clsColumn);
                                    }

                                }//foreach

                                // Setting this flag makes every later search skip column building
                                // until the form is loaded again, since CALLAZA_m_LoadForm resets
                                // it.
                                callaza_i_bMtxOK = true;

                            }//if matrix sync

                                //Odstranenie niepotrebnych stlpcoov
                                //ColumnTitle
                                if (callaza_l_clsDT.Columns.Contains("ColumnTitleSK"))
                                {
                                    // The title and type helper columns are removed on every
                                    // search before the rows are copied into the matrix. Only
                                    // these seven names are removed, so a ColumnTitle column with
                                    // any other suffix stays in the table.
                                    callaza_l_clsDT.Columns.Remove("ColumnTitleSK");
                                }

                                if (callaza_l_clsDT.Columns.Contains("ColumnTitleCZ"))
                                {
                                    callaza_l_clsDT.Columns.Remove("ColumnTitleCZ");
                                }

                                if (callaza_l_clsDT.Columns.Contains("ColumnTitleEN"))
                                {
                                    callaza_l_clsDT.Columns.Remove("ColumnTitleEN");
                                }

                                //ColumnType
                                if (callaza_l_clsDT.Columns.Contains("ColumnTypeSK"))
                                {
                                    callaza_l_clsDT.Columns.Remove("ColumnTypeSK");
                                }

                                if (callaza_l_clsDT.Columns.Contains("ColumnTypeCZ"))
                                {
                                    callaza_l_clsDT.Columns.Remove("ColumnTypeCZ");
                                }

                                if (callaza_l_clsDT.Columns.Contains("ColumnTypeEN"))
                                {
                                    callaza_l_clsDT.Columns.Remove("ColumnTypeEN");
                                }

                                if (callaza_l_clsDT.Columns.Contains("ColumnType"))
                                {
                                    callaza_l_clsDT.Columns.Remove("ColumnType");
                                }

                            // The rows are copied only after the helper columns are gone, so the
                            // matrix receives the data columns alone.
                            callaza_i_clsMatrix.CALLAZA_m_SetMatrixFromDataTable(callaza_l_clsDT, true);

                            callaza_i_sboMatrix.AutoResizeColumns();

                        }//if nema data
                        else
                        {
                            // The %par1% marker in the message text is replaced by the parent
                            // form's title.
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_01");
                            callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", callaza_i_sboParentForm.Title);

                            CALLAZA_p_SboApplication.SetStatusBarMessage(callaza_i_sErrMsg, BoMessageTime.bmt_Short, true);
                        }
                        
                        break;
                }
            }
            catch (Exception ex)
            {
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message);
            }
            finally
            {
                // Unfreezing runs in finally, so the form is released even when the query or the
                // column building throws.
                if (callaza_l_bFrozen)
                {
                    CALLAZA_p_SboForm.Freeze(false);
                }
            }
            

            //base
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        /// <summary>
        /// This resets the CALLAZA_FDFAKT state on any close with that caller attached.
        /// FINDRCanceled becomes true even after a row was chosen, while FINDRSelected keeps the
        /// value the double-click set.
        /// </summary>
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            if (CALLAZA_p_CallerForm != null)
            {
                switch (CALLAZA_p_CallerForm.CALLAZA_p_FormName)
                {
                    case "CALLAZA_FDFAKT":
                        callaza_i_clsFDFAKT.CALLAZA_p_FINDRInit = false;
                        callaza_i_clsFDFAKT.CALLAZA_p_FINDRCanceled = true;
                        callaza_i_clsFDFAKT.CALLAZA_p_FINDRActivated = false;
                        callaza_i_clsFDFAKT.CALLAZA_p_FINDRFormUID = "";

                        // The caller reference is dropped, so no later event on this form updates
                        // the caller.
                        CALLAZA_p_CallerForm = null;
                        break;
                }
            }

            base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        #endregion Event Functions

        
        #region Private Functions
        /// <summary>
        /// Reads FORM, KEY and CLICK from the parameter table, shows the fields that have labels,
        /// and prepares the matrix. It must run before any search or double-click, because both use
        /// the fields set here.
        /// </summary>
        private void CALLAZA_m_LoadForm()
        {
            try
            {
                //formu switch toolbar
                CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

                //naplnenie parent form,key,click
                callaza_i_sboParentForm = (SAPbouiCOM.Form)callaza_i_htParams["FORM"];
                // KEY and CLICK are required: a missing entry makes ToString throw, and the
                // exception is rethrown to the load event.
                callaza_i_sParentKey = callaza_i_htParams["KEY"].ToString();
                callaza_i_sParentClick = callaza_i_htParams["CLICK"].ToString();

                //form title
                CALLAZA_p_SboForm.Title = CALLAZA_p_SboForm.Title + " " + callaza_i_sboParentForm.Title;

                //nastav uid do fdfakt
                if (callaza_i_clsFDFAKT != null)
                {
                    // The caller is given this form's unique ID, which the close handler clears
                    // again.
                    callaza_i_clsFDFAKT.CALLAZA_p_FINDRFormUID = CALLAZA_p_SboForm.UniqueID;
                }                

                //populate edit items
                if (callaza_i_htParams.ContainsKey("F1L"))
                {
                    // Each field pair becomes visible only when its label key F1L to F4L is
                    // present, and its edit value is reset to empty.
                    CALLAZA_p_Items.get_Item("CALLAZA_LF1").CALLAZA_p_SboStaticText.Caption = callaza_i_htParams["F1L"].ToString();
                    CALLAZA_p_Items.get_Item("CALLAZA_LF1").CALLAZA_p_SboItem.Visible = true;
                    CALLAZA_p_Items.get_Item("CALLAZA_EF1").CALLAZA_p_SboItem.Visible = true;
                    CALLAZA_p_Items.get_Item("CALLAZA_EF1").CALLAZA_p_ValueConverted = "";
                }
                if (callaza_i_htParams.ContainsKey("F2L"))
                {
                    CALLAZA_p_Items.get_Item("CALLAZA_LF2").CALLAZA_p_SboStaticText.Caption = callaza_i_htParams["F2L"].ToString();
                    CALLAZA_p_Items.get_Item("CALLAZA_LF2").CALLAZA_p_SboItem.Visible = true;
                    CALLAZA_p_Items.get_Item("CALLAZA_EF2").CALLAZA_p_SboItem.Visible = true;
                    CALLAZA_p_Items.get_Item("CALLAZA_EF2").CALLAZA_p_ValueConverted = "";
                }
                if (callaza_i_htParams.ContainsKey("F3L"))
                {
                    CALLAZA_p_Items.get_Item("CALLAZA_LF3").CALLAZA_p_SboStaticText.Caption = callaza_i_htParams["F3L"].ToString();
                    CALLAZA_p_Items.get_Item("CALLAZA_LF3").CALLAZA_p_SboItem.Visible = true;
                    CALLAZA_p_Items.get_Item("CALLAZA_EF3").CALLAZA_p_SboItem.Visible = true;
                    CALLAZA_p_Items.get_Item("CALLAZA_EF3").CALLAZA_p_ValueConverted = "";
                }
                if (callaza_i_htParams.ContainsKey("F4L"))
                {
                    CALLAZA_p_Items.get_Item("CALLAZA_LF4").CALLAZA_p_SboStaticText.Caption = callaza_i_htParams["F4L"].ToString();
                    CALLAZA_p_Items.get_Item("CALLAZA_LF4").CALLAZA_p_SboItem.Visible = true;
                    CALLAZA_p_Items.get_Item("CALLAZA_EF4").CALLAZA_p_SboItem.Visible = true;
                    CALLAZA_p_Items.get_Item("CALLAZA_EF4").CALLAZA_p_ValueConverted = "";
                }

                //master matrix
                callaza_i_clsMatrix = CALLAZA_p_Matrixes.get_Item(0);
                // The first matrix on the form serves as the result grid. Clearing, column
                // building and row filling all go through this wrapper and its SAP matrix.
                callaza_i_sboMatrix = callaza_i_clsMatrix.CALLAZA_p_SboMatrix;


                //sync bool
                callaza_i_bMtxOK = false;

                //focus
                if (callaza_i_htParams.ContainsKey("F1L"))
                {
                    // Focus moves to the first field only when its label was supplied, because a
                    // hidden item cannot take the click.
                    CALLAZA_p_Items.get_Item("CALLAZA_EF1").CALLAZA_p_SboItem.Click();
                }                
            }
            catch(Exception ex)
            {
                throw ex;
            }
        }

        #endregion Private Functions
    }
}

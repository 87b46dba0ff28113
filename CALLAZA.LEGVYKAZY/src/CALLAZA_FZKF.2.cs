/*
 * Shows the results of a pair of SQL queries in a grid, for the CALLAZA_p_DatumOd,
 * CALLAZA_p_DatumDo and CALLAZA_p_Pobocky values of the CALLAZA_FVKF form that opened it. The
 * constructor reads six SQL texts from the add-on's SQL file. The form-load event picks the set
 * for mode D or O and fills in the parent's values. CALLAZA_m_LoadForm then adds a timestamp and
 * fills the grid through m_RefreshGrid, which maps column uids to aliases with m_GridSettingBefore
 * and applies column settings with m_GridSettingAfter. Two sorted copies of the loaded rows follow
 * the grid's sort order, so a pressed link can read the right row's object type. On close, a third
 * query built with the same timestamp runs and the copies are disposed.
 */
using System;
using System.Collections;
using System.Data;

using SAPbouiCOM;
using CALLAZA.Base;

namespace CALLAZA.LEGVYKAZY
{
    public partial class CALLAZA_FZKF : CALLAZA.Base.Form.CALLAZA_Form
    {
        /// Constructors
        public CALLAZA_FZKF(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            // The form name is fixed here, so every lookup by form name (language texts, settings
            // file) uses "CALLAZA_FZKF" whatever name the caller passed.
            callaza_i_sFormName = "CALLAZA_FZKF";

            // Every text field starts empty. If the mode is neither D nor O, the Replace calls in
            // CALLAZA_m_FormLoadEvent then work on an empty string rather than on null.
            callaza_i_sErrMsg = string.Empty;
            _i_sFormMode = "";
            _i_sEditTextColumn = "";
            _i_sColObjectType = "";
            _i_sColObjectTypeAlias = "";
            _i_sGridSortColumn = "";
            // True means _i_dtDataTableSort0 holds the order the grid currently shows.
            // CALLAZA_m_HandleSort reads from that buffer, and CALLAZA_m_HandleMATRIX_LINK_PRESSED
            // reads the clicked row from it.
            _i_bSort0 = true;
            callaza_i_sCasovaZnacka = "";
            _i_sSelectExec = "";
            _i_sSelectDelete = "";
            _i_sSelect = "";
            _i_sSelectExecKnihaDF = "";
            _i_sSelectExecKnihaOF = "";
            _i_sSelectKnihaDF = "";
            _i_sSelectKnihaOF = "";
            _i_sSelectDeleteKnihaDF = "";
            _i_sSelectDeleteKnihaOF = "";

            // The parent is accepted only when its full type name matches exactly. For any other
            // parent, callaza_i_clsFVKF stays unset and the parent-dependent steps in
            // CALLAZA_m_FormLoadEvent throw into its empty catch.
            callaza_i_clsAddOn = callaza_a_clsAddOn;
            // Ak bol volany z ineho formulara
            if (CALLAZA_p_ParentObject != null && CALLAZA_p_ParentObject.GetType().FullName == "CALLAZA.LEGVYKAZY.CALLAZA_FVKF")
            {
                // The mode comes only from the parent. Only the values D and O lead
                // CALLAZA_m_FormLoadEvent to pick a grid and a set of queries.
                callaza_i_clsFVKF = (CALLAZA_FVKF)CALLAZA_p_ParentObject;
                _i_sFormMode = callaza_i_clsFVKF.CALLAZA_p_FormMode;
            }

            // Six texts are read by index from the same SQL file. Indexes 1, 3 and 5 serve mode D,
            // and 2, 4 and 6 serve mode O. For each mode they are the exec query that checks the
            // load, the grid select and the query run on close. CALLAZA_m_FormLoadEvent copies one
            // set into _i_sSelectExec, _i_sSelect and _i_sSelectDelete.
            _i_sSelectExecKnihaDF = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 1);
            _i_sSelectExecKnihaOF = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 2);
            _i_sSelectKnihaDF = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 3);
            _i_sSelectKnihaOF = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 4);
            _i_sSelectDeleteKnihaDF = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 5);
            _i_sSelectDeleteKnihaOF = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 6);
        }

        /// Properties
        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get
            {
                return callaza_i_clsAddOn;
            }
        }
        /// <summary>
        /// Reads the business object through the add-on on every access rather than keeping its own
        /// reference.
        /// </summary>
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get
            {
                return CALLAZA_p_AddOn.CALLAZA_p_Bussiness;
            }
        }

        /// SBO Event Functions
        protected override void CALLAZA_m_FormLoadEvent()
        {
            try
            {
                string callaza_l_sTitle = "";

                switch (_i_sFormMode)
                {
                    case "D":
                        // The title is a language text plus the parent's CALLAZA_EDF and
                        // CALLAZA_EDT item values joined by " - ". For example, the values A and B
                        // give the text followed by "A - B".
                        callaza_l_sTitle = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(
                            callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_FormLoadEvent_01");

                        callaza_l_sTitle = callaza_l_sTitle + callaza_i_clsFVKF.CALLAZA_p_Items["CALLAZA_EDF"].CALLAZA_p_Value + " - "
                            + callaza_i_clsFVKF.CALLAZA_p_Items["CALLAZA_EDT"].CALLAZA_p_Value;

                        // The branch suffix is added only when the parent's CALLAZA_p_Pobocky is
                        // non-empty. The value it appends is CALLAZA_p_Pobocka, not
                        // CALLAZA_p_Pobocky.
                        if (callaza_i_clsFVKF.CALLAZA_p_Pobocky != "")
                        {
                            callaza_l_sTitle = callaza_l_sTitle
                              + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_FormLoadEvent_03")
                              + callaza_i_clsFVKF.CALLAZA_p_Pobocka;
                        }

                        CALLAZA_p_SboForm.Title = callaza_l_sTitle;
                        // Pane 1 goes with book D. CALLAZA_m_LoadForm later uses the pane level,
                        // not the mode, to pick the object type column and the link columns, so
                        // the two must stay in step.
                        CALLAZA_p_SboForm.PaneLevel = 1;
                        /// Grid Name
                        _i_sGrid = "CALLAZA_GDF";
                        // Points the form's settings at the grid that this mode shows.
                        CALLAZA_p_SboForm.Settings.MatrixUID = _i_sGrid;
                        /// SQL Select
                        _i_sSelectExec = _i_sSelectExecKnihaDF;
                        _i_sSelect = _i_sSelectKnihaDF;
                        _i_sSelectDelete = _i_sSelectDeleteKnihaDF;
                        break;
                    // Same steps as mode D, but with language text _02, pane 2, grid CALLAZA_GOF
                    // and the queries read with indexes 2, 4 and 6.
                    case "O":
                        callaza_l_sTitle = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(
                            callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_FormLoadEvent_02");

                        callaza_l_sTitle = callaza_l_sTitle + callaza_i_clsFVKF.CALLAZA_p_Items["CALLAZA_EDF"].CALLAZA_p_Value + " - "
                            + callaza_i_clsFVKF.CALLAZA_p_Items["CALLAZA_EDT"].CALLAZA_p_Value;

                        if (callaza_i_clsFVKF.CALLAZA_p_Pobocky != "")
                        {
                            callaza_l_sTitle = callaza_l_sTitle 
                              + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_FormLoadEvent_03")
                              + callaza_i_clsFVKF.CALLAZA_p_Pobocka;
                        }

                        CALLAZA_p_SboForm.Title = callaza_l_sTitle;
                        CALLAZA_p_SboForm.PaneLevel = 2;
                        /// Grid Name
                        _i_sGrid = "CALLAZA_GOF";
                        CALLAZA_p_SboForm.Settings.MatrixUID = _i_sGrid;
                        /// SQL Select
                        _i_sSelectExec = _i_sSelectExecKnihaOF;
                        _i_sSelect = _i_sSelectKnihaOF;
                        _i_sSelectDelete = _i_sSelectDeleteKnihaOF;
                        break;
                    default:
                        break;
                }

                // The date and branch values are pasted in as text. The timestamp placeholder
                // callaza_Znacka is filled later in CALLAZA_m_LoadForm, after it has been
                // obtained.
                _i_sSelectExec = _i_sSelectExec.Replace("callaza_paramDenOd", callaza_i_clsFVKF.CALLAZA_p_DatumOd);
                // Only the exec query receives these three parameters. The grid select and the
                // close-time query are changed later, and only by the timestamp.
                _i_sSelectExec = _i_sSelectExec.Replace("callaza_paramDenDo", callaza_i_clsFVKF.CALLAZA_p_DatumDo);
                _i_sSelectExec = _i_sSelectExec.Replace("callaza_paramPobocka", callaza_i_clsFVKF.CALLAZA_p_Pobocky);

                // The SBO data table is added under the same uid as the grid. m_RefreshGrid fills
                // it through _i_sboDataTable.
                _i_sboGrid = (Grid)CALLAZA_p_SboForm.Items.Item(_i_sGrid).Specific;
                _i_sboDataTable = CALLAZA_p_SboForm.DataSources.DataTables.Add(_i_sGrid);

                // Any exception from the load, including one from a parent that was not accepted,
                // ends in the empty catch below. The user then sees no message from this method.
                CALLAZA_m_LoadForm();
            }
            catch
            { }

            // The base load handler runs even when the steps above failed.
            base.CALLAZA_m_FormLoadEvent();
        }
        /// SBO Item Event Functions
        protected override void CALLAZA_m_MATRIX_LINK_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Runs in the before-action phase, so the linked object type for the clicked row is
            // set before the link is followed.
            CALLAZA_m_HandleMATRIX_LINK_PRESSED(pVal);
            base.CALLAZA_m_MATRIX_LINK_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }
        /// SBO Form Event Functions
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Runs the close-time query before the tables are disposed. Its result is not used.
            // The query carries the same timestamp that CALLAZA_m_LoadForm put into the load
            // queries.
            CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(_i_sSelectDelete);
            if (_i_dtDataTable != null)
            {
                _i_dtDataTable.Dispose();
            }
            if (_i_dtDataTableSort0 != null)
            {
                _i_dtDataTableSort0.Dispose();
            }
            if (_i_dtDataTableSort1 != null)
            {
                _i_dtDataTableSort1.Dispose();
            }
            base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        protected override void CALLAZA_m_GRID_SORT_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // BubbleEvent is not changed before the check below, so the base handler runs after
            // every sort, even after an error has been shown.
            BubbleEvent = true;

            try
            {
                // False marks a sort from the user. It toggles or resets the direction and
                // rebuilds the other sort buffer, instead of initialising both buffers as on load.
                CALLAZA_m_HandleSort(pVal.ColUID, false);
            }
            catch (Exception e)
            {
                this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(e.Message);
            }

            if (BubbleEvent)
            {
               base.CALLAZA_m_GRID_SORT_BeforeActionFALSE(ref pVal, out BubbleEvent);
            }
         }

        /// Base process functions
        private void CALLAZA_m_LoadForm()
        {
            bool callaza_l_bFreezed = false;

            try
            {
                // Must be set before m_RefreshGrid. m_GridSettingBefore compares each mapped uid
                // with this value to capture _i_sColObjectTypeAlias, which the link handler uses
                // before the first sort.
                _i_sColObjectType = CALLAZA_p_SboForm.PaneLevel == 1 ? "S_CALLAZA_DOBJT" : "S_CALLAZA_OBJT";

                // One timestamp is put into all three texts. The close-time query therefore uses
                // the same value as the load. This must happen before m_RefreshGrid, which reads
                // _i_sSelect and _i_sSelectExec.
                CALLAZA_p_Bussiness.CALLAZA_m_ZistiCasovuZnacku(ref callaza_i_sCasovaZnacka);
                _i_sSelectExec = _i_sSelectExec.Replace("callaza_Znacka", callaza_i_sCasovaZnacka);
                _i_sSelect = _i_sSelect.Replace("callaza_Znacka", callaza_i_sCasovaZnacka);
                _i_sSelectDelete = _i_sSelectDelete.Replace("callaza_Znacka", callaza_i_sCasovaZnacka);

                CALLAZA_p_SboForm.Freeze(true);
                // The flag lets the finally block unfreeze only when the freeze above was reached.
                callaza_l_bFreezed = true;

                // Mapping index 1 selects which column mapping of this grid is read from the
                // form's settings file.
                m_RefreshGrid(CALLAZA_p_SboForm, _i_sGrid, 1,
                              ref _i_sboDataTable, ref _i_dtDataTable,
                              ref _i_htGridMapping, ref _i_drcGridParam);

                // Must follow m_RefreshGrid, because it copies _i_dtDataTable, which that call
                // builds, into the sort buffers.
                CALLAZA_m_HandleSort("", true);

                switch (CALLAZA_p_SboForm.PaneLevel)
                {
                    case 1:
                        // Columns are looked up by the alias stored under a fixed uid. If the
                        // mapping lacks that uid, the Hashtable returns null and ToString throws.
                        // The exception then travels through the rethrow to the load's empty
                        // catch.
                        _i_sEditTextColumn = _i_htGridMapping["S_CALLAZA_DDOCE"].ToString(); /// Cislo dokladu
                        _i_sboETC = (EditTextColumn)_i_sboGrid.Columns.Item(_i_sEditTextColumn);
                        _i_sboETC.LinkedObjectType = "18";
                        _i_sboETCCCode = (EditTextColumn)_i_sboGrid.Columns.Item(_i_htGridMapping["S_CALLAZA_DCCODE"].ToString()); /// Cislo BP
                        _i_sboETCCCode.LinkedObjectType = "2";

                        break;
                    case 2:
                        // Pane 2 uses the uids without the D prefix, matching the object type
                        // column chosen for it above.
                        _i_sEditTextColumn = _i_htGridMapping["S_CALLAZA_DOCE"].ToString(); /// Cislo dokladu
                        _i_sboETC = (EditTextColumn)_i_sboGrid.Columns.Item(_i_sEditTextColumn);
                        _i_sboETC.LinkedObjectType = "13";
                        _i_sboETCCCode = (EditTextColumn)_i_sboGrid.Columns.Item(_i_htGridMapping["S_CALLAZA_CCODE"].ToString()); /// Cislo BP
                        _i_sboETCCCode.LinkedObjectType = "2";
                        break;
                }

                // Sets the form to OK mode only after the grid and the link columns are ready.
                CALLAZA_m_ModeOk();
            }
            catch (Exception err)
            {
                // Rethrowing sends the error to the empty catch in CALLAZA_m_FormLoadEvent, so the
                // user sees no message from here.
                throw err;
            }
            finally
            {
                // Update after unfreezing redraws the form, whether or not the load succeeded.
                if (callaza_l_bFreezed)
                {
                    CALLAZA_p_SboForm.Freeze(false);
                    CALLAZA_p_SboForm.Update();
                }

                // The status bar text is cleared on both success and failure.
                this.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }
        /// <summary>
        /// Reads the grid layout for one grid and one mapping index from the form's settings file.
        /// It replaces each column uid in callaza_a_sSelect with its alias, hands back the column
        /// rows through callaza_a_drcGridParam, and returns a uid-to-alias map. The map is empty if
        /// the file, the grid or the index is not found.
        /// </summary>
        public Hashtable m_GridSettingBefore(string callaza_a_sXmlFilePath, Form callaza_a_sboForm, string callaza_a_sGrid, int callaza_a_iIndex,
                                             ref string callaza_a_sSelect, ref System.Data.DataRow[] callaza_a_drcGridParam)
        {
            System.Data.DataSet callaza_l_dsDataset = new System.Data.DataSet();
            Hashtable callaza_l_htGridMapping = new Hashtable();

            try
            {
                // A missing or unreadable file throws here and is reported by the outer catch with
                // message _01 and the file path.
                callaza_l_dsDataset.ReadXml(callaza_a_sXmlFilePath);

                try
                {
                    bool callaza_l_bb = false;
                    string callaza_l_sColumnUid;
                    string callaza_l_sColumnAlias;
                    // The grid uid is pasted into the filter text. If the item_grid table is
                    // absent, the null reference is caught by the inner catch and reported as
                    // message _02.
                    System.Data.DataRow[] callaza_l_drcGrid = callaza_l_dsDataset.Tables["item_grid"].Select("uid='" + callaza_a_sGrid + "'");
                    System.Data.DataRow[] callaza_l_drGridMapping = null;

                    if (callaza_l_drcGrid.Length > 0)
                    {
                        System.Data.DataRow[] callaza_l_drcMapping = callaza_l_drcGrid[0].GetChildRows("item_grid_mapping_grid");
                        if (callaza_l_drcMapping.Length > 0)
                        {
                            foreach (System.Data.DataRow callaza_l_item in callaza_l_drcMapping)
                            {
                                // Mapping uids are compared as text. For example, index 1 matches
                                // a mapping whose uid is "1", and only the first such mapping is
                                // used.
                                if (callaza_l_item["uid"].ToString() == callaza_a_iIndex.ToString())
                                {
                                    callaza_l_drGridMapping = callaza_l_item.GetChildRows("mapping_grid_gridcolumn");
                                    foreach (System.Data.DataRow callaza_l_item2 in callaza_l_drGridMapping)
                                    {
                                        callaza_l_sColumnUid = callaza_l_item2["uid"].ToString().Trim();
                                        callaza_l_sColumnAlias = callaza_l_item2["alias"].ToString().Trim();

                                        // An alias longer than 20 characters is cut to its first
                                        // 20 and written back to the row. m_GridSettingAfter then
                                        // addresses the same column name that the SQL uses. For
                                        // example, a 25-character alias keeps characters 1 to 20.
                                        if (callaza_l_sColumnAlias.Length > 20)
                                        {
                                            callaza_l_sColumnAlias = callaza_l_sColumnAlias.Substring(0, 20);
                                            callaza_l_item2["alias"]= callaza_l_sColumnAlias;
                                        }

                                        // The "#" uid is neither replaced in the SQL nor added to
                                        // the map. Its row still stays in the returned rows.
                                        if (callaza_l_sColumnUid != "#")
                                        {
                                            // Plain text replace: every occurrence of the uid in
                                            // the SQL becomes the alias, including occurrences
                                            // inside longer words. For example, "select U1 from T"
                                            // with uid U1 and alias X becomes "select X from T".
                                            callaza_a_sSelect = callaza_a_sSelect.Replace(callaza_l_sColumnUid, callaza_l_sColumnAlias);
                                            // Hashtable.Add throws on a duplicate uid. The inner
                                            // catch then shows message _02. The map keeps the
                                            // columns added so far, and callaza_a_drcGridParam is
                                            // left unchanged.
                                            callaza_l_htGridMapping.Add(callaza_l_sColumnUid, callaza_l_sColumnAlias);
                                        }

                                        if (callaza_l_sColumnUid == _i_sColObjectType)
                                        {
                                            _i_sColObjectTypeAlias = callaza_l_sColumnAlias;
                                        }
                                    }

                                    callaza_a_drcGridParam = callaza_l_drGridMapping;
                                    callaza_l_bb = true;
                                    break;
                                }
                            }
                        }
                    }

                    // Reached without an exception when the grid or the mapping index is missing.
                    // The map is then returned empty.
                    if (!callaza_l_bb)
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(
                            callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "m_GridSettingBefore_02");
                        callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", callaza_a_sGrid.ToString());
                        this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                    }
                }
                catch
                {
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(
                        callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "m_GridSettingBefore_02");
                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", callaza_a_sGrid.ToString());
                    this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                }
            }
            catch
            {
                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(
                    callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "m_GridSettingBefore_01");
                callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", callaza_a_sXmlFilePath);
                this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
            }
            finally
            {
                // The returned DataRow array still refers to rows of this disposed DataSet.
                // m_GridSettingAfter reads their values afterwards.
                if (callaza_l_dsDataset != null)
                {
                    callaza_l_dsDataset.Dispose();
                }
            }

            return callaza_l_htGridMapping;
        }
        public void m_GridSettingAfter(Form callaza_a_sboForm, string callaza_a_sGrid, System.Data.DataRow[] callaza_a_drcGridParam)
        {
            try
            {
                Grid callaza_l_sboGrid = (Grid)callaza_a_sboForm.Items.Item(callaza_a_sGrid).Specific;

                // A null array throws here and is reported as message _01. An empty array changes
                // nothing.
                if (callaza_a_drcGridParam.Length > 0)
                {
                    string callaza_l_sAlias;
                    string callaza_l_sColumnType;
                    string callaza_l_sWidth;
                    string callaza_l_sEditable;
                    string callaza_l_sVisible;
                    string callaza_l_sSortable;
                    string callaza_l_sRightJustified;
                    string callaza_l_sAffectsFormMode;
                    string callaza_l_sColor;

                    foreach (System.Data.DataRow callaza_l_item in callaza_a_drcGridParam)
                    {
                        // Columns are addressed by alias, which matches the grid's column names
                        // because the select ran with uids replaced by these aliases.
                        callaza_l_sAlias = callaza_l_item["alias"].ToString();
                        callaza_l_sColumnType = callaza_l_item["columntype"].ToString();
                        callaza_l_sWidth = callaza_l_item["width"].ToString();
                        callaza_l_sEditable = callaza_l_item["editable"].ToString();
                        callaza_l_sVisible = callaza_l_item["visible"].ToString();
                        callaza_l_sSortable = callaza_l_item["sortable"].ToString();
                        callaza_l_sRightJustified = callaza_l_item["rightjustified"].ToString();
                        callaza_l_sAffectsFormMode = callaza_l_item["affectsformmode"].ToString();
                        callaza_l_sColor = callaza_l_item["forecolor"].ToString();

                        switch (callaza_l_sColumnType)
                        {
                            case "gct_CheckBox":
                                callaza_l_sboGrid.Columns.Item(callaza_l_sAlias).Type = BoGridColumnType.gct_CheckBox;
                                break;
                            case "gct_ComboBox":
                                callaza_l_sboGrid.Columns.Item(callaza_l_sAlias).Type = BoGridColumnType.gct_ComboBox;
                                break;
                            case "gct_Picture":
                                callaza_l_sboGrid.Columns.Item(callaza_l_sAlias).Type = BoGridColumnType.gct_Picture;
                                break;
                            default:
                                // Any other column type, including an empty value, becomes an
                                // edit-text column.
                                callaza_l_sboGrid.Columns.Item(callaza_l_sAlias).Type = BoGridColumnType.gct_EditText;
                                break;
                        }

                        if (callaza_l_sWidth != "")
                        {
                            callaza_l_sboGrid.Columns.Item(callaza_l_sAlias).Width = CALLAZA_m_ParseInt(callaza_l_sWidth);
                        }
                        // Only the text "1" turns a flag on. Any other value, including an empty
                        // one, sets it to false.
                        callaza_l_sboGrid.Columns.Item(callaza_l_sAlias).Editable = callaza_l_sEditable == "1" ? true : false;
                        callaza_l_sboGrid.Columns.Item(callaza_l_sAlias).Visible = callaza_l_sVisible == "1" ? true : false;
                        callaza_l_sboGrid.Columns.Item(callaza_l_sAlias).TitleObject.Sortable = callaza_l_sSortable == "1" ? true : false;
                        callaza_l_sboGrid.Columns.Item(callaza_l_sAlias).RightJustified = callaza_l_sRightJustified == "1" ? true : false;
                        callaza_l_sboGrid.Columns.Item(callaza_l_sAlias).AffectsFormMode = callaza_l_sAffectsFormMode == "1" ? true : false;
                        // An empty forecolor keeps the grid's color. Any other value goes through
                        // CALLAZA_m_ParseInt.
                        if(callaza_l_sColor != "")
                        {
                            callaza_l_sboGrid.Columns.Item(callaza_l_sAlias).ForeColor = CALLAZA_m_ParseInt(callaza_l_sColor);
                        }
                     }
                }
            }
            catch
            {
                // The first failing column stops the loop, so the columns after it keep their
                // defaults.
                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(
                    callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "m_GridSettingAfter_01");
                callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", callaza_a_sGrid.ToString());
                this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                return;
            }
        }
        public void m_RefreshGrid(Form a_sboForm, string a_sGrid, int a_iIndex,
                                  ref SAPbouiCOM.DataTable a_sboDataTable,
                                  ref System.Data.DataTable a_dtDataTable,
                                  ref Hashtable a_htGridMapping,
                                  ref System.Data.DataRow[] a_drcGridParam)
        {
            // The form stays frozen, and the grid item is hidden, until the grid has been filled
            // or the load has been abandoned.
            a_sboForm.Freeze(true);

            try
            {
                Item callaza_l_sboItem = a_sboForm.Items.Item(a_sGrid);
                Grid callaza_l_sboGrid = (Grid)callaza_l_sboItem.Specific;
                // A local copy receives the aliases, so _i_sSelect keeps the uid form.
                string callaza_l_sWhere = _i_sSelect;

                callaza_l_sboItem.Visible = false;

                // Switches the add-on's culture before the settings file is read and the values
                // are parsed.
                CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();
                // The settings file path is the forms directory, then the form's TypeEx, then the
                // data source extension.
                a_htGridMapping = m_GridSettingBefore(this.CALLAZA_p_AddOn.CALLAZA_p_FormsDirectoryPath + a_sboForm.TypeEx +
                                                      CALLAZA_p_AddOn.CALLAZA_p_FormDataSourceExtension,
                                                      a_sboForm, a_sGrid, a_iIndex,
                                                      ref callaza_l_sWhere, ref a_drcGridParam);

                // With an empty map, nothing is queried and the grid item stays hidden.
                if (a_htGridMapping.Count > 0)
                {
                    System.Data.DataTable callaza_l_dt = null;

                    // The exec query runs first. A first cell of "0" in its first row allows the
                    // grid select to run. Otherwise the second cell of that row is shown as a
                    // message, and the grid is not filled.
                    CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(_i_sSelectExec, ref callaza_l_dt, false);
                    // If the exec query returns no rows, the grid is neither filled nor cleared,
                    // but it is still resized and shown.
                    if (callaza_l_dt.Rows.Count > 0)
                    {
                        if (callaza_l_dt.Rows[0][0].ToString() == "0")
                        {
                            a_sboDataTable.ExecuteQuery(callaza_l_sWhere);
                            callaza_l_sboGrid.DataTable = a_sboDataTable;

                            m_GridSettingAfter(a_sboForm, a_sGrid, a_drcGridParam);

                            a_dtDataTable = new System.Data.DataTable();

                            SAPbouiCOM.DataColumn callaza_l_sboCol;
                            object callaza_l_o;
                            System.Data.DataRow callaza_l_drNewRow;

                            // The copy's column types follow the SBO types. Integer becomes Int32,
                            // Float becomes decimal, Date becomes DateTime, and every other type
                            // becomes string. DataTable.Select can then sort numbers and dates by
                            // value rather than as text.
                            for (int callaza_l_i = 0; callaza_l_i < a_sboDataTable.Columns.Count; callaza_l_i++)
                            {
                                callaza_l_sboCol = a_sboDataTable.Columns.Item(callaza_l_i);
                                switch (callaza_l_sboCol.Type)
                                {
                                    case BoFieldsType.ft_Integer:
                                        a_dtDataTable.Columns.Add(callaza_l_sboCol.Name, typeof(Int32));
                                        break;
                                    case BoFieldsType.ft_Float:
                                        a_dtDataTable.Columns.Add(callaza_l_sboCol.Name, typeof(decimal));
                                        break;
                                    case BoFieldsType.ft_Date:
                                        a_dtDataTable.Columns.Add(callaza_l_sboCol.Name, typeof(DateTime));
                                        break;
                                    default:
                                        a_dtDataTable.Columns.Add(callaza_l_sboCol.Name, typeof(string));
                                        break;
                                }
                            }

                            for (int callaza_l_i = 0; callaza_l_i < a_sboDataTable.Rows.Count; callaza_l_i++)
                            {
                                callaza_l_drNewRow = a_dtDataTable.NewRow();

                                foreach (System.Data.DataColumn callaza_l_column in a_dtDataTable.Columns)
                                {
                                    switch (callaza_l_column.DataType.FullName)
                                    {
                                        case "System.Int32":
                                            callaza_l_drNewRow[callaza_l_column.ColumnName] = CALLAZA_m_ParseInt(a_sboDataTable.GetValue(callaza_l_column.ColumnName, callaza_l_i).ToString());
                                            break;
                                        case "System.Decimal":
                                            callaza_l_drNewRow[callaza_l_column.ColumnName] = CALLAZA_m_ParseDecimal(a_sboDataTable.GetValue(callaza_l_column.ColumnName, callaza_l_i).ToString());
                                            break;
                                        case "System.DateTime":
                                            callaza_l_o = a_sboDataTable.GetValue(callaza_l_column.ColumnName, callaza_l_i);
                                            // A null date value is stored as DBNull rather than
                                            // parsed.
                                            if (callaza_l_o != null)
                                            {
                                                callaza_l_drNewRow[callaza_l_column.ColumnName] = CALLAZA_m_ParseDateTime(callaza_l_o.ToString());
                                            }
                                            else
                                            {
                                                callaza_l_drNewRow[callaza_l_column.ColumnName] = DBNull.Value;
                                            }
                                            break;
                                        default:
                                            callaza_l_drNewRow[callaza_l_column.ColumnName] = a_sboDataTable.GetValue(callaza_l_column.ColumnName, callaza_l_i).ToString();
                                            break;
                                    }
                                }

                                a_dtDataTable.Rows.Add(callaza_l_drNewRow);
                            }

                            /// Set row number in first column
                            for (int callaza_l_i = 0; callaza_l_i < a_sboDataTable.Rows.Count; callaza_l_i++)
                            {
                                // The first column of both tables is overwritten with the row
                                // index 0 to n-1. For example, three rows receive 0, 1 and 2,
                                // whatever the select returned there.
                                a_sboDataTable.SetValue(0, callaza_l_i, callaza_l_i);
                                a_dtDataTable.Rows[callaza_l_i][0] = callaza_l_i;
                            }
                        }
                        else
                        {
                            this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_dt.Rows[0][1].ToString());
                        }
                    }
                    
                    // Runs after a failed exec check as well, and then the grid item is shown
                    // again.
                    callaza_l_sboGrid.AutoResizeColumns();

                    callaza_l_sboItem.Visible = true;
                }
            }
            catch (Exception e)
            {
                // Errors are shown in a message box, and the finally block still unfreezes the
                // form.
                this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(e.Message);
            }
            finally
            {
                a_sboForm.Freeze(false);
            }
        }

        private void CALLAZA_m_HandleMATRIX_LINK_PRESSED(ItemEvent pVal)
        {
            try
            {
                // Only clicks on the link column chosen in CALLAZA_m_LoadForm are handled. Clicks
                // on other link columns keep the object type set at load.
                if (pVal.ColUID == _i_sEditTextColumn)
                {
                    string callaza_l_sLinkedObjectType = "";

                    // Before any sort, the grid rows are in load order, so the object type is read
                    // from the grid's own data table through the captured alias.
                    if (_i_sGridSortColumn == "")
                    { 
                        callaza_l_sLinkedObjectType = _i_sboGrid.DataTable.GetValue(_i_sColObjectTypeAlias, pVal.Row).ToString();
                        _i_sboETC = (EditTextColumn)_i_sboGrid.Columns.Item(pVal.ColUID);
                    }
                    else if (_i_bSort0)
                    {
                        // After a sort, the buffer named by _i_bSort0 holds the grid's current
                        // order, so pVal.Row indexes it directly. The object type is taken from
                        // the second column, with index 1.
                        callaza_l_sLinkedObjectType = _i_dtDataTableSort0.Rows[pVal.Row].ItemArray[1].ToString();
                    }
                    else
                    {
                        callaza_l_sLinkedObjectType = _i_dtDataTableSort1.Rows[pVal.Row].ItemArray[1].ToString();
                    }

                    // For a sorted grid, this reuses the column object set in CALLAZA_m_LoadForm,
                    // which is the same column because ColUID matched _i_sEditTextColumn.
                    _i_sboETC.LinkedObjectType = callaza_l_sLinkedObjectType;
                }
            }
            catch (Exception err)
            {
                this.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_HandleMATRIX_LINK_PRESSED :: " + err.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel);
            }
        }
        private void CALLAZA_m_HandleSort(string callaza_a_sColUID, bool callaza_a_bLoad)
        {
            try
            {
                System.Data.DataRow callaza_l_drNewRow;

                if (!callaza_a_bLoad)
                {
                    // Clicking the same column again reverses the direction, and a new column
                    // starts ascending. For example, clicking A, then A, then B gives A ascending,
                    // A descending, B ascending.
                    if (_i_sGridSortColumn == callaza_a_sColUID)
                    {
                        if (_i_sboGridSortType == BoGridSortType.gst_Ascending)
                        {
                            _i_sboGridSortType = BoGridSortType.gst_Descending;
                        }
                        else
                        {
                            _i_sboGridSortType = BoGridSortType.gst_Ascending;
                        }
                    }
                    else
                    {
                        _i_sGridSortColumn = callaza_a_sColUID;
                        _i_sboGridSortType = BoGridSortType.gst_Ascending;
                    }

                    // Double buffering: the sorted rows of the current buffer are copied into the
                    // other buffer, and the flag then flips to point at it. Each sort therefore
                    // starts from the order the grid showed last.
                    if (_i_bSort0)
                    {
                        if (_i_sboGridSortType == BoGridSortType.gst_Descending)
                        {
                            // The filter ''='' is true for every row, so Select returns all rows
                            // ordered by the column. The brackets allow column names that contain
                            // spaces or symbols.
                            _i_drDataRowSort = _i_dtDataTableSort0.Select("''=''", "[" + _i_sGridSortColumn + "] desc");
                        }
                        else
                        {
                            _i_drDataRowSort = _i_dtDataTableSort0.Select("''=''", "[" + _i_sGridSortColumn + "]");
                        }
                        // The target is cleared and refilled column by column, by name, using
                        // _i_dtDataTable's schema, from which both buffers were cloned.
                        _i_dtDataTableSort1.Clear();
                        foreach (System.Data.DataRow callaza_l_item in _i_drDataRowSort)
                        {
                            callaza_l_drNewRow = _i_dtDataTableSort1.NewRow();

                            foreach (System.Data.DataColumn callaza_l_column in _i_dtDataTable.Columns)
                            {
                                callaza_l_drNewRow[callaza_l_column.ColumnName] = callaza_l_item[callaza_l_column.ColumnName];
                            }

                            _i_dtDataTableSort1.Rows.Add(callaza_l_drNewRow);
                        }
                    }
                    else
                    {
                        if (_i_sboGridSortType == BoGridSortType.gst_Descending)
                        {
                            _i_drDataRowSort = _i_dtDataTableSort1.Select("''=''", "[" + _i_sGridSortColumn + "] desc");
                        }
                        else
                        {
                            _i_drDataRowSort = _i_dtDataTableSort1.Select("''=''", "[" + _i_sGridSortColumn + "]");
                        }
                        _i_dtDataTableSort0.Clear();
                        foreach (System.Data.DataRow callaza_l_item in _i_drDataRowSort)
                        {
                            callaza_l_drNewRow = _i_dtDataTableSort0.NewRow();

                            foreach (System.Data.DataColumn callaza_l_column in _i_dtDataTable.Columns)
                            {
                                callaza_l_drNewRow[callaza_l_column.ColumnName] = callaza_l_item[callaza_l_column.ColumnName];
                            }

                            _i_dtDataTableSort0.Rows.Add(callaza_l_drNewRow);
                        }
                    }
                    _i_bSort0 = !_i_bSort0;
                }
                else
                {
                    // On load, both buffers get the schema of _i_dtDataTable. Only
                    // _i_dtDataTableSort0 receives the rows in load order, which matches _i_bSort0
                    // starting as true.
                    _i_dtDataTableSort0 = _i_dtDataTable.Clone();
                    _i_dtDataTableSort1 = _i_dtDataTable.Clone();
                    foreach (System.Data.DataRow callaza_l_item in _i_dtDataTable.Rows)
                    {
                        callaza_l_drNewRow = _i_dtDataTableSort0.NewRow();

                        foreach (System.Data.DataColumn callaza_l_column in _i_dtDataTable.Columns)
                        {
                            callaza_l_drNewRow[callaza_l_column.ColumnName] = callaza_l_item[callaza_l_column.ColumnName];
                        }

                        _i_dtDataTableSort0.Rows.Add(callaza_l_drNewRow);
                    }
                    _i_dtDataTableSort0.Dispose();
                }
            }
            catch (Exception err)
            {
                // The form and method name are prefixed to the message. On load, the exception
                // passes through CALLAZA_m_LoadForm to the empty catch of the load event. On a
                // user sort, the grid sort handler shows it.
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_HandleSort :: " + err.Message);
            }
        }

    }
}

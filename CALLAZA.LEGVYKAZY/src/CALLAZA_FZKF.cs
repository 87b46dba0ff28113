/*
 * Shows one of two journal grids opened from a CALLAZA_FVKF parent form. Mode "D" fills grid
 * CALLAZA_GDF on pane 1 and mode "O" fills CALLAZA_GOF on pane 2, each with its own three SQL
 * texts, which the constructor reads from the form's SQL XML. On load, the parent's date range,
 * branch list and a fresh timestamp go into the queries. m_RefreshGrid then runs the exec query
 * and, when its first cell is "0", loads the select into the SAP grid, applies per-column settings
 * from the form's XML and mirrors the rows into a System.Data.DataTable. That mirror seeds two
 * alternating copies that CALLAZA_m_HandleSort re-sorts after each grid sort, so a link click can
 * read the clicked row's object type in the displayed order; closing the form runs the delete
 * query and disposes the tables.
 */
using System;
using System.Collections;
using System.Data;

namespace CALLAZA.LEGVYKAZY
{
    /// <summary>
    /// Instance state is built in a fixed order: the constructor sets the parent and the six
    /// queries, the load sets the mode, grid and active queries, and CALLAZA_m_LoadForm adds the
    /// timestamp, grid data, sort copies and link types. The event handlers rely on all of it.
    /// </summary>
    public class CALLAZA_FZKF : CALLAZA.Base.Form.CALLAZA_Form
    {
        #region Deklaracie premenných 

        private CALLAZA_AddOn callaza_i_clsAddOn;
        private string callaza_i_sFormName = "CALLAZA_FZKF";
        private string callaza_i_sErrMsg = string.Empty;

        /// <summary>
        /// "D" selects the pane 1 grid and its queries, "O" the pane 2 ones. It stays empty when
        /// the parent is not a CALLAZA_FVKF, and then the load matches neither case.
        /// </summary>
        private string _i_sFormMode = "";
        private string _i_sGrid;
        /// <summary>
        /// The SAP grid and its data table, which the load creates under the grid's uid; every
        /// ExecuteQuery in m_RefreshGrid refills the same table.
        /// </summary>
        private SAPbouiCOM.Grid _i_sboGrid;
        private SAPbouiCOM.DataTable _i_sboDataTable;
        /// <summary>
        /// Typed mirror of the grid rows built by m_RefreshGrid. Its first column is overwritten
        /// with row positions 0..n-1, and its clones give the shape of both sort copies.
        /// </summary>
        private System.Data.DataTable _i_dtDataTable;
        /// <summary>
        /// Maps each XML column uid, except "#", to its display alias. The alias is also the column
        /// name in the grid, the SAP data table and the mirror.
        /// </summary>
        private Hashtable _i_htGridMapping;
        /// <summary>
        /// The XML gridcolumn rows chosen for this grid, kept so m_GridSettingAfter can apply them
        /// after the data is bound.
        /// </summary>
        private System.Data.DataRow[] _i_drcGridParam;
        /// <summary>
        /// Alias of the document column whose link target is set per click in
        /// CALLAZA_m_HandleMATRIX_LINK_PRESSED.
        /// </summary>
        private string _i_sEditTextColumn = "";
        private SAPbouiCOM.EditTextColumn _i_sboETC;
        private SAPbouiCOM.EditTextColumn _i_sboETCCCode;
        /// <summary>
        /// Uid of the object-type column for the current pane. The field below holds the alias that
        /// m_GridSettingBefore finds for it.
        /// </summary>
        private string _i_sColObjectType = "";
        private string _i_sColObjectTypeAlias = "";

        /// <summary>
        /// Last sorted column and its tracked direction. A click on the same column flips the
        /// direction; a click on a new column starts at gst_Descending.
        /// </summary>
        private SAPbouiCOM.BoGridSortType _i_sboGridSortType;
        private string _i_sGridSortColumn = "";
        /// <summary>
        /// True when _i_dtDataTableSort0 holds the order currently shown, false when
        /// _i_dtDataTableSort1 does. Each sort reads the current copy, fills the other one and then
        /// flips this flag.
        /// </summary>
        private bool _i_bSort0 = true;
        private System.Data.DataRow[] _i_drDataRowSort;
        private System.Data.DataTable _i_dtDataTableSort0,  _i_dtDataTableSort1;

        private CALLAZA_FVKF callaza_i_clsFVKF;
        /// <summary>
        /// Timestamp from CALLAZA_m_ZistiCasovuZnacku. It replaces "callaza_Znacka" in all three
        /// active queries, so the exec, select and delete queries share the same marker.
        /// </summary>
        private string callaza_i_sCasovaZnacka = "";

        #endregion 

        #region Queries

        /// <summary>
        /// Active queries chosen by mode: the exec query runs first as a status check, the select
        /// fills the grid, and the delete query runs on close.
        /// </summary>
        private string _i_sSelectExec = "";
        private string _i_sSelectDelete = "";
        private string _i_sSelect = "";

        /// <summary>
        /// Both query sets are loaded in the constructor, and the load copies one set into the
        /// active fields.
        /// </summary>
        private string _i_sSelectExecKnihaDF = "";
        private string _i_sSelectExecKnihaOF = "";
        private string _i_sSelectKnihaDF = "";
        private string _i_sSelectKnihaOF = "";
        private string _i_sSelectDeleteKnihaDF = "";
        private string _i_sSelectDeleteKnihaOF = "";

        #endregion 

        #region Konštruktor 

        public CALLAZA_FZKF(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject) :
            base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            callaza_i_clsAddOn = callaza_a_clsAddOn;
            // The parent is recognised by its full type name. Only then are the parent reference
            // and the mode set; otherwise both stay unset.
            if (base.CALLAZA_p_ParentObject != null && base.CALLAZA_p_ParentObject.GetType().FullName == "CALLAZA.LEGVYKAZY.CALLAZA_FVKF")
            {
                callaza_i_clsFVKF = (CALLAZA_FVKF)base.CALLAZA_p_ParentObject;
                _i_sFormMode = callaza_i_clsFVKF.CALLAZA_p_FormMode;
            }

            // Indexes 1 and 2 hold the exec queries, 3 and 4 the selects and 5 and 6 the deletes,
            // each in a DF and an OF variant.
            _i_sSelectExecKnihaDF = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 1);
            _i_sSelectExecKnihaOF = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 2);
            _i_sSelectKnihaDF = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 3);
            _i_sSelectKnihaOF = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 4);
            _i_sSelectDeleteKnihaDF = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 5);
            _i_sSelectDeleteKnihaOF = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 6);
        }

        #endregion 

        #region Vlastnosti 

        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get
            {
                return callaza_i_clsAddOn;
            }
        }

        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get
            {
                return this.CALLAZA_p_AddOn.CALLAZA_p_Bussiness;
            }
        }

        #endregion 

        #region Udalosti Formulára

        /// <summary>
        /// Every exception in this handler is swallowed, so the base load always runs, even when
        /// the grid was never filled.
        /// </summary>
        protected override void CALLAZA_m_FormLoadEvent()
        {
            try
            {
                string sNazov;

                switch (_i_sFormMode)
                {
                    case "D":
                        // The title is the localised prefix plus the parent's CALLAZA_EDF and
                        // CALLAZA_EDT values joined by " - ", e.g. prefix + "A - B". A localised
                        // branch suffix and CALLAZA_p_Pobocka are added only when the parent's
                        // branch list is not empty.
                        sNazov = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode , callaza_i_sFormName ,"CALLAZA_m_FormLoadEvent_01");
                        sNazov = sNazov  + callaza_i_clsFVKF.CALLAZA_p_Items["CALLAZA_EDF"].CALLAZA_p_Value + " - " + callaza_i_clsFVKF.CALLAZA_p_Items["CALLAZA_EDT"].CALLAZA_p_Value;
                        if( callaza_i_clsFVKF.CALLAZA_p_Pobocky !="")
                        {
                            sNazov = sNazov + CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode , callaza_i_sFormName ,"CALLAZA_m_FormLoadEvent_03");
                            sNazov = sNazov + callaza_i_clsFVKF.CALLAZA_p_Pobocka ;
                        }
                        base.CALLAZA_p_SboForm.Title = sNazov;
                        // The pane level is later read by CALLAZA_m_LoadForm to choose the
                        // object-type column and the link types, so it must be set before the load
                        // runs.
                        base.CALLAZA_p_SboForm.PaneLevel = 1;
                        _i_sGrid = "CALLAZA_GDF";
                        base.CALLAZA_p_SboForm.Settings.MatrixUID = _i_sGrid;
                        _i_sSelectExec = _i_sSelectExecKnihaDF;
                        _i_sSelect = _i_sSelectKnihaDF;
                        _i_sSelectDelete = _i_sSelectDeleteKnihaDF;
                        break;
                    case "O":
                        sNazov = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName ,"CALLAZA_m_FormLoadEvent_02");
                        sNazov = sNazov + callaza_i_clsFVKF.CALLAZA_p_Items["CALLAZA_EDF"].CALLAZA_p_Value + " - " + callaza_i_clsFVKF.CALLAZA_p_Items["CALLAZA_EDT"].CALLAZA_p_Value;
                        if( callaza_i_clsFVKF.CALLAZA_p_Pobocky !="")
                        {
                            sNazov = sNazov + CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode , callaza_i_sFormName ,"CALLAZA_m_FormLoadEvent_03"); 
                            sNazov = sNazov + callaza_i_clsFVKF.CALLAZA_p_Pobocka ;
                        }
                        base.CALLAZA_p_SboForm.Title = sNazov;
                        base.CALLAZA_p_SboForm.PaneLevel = 2;
                        _i_sGrid = "CALLAZA_GOF";
                        base.CALLAZA_p_SboForm.Settings.MatrixUID = _i_sGrid;
                        _i_sSelectExec = _i_sSelectExecKnihaOF;
                        _i_sSelect = _i_sSelectKnihaOF;
                        _i_sSelectDelete = _i_sSelectDeleteKnihaOF;
                        break;
                }
              
                // The date range and branch list are placed only into the exec query, by plain
                // text replacement. The select and delete queries receive only the timestamp, in
                // CALLAZA_m_LoadForm.
                _i_sSelectExec = _i_sSelectExec.Replace("callaza_paramDenOd", callaza_i_clsFVKF.CALLAZA_p_DatumOd);
                _i_sSelectExec = _i_sSelectExec.Replace("callaza_paramDenDo", callaza_i_clsFVKF.CALLAZA_p_DatumDo);
                _i_sSelectExec = _i_sSelectExec.Replace("callaza_paramPobocka", callaza_i_clsFVKF.CALLAZA_p_Pobocky);

                _i_sboGrid = (SAPbouiCOM.Grid)this.CALLAZA_p_SboForm.Items.Item(_i_sGrid).Specific;
                // The data table is registered under the same uid as the grid and lives as long as
                // the form.
                _i_sboDataTable = this.CALLAZA_p_SboForm.DataSources.DataTables.Add(_i_sGrid);

                this.CALLAZA_m_LoadForm();
            }
            catch { }
            base.CALLAZA_m_FormLoadEvent();
        }

        protected override void CALLAZA_m_MATRIX_LINK_PRESSED_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            // The clicked row's object type must be set on the column before the base handler
            // processes the link, so the link opens that row's type.
            this.CALLAZA_m_HandleMATRIX_LINK_PRESSED(pVal);
            base.CALLAZA_m_MATRIX_LINK_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            // The delete query runs with the same timestamp that was substituted during the load;
            // its result is not used. The mirror and both sort copies are released afterwards.
            CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(_i_sSelectDelete);
            if (_i_dtDataTable != null) { _i_dtDataTable.Dispose(); }
            if (_i_dtDataTableSort0 != null) { _i_dtDataTableSort0.Dispose(); }
            if (_i_dtDataTableSort1 != null) { _i_dtDataTableSort1.Dispose(); }
            base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        #endregion 

        #region Udalosti Grid

        /// <summary>
        /// Runs after the grid has sorted itself and rebuilds the sort copy, so later link clicks
        /// map the displayed row to the right data. An error is shown as a message box, and the
        /// event still reaches the base handler.
        /// </summary>
        protected override void CALLAZA_m_GRID_SORT_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;
            try
            {
                CALLAZA_m_HandleSort(pVal.ColUID, false);
            }
            catch (Exception e) { CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(e.Message, 1, "", "", ""); }

            if (BubbleEvent)
            {
                base.CALLAZA_m_GRID_SORT_BeforeActionFALSE(ref pVal, out BubbleEvent);
            }
        }

        #endregion

        #region Pomocné metódy

        private void CALLAZA_m_LoadForm()
        {
            bool bFormFreezed = false;
            try
            {
                // This must be set before m_RefreshGrid, because m_GridSettingBefore compares
                // every column uid with it to capture the object-type alias.
                _i_sColObjectType = (base.CALLAZA_p_SboForm.PaneLevel == 1 ? "S_CALLAZA_DOBJT" : "S_CALLAZA_OBJT");
                // The timestamp is fetched once per load and written into all three queries before
                // any of them runs.
                CALLAZA_p_Bussiness.CALLAZA_m_ZistiCasovuZnacku(ref callaza_i_sCasovaZnacka);

                _i_sSelectExec = _i_sSelectExec.Replace("callaza_Znacka", callaza_i_sCasovaZnacka);
                _i_sSelect = _i_sSelect.Replace("callaza_Znacka", callaza_i_sCasovaZnacka);
                _i_sSelectDelete = _i_sSelectDelete.Replace("callaza_Znacka", callaza_i_sCasovaZnacka);

                 // The form is frozen here and again inside m_RefreshGrid. The finally block
                 // unfreezes it and repaints only if this freeze took place.
                 base.CALLAZA_p_SboForm.Freeze(true);
                bFormFreezed = true;
                // Index 1 selects the mapping_grid entry with uid "1" under this grid in the
                // form's XML.
                m_RefreshGrid(base.CALLAZA_p_SboForm, _i_sGrid, 1, ref _i_sboDataTable, ref _i_dtDataTable, ref _i_htGridMapping, ref _i_drcGridParam);
                // Load mode copies the mirror into _i_dtDataTableSort0 and clones an empty
                // _i_dtDataTableSort1. It needs _i_dtDataTable from the refresh; without it the
                // exception passes up to the load handler's catch.
                CALLAZA_m_HandleSort("", true);

                switch (base.CALLAZA_p_SboForm.PaneLevel)
                {
                    case 1:
                        // The hashtable turns the XML uid into the alias that names the grid
                        // column. A uid missing from the mapping yields null, and the ToString
                        // call then throws.
                        _i_sEditTextColumn = _i_htGridMapping["S_CALLAZA_DDOCE"].ToString();
                        _i_sboETC = (SAPbouiCOM.EditTextColumn)_i_sboGrid.Columns.Item(_i_sEditTextColumn);
                        // This is only the starting link type for the document column; every click
                        // overwrites it with the row's own object-type value.
                        _i_sboETC.LinkedObjectType = "18";
                        _i_sboETCCCode = (SAPbouiCOM.EditTextColumn)_i_sboGrid.Columns.Item(_i_htGridMapping["S_CALLAZA_DCCODE"].ToString());
                        // On both panes the customer-code column keeps the fixed link type "2".
                        _i_sboETCCCode.LinkedObjectType = "2"; //SAPbouiCOM.BoLinkedObject.lf_BusinessPartner;
                        break;
                    case 2:
                        _i_sEditTextColumn = _i_htGridMapping["S_CALLAZA_DOCE"].ToString();
                        _i_sboETC = (SAPbouiCOM.EditTextColumn)_i_sboGrid.Columns.Item(_i_sEditTextColumn);
                        _i_sboETC.LinkedObjectType = "13"; //SAPbouiCOM.BoLinkedObject.lf_Invoice;
                        _i_sboETCCCode = (SAPbouiCOM.EditTextColumn)_i_sboGrid.Columns.Item(_i_htGridMapping["S_CALLAZA_CCODE"].ToString());
                        _i_sboETCCCode.LinkedObjectType = "2"; //SAPbouiCOM.BoLinkedObject.lf_BusinessPartner;
                        break;
                }
           
                base.CALLAZA_m_ModeOk();

                return;
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                if (bFormFreezed)
                {
                    base.CALLAZA_p_SboForm.Freeze(false );
                    base.CALLAZA_p_SboForm.Update();
                }
                // The status bar is cleared whether the load succeeded or not.
                base.CALLAZA_p_SboApplication.StatusBar.SetText("", SAPbouiCOM.BoMessageTime.bmt_Medium, SAPbouiCOM.BoStatusBarMessageType.smt_None);
            }
        }
        /// <summary>
        /// Reads the form's XML into a DataSet, finds the item_grid row whose uid is the grid, then
        /// its mapping_grid child whose uid equals the index, and walks that mapping's gridcolumn
        /// rows. It returns uid→alias pairs, rewrites the select passed by ref, sets the
        /// object-type alias and hands back the column rows. On any failure it shows a message and
        /// returns what was collected so far.
        /// </summary>
        public Hashtable m_GridSettingBefore
            (string callaza_a_sXmlFilePath, SAPbouiCOM.Form callaza_a_sboForm, string callaza_a_sGrid, int callaza_a_iIndex, ref string callaza_a_sSelect, ref System.Data.DataRow[] callaza_a_drcGridParam)
        {
            Hashtable htHashTable = new Hashtable();
            System.Data.DataSet dsDataSet = new System.Data.DataSet();
            try
            {
                dsDataSet.ReadXml(callaza_a_sXmlFilePath);

                try
                {
                    bool bIsRelationReady = false;
                    System.Data.DataRow[] drcParentRow = dsDataSet.Tables["item_grid"].Select("uid='" + callaza_a_sGrid + "'");
                    System.Data.DataRow[] drcChildRows = null;
                    if (drcParentRow.Length > 0)
                    {
                        // These relation names are the ones ReadXml infers for nested elements
                        // (parent and child table names joined by an underscore). The file must
                        // therefore nest gridcolumn inside mapping_grid inside item_grid.
                        System.Data.DataRow[] drcGridMappings = drcParentRow[0].GetChildRows("item_grid_mapping_grid");
                        if (drcGridMappings.Length > 0)
                        {
                            foreach (System.Data.DataRow drcGridMap in drcGridMappings)
                            {
                                // The index is compared as text, so index 1 matches uid "1". Only
                                // the first matching mapping is used.
                                if (drcGridMap["uid"].ToString() == callaza_a_iIndex.ToString())
                                {
                                    drcChildRows = drcGridMap.GetChildRows("mapping_grid_gridcolumn");
                                    string sColAlias;
                                    string sTempAlias;
                                    foreach (System.Data.DataRow drcRowsGridCol in drcChildRows)
                                    {
                                        sColAlias = drcRowsGridCol["uid"].ToString().Trim();
                                        sTempAlias = drcRowsGridCol["alias"].ToString().Trim();
                                        // Aliases longer than 20 characters are cut and written
                                        // back into the row, so the select, the hashtable and
                                        // m_GridSettingAfter all use the same name. For example, a
                                        // 25-character alias keeps its first 20 characters.
                                        if (sTempAlias.Length > 20)
                                        {
                                            sTempAlias = sTempAlias.Substring(0, 20);
                                            drcRowsGridCol["alias"] = sTempAlias;
                                        }
                                        // Rows with uid "#" are kept out of the select and the
                                        // hashtable but stay in the returned rows, so
                                        // m_GridSettingAfter still formats them.
                                        if (sColAlias != "#")
                                        {
                                            // The replacement is plain text and hits every
                                            // occurrence, so the uid X becomes N'Alias' wherever X
                                            // appears in the SQL, including inside a longer uid
                                            // that contains it.
                                            callaza_a_sSelect = callaza_a_sSelect.Replace(sColAlias, ("N'" + sTempAlias + "'"));
                                            // A duplicate uid makes Add throw. The inner catch
                                            // then reports a grid error, the select stays partly
                                            // rewritten and the partial hashtable is still
                                            // returned.
                                            htHashTable.Add(sColAlias, sTempAlias);
                                        }
                                        if (sColAlias == _i_sColObjectType)
                                        {
                                            _i_sColObjectTypeAlias = sTempAlias;
                                        }
                                    }
                                    callaza_a_drcGridParam = drcChildRows;
                                    bIsRelationReady = true;
                                    break;
                                }
                            }
                        }
                    }
                    // With no matching grid row, mapping or index, the hashtable is empty, so
                    // m_RefreshGrid skips loading and keeps the grid hidden.
                    if (!bIsRelationReady)
                    {
                        callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "m_GridSettingBefore_02");
                        callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", callaza_a_sGrid.ToString());
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                    }

                }
                catch
                {
                    callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "m_GridSettingBefore_02");
                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", callaza_a_sGrid.ToString());
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                }
            }
            catch
            {
                // Reached when the XML file cannot be read; the message names the file path.
                callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "m_GridSettingBefore_01");
                callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", callaza_a_sXmlFilePath);
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
            }
            finally
            {
                if (dsDataSet != null)
                {
                    dsDataSet.Dispose();
                }
            }

            return htHashTable;
        }

        /// <summary>
        /// Applies each XML column row to the grid column named by its alias: type, width, flags
        /// and text colour.
        /// </summary>
        public void m_GridSettingAfter(SAPbouiCOM.Form callaza_a_sboForm, string callaza_a_sGrid, System.Data.DataRow[] callaza_a_drcGridParam)
        {
            try
            {
                SAPbouiCOM.Grid sboGrid = (SAPbouiCOM.Grid)callaza_a_sboForm.Items.Item(callaza_a_sGrid).Specific;
                if (callaza_a_drcGridParam.Length > 0)
                {
                    string
                        sColUid, sColAlias, sColumnType, sColWidth, sColEditable, sColVisible,
                        sColSortable, sColRightJustified, sColAffectsFormMode, sColForeColor;
                    foreach (System.Data.DataRow drcRowsGridCol in callaza_a_drcGridParam)
                    {
                        sColUid = drcRowsGridCol["uid"].ToString();
                        sColAlias = drcRowsGridCol["alias"].ToString();
                        sColumnType = drcRowsGridCol["columntype"].ToString();
                        sColWidth = drcRowsGridCol["width"].ToString();
                        sColEditable = drcRowsGridCol["editable"].ToString();
                        sColVisible = drcRowsGridCol["visible"].ToString();
                        sColSortable = drcRowsGridCol["sortable"].ToString();
                        sColRightJustified = drcRowsGridCol["rightjustified"].ToString();
                        sColAffectsFormMode = drcRowsGridCol["affectsformmode"].ToString();
                        sColForeColor = drcRowsGridCol["forecolor"].ToString();

                        // Any type text other than the three named values, including empty, gives
                        // an edit-text column.
                        switch (sColumnType)
                        {
                            case "gct_CheckBox":
                                sboGrid.Columns.Item(sColAlias).Type = SAPbouiCOM.BoGridColumnType.gct_CheckBox;
                                break;
                            case "gct_ComboBox":
                                sboGrid.Columns.Item(sColAlias).Type = SAPbouiCOM.BoGridColumnType.gct_ComboBox;
                                break;
                            case "gct_Picture":
                                sboGrid.Columns.Item(sColAlias).Type = SAPbouiCOM.BoGridColumnType.gct_Picture;
                                break;
                            default:
                                sboGrid.Columns.Item(sColAlias).Type = SAPbouiCOM.BoGridColumnType.gct_EditText;
                                break;
                        }
                        if (sColWidth != "")
                        {
                            // Width and colour are set only when the field is not empty, and are
                            // parsed with CALLAZA_m_ParseInt.
                            sboGrid.Columns.Item(sColAlias).Width = this.CALLAZA_m_ParseInt(sColWidth);
                        }
                        // Each flag is true only for the exact text "1"; values such as "true" or
                        // "Y" turn it off.
                        sboGrid.Columns.Item(sColAlias).Editable = (sColEditable == "1" ? true : false);
                        sboGrid.Columns.Item(sColAlias).Visible = (sColVisible == "1" ? true : false);
                        sboGrid.Columns.Item(sColAlias).TitleObject.Sortable = (sColSortable == "1" ? true : false);
                        sboGrid.Columns.Item(sColAlias).RightJustified = (sColRightJustified == "1" ? true : false);
                        sboGrid.Columns.Item(sColAlias).AffectsFormMode = (sColAffectsFormMode == "1" ? true : false);
                        if (sColForeColor != "")
                        {
                            sboGrid.Columns.Item(sColAlias).ForeColor = this.CALLAZA_m_ParseInt(sColForeColor);
                        }
                    }
                }
            }
            catch
            {
                // A missing grid column or XML field stops the loop at that row. Later columns
                // keep their current settings, and the message names the grid.
                callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "m_GridSettingAfter_01");
                callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", callaza_a_sGrid.ToString());
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
            }
        }

        /// <summary>
        /// Hides the grid, builds the column mapping, runs the exec status query and, when it
        /// allows, loads the aliased select into the SAP table. It then applies the column
        /// settings, copies the rows into a typed mirror and numbers the rows in both tables.
        /// </summary>
        public void m_RefreshGrid
            (SAPbouiCOM.Form a_sboForm, string a_sGrid, int a_iIndex,
             ref SAPbouiCOM.DataTable a_sboDataTable, ref System.Data.DataTable a_dtDataTable, ref Hashtable a_htGridMapping, 
             ref System.Data.DataRow[] a_drcGridParam)
        {
            a_sboForm.Freeze(true);
            try
            {
                SAPbouiCOM.Item sboItemGrid = a_sboForm.Items.Item(a_sGrid);
                SAPbouiCOM.Grid sboGrid = (SAPbouiCOM.Grid)sboItemGrid.Specific;
                // The grid stays hidden until data and settings are in place, and it is shown
                // again only when the mapping is not empty.
                sboItemGrid.Visible = false;

                string sTempSelect = "";
                // Only this copy receives the aliases, so _i_sSelect keeps the XML uids and can be
                // rewritten again on a later refresh.
                sTempSelect = _i_sSelect;
                this.CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();
                // The XML path is the forms directory, then the form's TypeEx, then the data
                // source extension.
                a_htGridMapping = m_GridSettingBefore(this.CALLAZA_p_AddOn.CALLAZA_p_FormsDirectoryPath + a_sboForm.TypeEx + this.CALLAZA_p_AddOn.CALLAZA_p_FormDataSourceExtension, a_sboForm, a_sGrid, a_iIndex, ref sTempSelect, ref a_drcGridParam);

                if (a_htGridMapping.Count > 0)
                {
                    System.Data.DataTable dtTempTable = null;

                    // The exec query's first row is a status row. When its first cell is "0", the
                    // select runs; any other value shows the second cell as a message, e.g. ("1",
                    // "text") shows "text". If the query returns no rows, nothing is loaded and no
                    // warning appears.
                    CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(_i_sSelectExec , ref dtTempTable, false);
                    if (dtTempTable.Rows.Count > 0)
                    {
                        if (dtTempTable.Rows[0][0].ToString() == "0")
                        {
                            // Running the aliased select names the SAP table's columns by alias,
                            // and m_GridSettingAfter then finds the grid columns by those names.
                            a_sboDataTable.ExecuteQuery(sTempSelect);
                            sboGrid.DataTable = a_sboDataTable;
                            m_GridSettingAfter(a_sboForm, a_sGrid, a_drcGridParam);

                            a_dtDataTable = new System.Data.DataTable();
                            SAPbouiCOM.DataColumn sboCol;
                            object objCol;
                            System.Data.DataRow drcTempRow;
                            // SAP types map to .NET types: integer to Int32, float to Decimal,
                            // date to DateTime and anything else to String. Because of this, the
                            // sorts in CALLAZA_m_HandleSort compare numbers and dates by value,
                            // not as text.
                            for (int i0 = 0; i0 < a_sboDataTable.Columns.Count; i0++)
                            {
                                sboCol = a_sboDataTable.Columns.Item(i0);
                                switch (sboCol.Type)
                                {
                                    case SAPbouiCOM.BoFieldsType.ft_Integer:
                                        a_dtDataTable.Columns.Add(sboCol.Name, typeof(System.Int32));
                                        break;
                                    case SAPbouiCOM.BoFieldsType.ft_Float:
                                        a_dtDataTable.Columns.Add(sboCol.Name, typeof(System.Decimal));
                                        break;
                                    case SAPbouiCOM.BoFieldsType.ft_Date:
                                        a_dtDataTable.Columns.Add(sboCol.Name, typeof(System.DateTime));
                                        break;
                                    default:
                                        a_dtDataTable.Columns.Add(sboCol.Name, typeof(System.String));
                                        break;
                                }
                            }
                            for (int i1 = 0; i1 < a_sboDataTable.Rows.Count; i1++)
                            {
                                drcTempRow = a_dtDataTable.NewRow();
                                foreach (System.Data.DataColumn dc in a_dtDataTable.Columns)
                                {
                                    switch (dc.DataType.FullName)
                                    {
                                        case "System.Int32":
                                            // Each value is read as text and parsed back into the
                                            // column type with the form's parse helpers.
                                            drcTempRow[dc.ColumnName] = this.CALLAZA_m_ParseInt(a_sboDataTable.GetValue(dc.ColumnName, i1).ToString());
                                            break;
                                        case "System.Decimal":
                                            drcTempRow[dc.ColumnName] = this.CALLAZA_m_ParseDecimal(a_sboDataTable.GetValue(dc.ColumnName, i1).ToString());
                                            break;
                                        case "System.DateTime":
                                            objCol = a_sboDataTable.GetValue(dc.ColumnName, i1);
                                            // A null date becomes DBNull, so the DateTime column
                                            // accepts the row.
                                            if (objCol == null)
                                            {
                                                drcTempRow[dc.ColumnName] = System.DBNull.Value;
                                            }
                                            else
                                            {
                                                drcTempRow[dc.ColumnName] = this.CALLAZA_m_ParseDateTime(objCol.ToString());
                                            }
                                            break;
                                        default:
                                            drcTempRow[dc.ColumnName] = a_sboDataTable.GetValue(dc.ColumnName, i1).ToString();
                                            break;
                                    }
                                }
                                a_dtDataTable.Rows.Add(drcTempRow);
                            }
                            for (int i2 = 0; i2 < a_sboDataTable.Rows.Count; i2++)
                            {
                                // The first column in both tables is overwritten with the row
                                // position, e.g. the third row gets 2. This keeps grid and mirror
                                // numbered alike, and the number is carried into the sort copies.
                                a_sboDataTable.SetValue(0, i2, i2);
                                a_dtDataTable.Rows[i2][0] = i2;
                            }
                        }
                        else
                        {
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(dtTempTable.Rows[0][1].ToString(), 1, "", "", "");
                        }
                    }
                    // The columns are resized and the grid is shown even when the status row
                    // blocked loading or was missing.
                    sboGrid.AutoResizeColumns();
                    sboItemGrid.Visible = true;
                }
            }
            catch (Exception e)
            {
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(e.Message, 1, "", "", "");
            }
            finally
            {
                a_sboForm.Freeze(false );
            }
        }

        /// <summary>
        /// Works only on the document column. It reads the clicked row's object type and sets it as
        /// that column's link type before the link is followed.
        /// </summary>
        private void CALLAZA_m_HandleMATRIX_LINK_PRESSED(SAPbouiCOM.ItemEvent pVal)
        {
            try
            {
                if (pVal.ColUID == _i_sEditTextColumn)
                {
                    string sLinkedObjectType = "";
                    // While no sort has happened, pVal.Row indexes the grid's own table directly,
                    // and the type is read by its alias.
                    if (_i_sGridSortColumn == "")
                    {
                        sLinkedObjectType = _i_sboGrid.DataTable.GetValue(_i_sColObjectTypeAlias, pVal.Row).ToString();
                        _i_sboETC = (SAPbouiCOM.EditTextColumn)_i_sboGrid.Columns.Item(pVal.ColUID);
                    }
                    else
                    {
                        // After a sort, the row is taken from the copy holding the current order,
                        // and the type is read from position 1, the second column. The select must
                        // place the object-type column second for both paths to agree.
                        if (_i_bSort0)
                        {
                            sLinkedObjectType = _i_dtDataTableSort0.Rows[pVal.Row].ItemArray[1].ToString();
                        }
                        else
                        {
                            sLinkedObjectType = _i_dtDataTableSort1.Rows[pVal.Row].ItemArray[1].ToString();
                        }
                    }
                    _i_sboETC.LinkedObjectType = sLinkedObjectType;
                }
            }
            catch (Exception e) { base.CALLAZA_p_SboApplication.MessageBox(base.CALLAZA_p_FormName + ".CALLAZA_m_HandleMATRIX_LINK_PRESSED :: " + e.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", ""); }
        }

        /// <summary>
        /// On load, it fills the first sort copy from the mirror. On a sort, it updates the tracked
        /// column and direction, orders the current copy's rows, writes them into the other copy
        /// and flips _i_bSort0.
        /// </summary>
        private void CALLAZA_m_HandleSort(string callaza_a_sColUID, bool callaza_a_bLoad)
        {
            try
            {
                DataRow drNewRow;
                if (!callaza_a_bLoad)
                {
                    //Smerovanie a nastavenie typu triedenia
                    if (_i_sGridSortColumn == callaza_a_sColUID)
                    {
                        if (_i_sboGridSortType == SAPbouiCOM.BoGridSortType.gst_Descending)
                        {
                            _i_sboGridSortType = SAPbouiCOM.BoGridSortType.gst_Ascending;
                        }
                        else
                        {
                            _i_sboGridSortType = SAPbouiCOM.BoGridSortType.gst_Descending;
                        }
                    }
                    else
                    {
                        _i_sGridSortColumn = callaza_a_sColUID;
                        _i_sboGridSortType = SAPbouiCOM.BoGridSortType.gst_Descending;
                    }
                    //Triedenie a priprava DataTable pre LINK_PRESSED udalost
                    if (_i_bSort0)
                    {
                        // The copy's order is reversed from the tracked type: gst_Descending sorts
                        // ascending and gst_Ascending sorts descending. So the first click on a
                        // column orders the copy ascending, the second descending and the third
                        // ascending again.
                        switch (_i_sboGridSortType)
                        {
                            case SAPbouiCOM.BoGridSortType.gst_Ascending:
                                // The filter "''=''" is always true, so every row is selected. The
                                // brackets let aliases with spaces or symbols act as column names.
                                _i_drDataRowSort = _i_dtDataTableSort0.Select("''=''", "[" + _i_sGridSortColumn + "] desc");
                                break;
                            default:
                                _i_drDataRowSort = _i_dtDataTableSort0.Select("''=''", "[" + _i_sGridSortColumn + "]");
                                break;
                        }
                        // The target copy is cleared, not the source, because the sorted rows in
                        // _i_drDataRowSort still belong to the source table while they are copied.
                        _i_dtDataTableSort1.Clear();
                        foreach (System.Data.DataRow dr in _i_drDataRowSort)
                        {
                            drNewRow = _i_dtDataTableSort1.NewRow();
                            foreach (System.Data.DataColumn dc in _i_dtDataTable.Columns)
                            {
                                // Values are copied by column name from the mirror's column list,
                                // which matches both copies because both are clones of it.
                                drNewRow[dc.ColumnName] = dr[dc.ColumnName];
                            }
                            _i_dtDataTableSort1.Rows.Add(drNewRow);
                        }
                    }
                    else
                    {
                        switch (_i_sboGridSortType)
                        {
                            case SAPbouiCOM.BoGridSortType.gst_Ascending:
                                _i_drDataRowSort = _i_dtDataTableSort1.Select("''=''", "[" + _i_sGridSortColumn + "] desc");
                                break;
                            default:
                                _i_drDataRowSort = _i_dtDataTableSort1.Select("''=''", "[" + _i_sGridSortColumn + "]");
                                break;
                        }
                        _i_dtDataTableSort0.Clear();
                        foreach (System.Data.DataRow dr in _i_drDataRowSort)
                        {
                            drNewRow = _i_dtDataTableSort0.NewRow();
                            foreach (System.Data.DataColumn dc in _i_dtDataTable.Columns)
                            {
                                drNewRow[dc.ColumnName] = dr[dc.ColumnName];
                            }
                            _i_dtDataTableSort0.Rows.Add(drNewRow);
                        }
                    }
                    //Smerovanie pre triedenie
                    _i_bSort0 = !_i_bSort0;
                }
                else
                {
                    // Load mode runs once per CALLAZA_m_LoadForm: both copies are cloned from the
                    // mirror's schema, and only _i_dtDataTableSort0 receives the rows, keeping
                    // _i_bSort0 true and correct.
                    _i_dtDataTableSort0 = _i_dtDataTable.Clone();
                    _i_dtDataTableSort1 = _i_dtDataTable.Clone();
                    foreach (System.Data.DataRow dr in _i_dtDataTable.Rows)
                    {
                        drNewRow = _i_dtDataTableSort0.NewRow();
                        foreach (System.Data.DataColumn dc in _i_dtDataTable.Columns)
                        {
                            drNewRow[dc.ColumnName] = dr[dc.ColumnName];
                        }
                        _i_dtDataTableSort0.Rows.Add(drNewRow);
                    }
                    _i_dtDataTableSort0.Dispose();
                }
            }
            catch (Exception e) { throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_HandleSort :: " + e.Message); }
        }

        #endregion 
    }
}

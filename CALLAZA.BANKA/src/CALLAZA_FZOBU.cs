/*
 * Opens a bank add-on form in one of three modes and fills the matching grid from a configured
 * query. The constructor reads the mode code from a CALLAZA_SAPMENU parent and loads three queries
 * from the SQL source file. The load event then picks the pane level, grid uid and active query
 * into shared fields, which CALLAZA_m_LoadForm and m_RefreshGrid read, so they must be set first.
 * A refresh reads the grid's XML configuration, turns column uids into aliases inside the query,
 * runs it into the SAP data table, and applies each column's settings. It also copies the rows
 * into a typed System.Data.DataTable whose first column holds the row index.
 */
using System;
using System.Linq;
using SAPbouiCOM;
using System.Windows.Forms;

namespace CALLAZA.BANKA
{
    public partial class CALLAZA_FZOBU : CALLAZA.Base.Form.CALLAZA_Form
	{
		// Fields of the form (the state its constructor and event handlers keep).
		private CALLAZA_AddOn callaza_i_clsAddOn;
		private CALLAZA_SAPMENU _clsSAPMENU;
		/// <summary>
		/// Column-setting rows of the chosen grid mapping, returned by reference from
		/// m_GridSettingBefore and read by m_GridSettingAfter.
		/// </summary>
		private System.Data.DataRow[] _drcGridParam;
		/// <summary>
		/// Typed copy of the last query result, rebuilt from scratch on every refresh.
		/// </summary>
		private System.Data.DataTable _dtDataTable;
		private Grid _sboGrid;
		/// <summary>
		/// Maps each configured column uid to its alias, at most 20 characters long;
		/// CALLAZA_m_LoadForm reads it to find the overview's link column.
		/// </summary>
		private System.Collections.Hashtable _htGridMapping;
		private SAPbouiCOM.DataTable _sboDataTable;
		/// <summary>
		/// _sSelect is the query for the active mode and still holds column uids; the three
		/// mode-specific queries are kept so the right one can be copied in at load.
		/// </summary>
		private string _sFormMode, _sGrid, _sSelect, _sSelectIban, _sSelectOud, _sSelectPrehlad;

		/// <summary>
		/// The mode is read only when the parent's exact full type name is
		/// CALLAZA.BANKA.CALLAZA_SAPMENU, so a derived type would not match; otherwise _sFormMode
		/// stays empty and the load event picks no grid.
		/// </summary>
		public CALLAZA_FZOBU(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject) : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
		{
			callaza_i_sFormName = "CALLAZA_FZOBU";
			callaza_i_sErrMsg = string.Empty;
            _sFormMode = "";
            _sSelect = "";
            _sSelectIban = "";
            _sSelectOud = "";
            _sSelectPrehlad = "";
            callaza_i_clsAddOn = callaza_a_clsAddOn;
            if (CALLAZA_p_ParentObject != null && CALLAZA_p_ParentObject.GetType().FullName == "CALLAZA.BANKA.CALLAZA_SAPMENU")
            {
                _clsSAPMENU = (CALLAZA_SAPMENU)CALLAZA_p_ParentObject;
                _sFormMode = _clsSAPMENU.CALLAZA_p_KodCiselnika;
            }
            // Queries 1, 2 and 3 serve modes I, O and P. All three are read here whatever the
            // mode.
            _sSelectIban = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 1);
            _sSelectOud = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 2);
            _sSelectPrehlad = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 3);
        }

        #region Referencia do doplnku a business objektu

        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get { return callaza_i_clsAddOn; }
        }

        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            // Resolved through the add-on on every access rather than cached on the form.
            get { return CALLAZA_p_AddOn.CALLAZA_p_Bussiness; }
        }
        #endregion
        #region Udalosti formulara a jeho ovladacich prvkov
        /// <summary>
        /// Picks the title, pane level, grid and query for the mode, binds a data table to the grid
        /// uid, then loads the grid.
        /// </summary>
        protected override void CALLAZA_m_FormLoadEvent()
		{
            try
            {
                // Each mode sets its own pane level and grid uid. The pane level is checked again
                // in CALLAZA_m_LoadForm to pick the overview grid.
                switch (_sFormMode)
                {
                    case "I":
                        this.CALLAZA_p_SboForm.Title = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_FormLoadEvent_01");
                        this.CALLAZA_p_SboForm.PaneLevel = 1;
                        _sGrid = "CALLAZA_GIBAN";
                        this.CALLAZA_p_SboForm.Settings.MatrixUID = _sGrid;
                        _sSelect = _sSelectIban;
                        break;
                    case "O":
                        // The pane level 2 assignment shares this line with the title.
                        this.CALLAZA_p_SboForm.Title = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_FormLoadEvent_02");                        this.CALLAZA_p_SboForm.PaneLevel = 2;
                        _sGrid = "CALLAZA_GOUD";
                        this.CALLAZA_p_SboForm.Settings.MatrixUID = _sGrid;
                        _sSelect = _sSelectOud;
                        break;
                    case "P":
                        this.CALLAZA_p_SboForm.Title = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_FormLoadEvent_03");                        
                        this.CALLAZA_p_SboForm.PaneLevel = 3;
                        _sGrid = "CALLAZA_GOCRB";
                        this.CALLAZA_p_SboForm.Settings.MatrixUID = _sGrid;
                        _sSelect = _sSelectPrehlad;
                        break;
                    default:
                        break;
                }
                               
                
                // The grid handle is cached so CALLAZA_m_LoadForm can reach its columns after the
                // refresh.
                _sboGrid = ((SAPbouiCOM.Grid)(this.CALLAZA_p_SboForm.Items.Item(_sGrid).Specific));
                // The data table is registered under the same uid as the grid it feeds.
                _sboDataTable = this.CALLAZA_p_SboForm.DataSources.DataTables.Add(_sGrid);
                this.CALLAZA_m_LoadForm();

            }
            catch
            {
            }
            // Runs even when anything above failed, because the catch is empty.
            base.CALLAZA_m_FormLoadEvent();
		}

        /// <summary>
        /// Freezes the form, refreshes the grid with mapping index 1, sets the overview link
        /// column, then switches the form to OK mode.
        /// </summary>
        private void CALLAZA_m_LoadForm()
        {
            bool tmpIsFormLocked = false;
            try
            {
                //re-load form otherwise SAP crushed on switching tabs
                this.CALLAZA_p_SboForm.Freeze(true);
                // The flag is set only after Freeze succeeds, so the finally block unfreezes only
                // a form that was frozen.
                tmpIsFormLocked = true;

                m_RefreshGrid(this.CALLAZA_p_SboForm, _sGrid, 1, ref _sboDataTable, ref _dtDataTable, ref _htGridMapping, ref _drcGridParam);
                // On the overview pane, the S_CALLAZA_CC column is linked to object type 2, which
                // gives it a link arrow. This requires S_CALLAZA_CC to be in the mapping, or the
                // Hashtable lookup returns null and ToString throws.
                if (this.CALLAZA_p_SboForm.PaneLevel == 3)
                {
                    ((EditTextColumn)this._sboGrid.Columns.Item(this._htGridMapping["S_CALLAZA_CC"].ToString())).LinkedObjectType
                    = "2";

                }
                // Reached only when the refresh and the link-column step did not throw.
                CALLAZA_m_ModeOk();
            }
            catch (Exception exc)
            {
                throw exc;
            }
            finally
            {
                if (tmpIsFormLocked) 
                {
                    this.CALLAZA_p_SboForm.Freeze(false);
                    this.CALLAZA_p_SboForm.Update();
                }
                // The status bar is cleared in every case, including when an exception leaves this
                // method.
                this.CALLAZA_p_SboApplication.StatusBar.SetText
                    (
                        ""
                    , SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_None
                    );
            }
            return;
        }
        #endregion

        /// <summary>
        /// Reads the form's XML configuration and finds the item_grid row whose uid equals the
        /// grid. Through the item_grid_mapping_grid relation it takes the child mapping whose uid
        /// equals the index. For each of that mapping's columns it replaces the uid in the query
        /// with its alias and records uid to alias. The result is empty when the grid or index is
        /// not found, and the caller skips the query in that case.
        /// </summary>
        public System.Collections.Hashtable m_GridSettingBefore(string callaza_a_sXmlFilePath, SAPbouiCOM.Form callaza_a_sboForm, string callaza_a_sGrid, int callaza_a_iIndex, ref string callaza_a_sSelect, ref System.Data.DataRow[] callaza_a_drcGridParam)
        {
            System.Collections.Hashtable tmpHtGridMapping = new System.Collections.Hashtable();
            System.Data.DataSet tmpDSsqlForms = new System.Data.DataSet();

            try
            {
                tmpDSsqlForms.ReadXml(callaza_a_sXmlFilePath);
                try
                {
                    bool tmpFound = false;
                    // The uid is pasted into the filter text, so an apostrophe in it breaks the
                    // expression and lands in the inner catch.
                    System.Data.DataRow[] tmpDrcItemGrid = tmpDSsqlForms.Tables["item_grid"].Select("uid='" + callaza_a_sGrid + "'");
                    System.Data.DataRow[] tmpDrcItemGridMapping = null;

                    if (tmpDrcItemGrid.Length > 0) // grid found
                    {
                        System.Data.DataRow[] tmpDrcGridMapping = tmpDrcItemGrid[0].GetChildRows("item_grid_mapping_grid");

                        if (tmpDrcGridMapping.Length > 0)
                        {
                            foreach (System.Data.DataRow tmpRowGridMapping in tmpDrcGridMapping)
                            {
                                // Matched as text: index 1 matches a mapping uid of "1" but not
                                // "01".
                                if (tmpRowGridMapping["uid"].ToString() == callaza_a_iIndex.ToString()) // index
                                {
                                    tmpDrcItemGridMapping = tmpRowGridMapping.GetChildRows("mapping_grid_gridcolumn");

                                    string tmpUid;
                                    string tmpAlias;
                                    foreach (System.Data.DataRow tmpRow in tmpDrcItemGridMapping)
                                    {
                                        tmpUid = tmpRow["uid"].ToString().Trim();
                                        tmpAlias = tmpRow["alias"].ToString().Trim();

                                        // Example: a 25-character alias is cut to its first 20
                                        // characters and written back to the row, so
                                        // m_GridSettingAfter finds the column under the shortened
                                        // name.
                                        if (tmpAlias.Length > 20) { tmpAlias = tmpAlias.Substring(0, 20); tmpRow["alias"] = tmpAlias; } // aliases are max 20 characters long (SAP requirement)
                                        // A plain text replacement over the whole query in row
                                        // order, so every occurrence of the uid text changes,
                                        // including one inside a longer name.
                                        callaza_a_sSelect = callaza_a_sSelect.Replace(tmpUid, tmpAlias);
                                        // A repeated uid makes Hashtable.Add throw, which the
                                        // inner catch reports as a configuration error; rows added
                                        // before it stay in the returned table.
                                        tmpHtGridMapping.Add(tmpUid, tmpAlias);
                                    }
                                    callaza_a_drcGridParam = tmpDrcItemGridMapping;
                                    tmpFound = true;
                                    break;
                                }
                            }
                        }
                    }

                    // Only a message is shown; the empty table returned tells the caller not to
                    // run the query.
                    if (!tmpFound) // config error
                    {
                        callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "m_GridSettingBefore_02");//Chyba v konfiguračói mriežky %par1%.
                        callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", callaza_a_sGrid.ToString());
                        this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                    }
                }
                catch
                {
                    callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "m_GridSettingBefore_02");//Chyba v konfiguračói mriežky %par1%.
                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", callaza_a_sGrid.ToString());
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                }

            }
            catch
            {
                // Any failure reading the XML, not only a missing file, is reported with the file
                // path.
                callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "m_GridSettingBefore_01");//Chýba XML súbor s konfiguráciou %par1%.
                callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", callaza_a_sXmlFilePath);
                this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
            }
            finally
            {
                if (tmpDSsqlForms != null)
                {
                    tmpDSsqlForms.Dispose();
                }
            }
            return tmpHtGridMapping;
        }

        /// <summary>
        /// Applies each mapping row to the grid column named by its alias: type, optional width,
        /// the boolean flags and optional fore color. An exception on any row, for example an alias
        /// that is not a column of the query result, stops the remaining rows and shows one
        /// message.
        /// </summary>
        public void m_GridSettingAfter(SAPbouiCOM.Form callaza_a_sboForm, string callaza_a_sGrid, System.Data.DataRow[] callaza_a_drcGridParam)
        {
            try
            {
                SAPbouiCOM.Grid tmpGrid = (SAPbouiCOM.Grid)(callaza_a_sboForm.Items.Item(callaza_a_sGrid).Specific);

                if (callaza_a_drcGridParam.Length > 0)
                {
                    string tmpUid;
                    string tmpAlias;
                    string tmpColumnType;
                    string tmpWidth;
                    string tmpEditable;
                    string tmpVisible;
                    string tmpSortable;
                    string tmpRightJustified;
                    string tmpAffectsFormMode;
                    string tmpForeColor;

                    foreach (System.Data.DataRow tmpRow in callaza_a_drcGridParam)
                    {
                        tmpUid = tmpRow["uid"].ToString();
                        tmpAlias = tmpRow["alias"].ToString();
                        tmpColumnType = tmpRow["columntype"].ToString();
                        tmpWidth = tmpRow["width"].ToString();
                        tmpEditable = tmpRow["editable"].ToString();
                        tmpVisible = tmpRow["visible"].ToString();
                        tmpSortable = tmpRow["sortable"].ToString();
                        tmpRightJustified = tmpRow["rightjustified"].ToString();
                        tmpAffectsFormMode = tmpRow["affectsformmode"].ToString();
                        tmpForeColor = tmpRow["forecolor"].ToString();

                        // Any column type not listed, including an empty one, becomes an edit text
                        // column.
                        switch (tmpColumnType)
                        {
                            case "gct_CheckBox":
                                tmpGrid.Columns.Item(tmpAlias).Type = SAPbouiCOM.BoGridColumnType.gct_CheckBox;
                                break;
                            case "gct_ComboBox":
                                tmpGrid.Columns.Item(tmpAlias).Type = SAPbouiCOM.BoGridColumnType.gct_ComboBox;
                                break;
                            case "gct_Picture":
                                tmpGrid.Columns.Item(tmpAlias).Type = SAPbouiCOM.BoGridColumnType.gct_Picture;
                                break;
                            default:
                                tmpGrid.Columns.Item(tmpAlias).Type = SAPbouiCOM.BoGridColumnType.gct_EditText;
                                break;
                        }
                        // An empty width or color leaves the grid's own value in place.
                        if (tmpWidth != "") { tmpGrid.Columns.Item(tmpAlias).Width = CALLAZA_m_ParseInt(tmpWidth); }
                        // Flags are true only for the exact text "1"; an empty or other value
                        // gives false.
                        tmpGrid.Columns.Item(tmpAlias).Editable = (tmpEditable == "1" ? true : false);
                        tmpGrid.Columns.Item(tmpAlias).Visible = (tmpVisible == "1" ? true : false);
                        tmpGrid.Columns.Item(tmpAlias).TitleObject.Sortable = (tmpSortable == "1" ? true : false);
                        tmpGrid.Columns.Item(tmpAlias).RightJustified = (tmpRightJustified == "1" ? true : false);
                        tmpGrid.Columns.Item(tmpAlias).AffectsFormMode = (tmpAffectsFormMode == "1" ? true : false);
                        if (tmpForeColor != "") { tmpGrid.Columns.Item(tmpAlias).ForeColor = CALLAZA_m_ParseInt(tmpForeColor); }
                    }
                }
            }
            catch
            {
                callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "m_GridSettingAfter_01");//Error during setting grid %par1% parameters
                callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", callaza_a_sGrid.ToString());
                this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
            }
        }

        /// <summary>
        /// Hides the grid, builds and runs the query, styles the columns, and rebuilds the typed
        /// copy. It reports any error in a message box and does not rethrow, so CALLAZA_m_LoadForm
        /// carries on to its link-column step.
        /// </summary>
        public void m_RefreshGrid(SAPbouiCOM.Form a_sboForm, string a_sGrid, int a_iIndex, ref SAPbouiCOM.DataTable a_sboDataTable, ref System.Data.DataTable a_dtDataTable, ref System.Collections.Hashtable a_htGridMapping, ref System.Data.DataRow[] a_drcGridParam)
        {
            // This freeze nests inside the one in CALLAZA_m_LoadForm. The finally block always
            // unfreezes this level.
            a_sboForm.Freeze(true);
            try
            {
                SAPbouiCOM.Item ao_item = a_sboForm.Items.Item(a_sGrid);
                SAPbouiCOM.Grid ao_grid = ((SAPbouiCOM.Grid)(ao_item.Specific));

                ao_item.Visible = false;

                // A copy is passed by reference so the alias replacement never changes _sSelect,
                // which keeps its uids for the next refresh.
                string ao_select = _sSelect;
                this.CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();
                // The XML path is the forms directory, the form's TypeEx and the data-source
                // extension joined as text.
                a_htGridMapping = m_GridSettingBefore(CALLAZA_p_AddOn.CALLAZA_p_FormsDirectoryPath + a_sboForm.TypeEx + CALLAZA_p_AddOn.CALLAZA_p_FormDataSourceExtension, a_sboForm, a_sGrid, a_iIndex, ref ao_select, ref a_drcGridParam);

                // Without a mapping the query is not run and the grid keeps its previous data, but
                // it is still resized and shown again.
                if (a_htGridMapping.Count > 0)
                {
                    //Naplnenie datatable sboDataTable
                    a_sboDataTable.ExecuteQuery(ao_select);
                    //grid - zdroj datatable sboDataTable
                    ao_grid.DataTable = a_sboDataTable;
                    m_GridSettingAfter(a_sboForm, a_sGrid, a_drcGridParam);
                    //--------------------------------- Pouzite metody DataColums->Add pre typeof(int), typeof(decimal), typeof(DateTime) urychluje spracovanie DataTable.NewRow() viac ako 100x oproti (string).Dosledok: vrazne rychlejsie dosadzovanie datatableData do griedviewData
                    // clear a_dtDataTable
                    a_dtDataTable = new System.Data.DataTable();

                    // naplnenie typu stlpcov zdrojovej sboDataTable 
                    for (int i = 0; i < a_sboDataTable.Columns.Count; i++)
                    {
                        // Integer becomes int, float becomes decimal, date becomes DateTime, and
                        // any other SAP type is stored as string.
                        SAPbouiCOM.DataColumn tmpColumn = a_sboDataTable.Columns.Item(i);
                        switch (tmpColumn.Type)
                        {
                            case SAPbouiCOM.BoFieldsType.ft_Integer:
                                a_dtDataTable.Columns.Add(tmpColumn.Name, typeof(int));
                                break;
                            case SAPbouiCOM.BoFieldsType.ft_Float:
                                a_dtDataTable.Columns.Add(tmpColumn.Name, typeof(decimal));
                                break;
                            case SAPbouiCOM.BoFieldsType.ft_Date:
                                a_dtDataTable.Columns.Add(tmpColumn.Name, typeof(System.DateTime));
                                break;
                            default:
                                a_dtDataTable.Columns.Add(tmpColumn.Name, typeof(string));
                                break;
                        }
                    }

                    // prenesenie prvku sboDataTable a do a_dtDataTable
                    for (int i = 0; i < a_sboDataTable.Rows.Count; i++)
                    {
                        System.Data.DataRow tmpDataRow = a_dtDataTable.NewRow();

                        foreach (System.Data.DataColumn tmpColumn in a_dtDataTable.Columns)
                        {
                            switch (tmpColumn.DataType.FullName)
                            {
                                case "System.Int32":
                                    tmpDataRow[tmpColumn.ColumnName] = CALLAZA_m_ParseInt(a_sboDataTable.GetValue(tmpColumn.ColumnName, i).ToString());
                                    break;
                                case "System.Decimal":
                                    tmpDataRow[tmpColumn.ColumnName] = CALLAZA_m_ParseDecimal(a_sboDataTable.GetValue(tmpColumn.ColumnName, i).ToString());
                                    break;
                                case "System.DateTime":
                                    // Dates are read as objects first so a null value can become
                                    // DBNull before ToString is called.
                                    object tmpDateTime = a_sboDataTable.GetValue(tmpColumn.ColumnName, i);
                                    if (tmpDateTime == null) // cistav de to nuly narazaju, a null sa neda kovertovat -> prepisat to a neriesit to kde to najdeme
                                        tmpDataRow[tmpColumn.ColumnName] = System.DBNull.Value;
                                    else
                                        tmpDataRow[tmpColumn.ColumnName] = CALLAZA_m_ParseDateTime(tmpDateTime.ToString());
                                    break;
                                default:
                                    tmpDataRow[tmpColumn.ColumnName] = a_sboDataTable.GetValue(tmpColumn.ColumnName, i).ToString();
                                    break;
                            }
                        }
                        //no check of duplicte primariy key here
                        a_dtDataTable.Rows.Add(tmpDataRow);
                    }

                    // Overwrites the first column of both tables with the row position; with three
                    // rows both get 0, 1 and 2, so a grid row index also addresses the typed copy.
                    for (int i = 0; i < a_sboDataTable.Rows.Count; i++)
                    {
                        a_sboDataTable.SetValue(0, i, i);
                        a_dtDataTable.Rows[i][0] = i;
                    }


                }
                // Runs whether or not the query ran, then the grid is shown again.
                ao_grid.AutoResizeColumns();
                ao_item.Visible = true;

            }
            catch (Exception exc)
            {
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(exc.Message, 1, "", "", "");
            }
            finally
            {
                // Releases only this method's freeze; the outer freeze from CALLAZA_m_LoadForm is
                // released there.
                a_sboForm.Freeze(false);
            }
        }
    }
}

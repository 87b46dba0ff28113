/*
 * Shows either receivables or payables for a period and branch in one grid on a two-pane form,
 * with the mode, dates and branch taken from the parent form. The constructor loads two SQL texts
 * from the form's SQL source: the first for receivables and the second for payables. On load, the
 * mode picks the pane, the grid UID and the query, and fills the query's placeholders.
 * CALLAZA_m_LoadForm then calls m_RefreshGrid. That call uses m_GridSettingBefore to map SQL
 * aliases to grid aliases from the form's XML data source, runs the query, and applies column
 * settings through m_GridSettingAfter. It then copies the rows into a System.Data.DataTable. The
 * methods share _i_sSelect, _i_sGrid, the SBO data table, the grid mapping and the column
 * parameter rows, so the load handler must set them before the refresh runs.
 */
using System;
using CALLAZA.Base;
using CALLAZA.Base.Form;
using SAPbouiCOM;
using System.Data;
using System.Collections;
namespace CALLAZA.LEGVYKAZY
{
    /// <summary>
    /// Klasa <c>CALLAZA_FZPNPSK</c> obsahuje : definici konstruktoru třidy <c>CALLAZA_FZPNPSK</c> a podprogramy obsluhující události jednotlivých prvků formuláře.
    /// </summary>
    public partial class CALLAZA_FZPNPSK : CALLAZA_Form
    {
        #region "Definition: Constructor of class CALLAZA_FZPNPSK"
        /// <summary>
        /// The base constructor runs first. This body then sets the fields that the load handler
        /// and the grid methods read later.
        /// </summary>
        public CALLAZA_FZPNPSK(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject): base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            // This name is the key for every language lookup through CALLAZA_m_GetErrMsgForm in
            // this class, so it must match the form's entries in the message resources.
            this.callaza_i_sFormName = "CALLAZA_FZPNPSK";  
            callaza_i_sErrMsg = string.Empty;

            // The query fields start as empty strings, not null, so the Replace calls in
            // CALLAZA_m_FormLoadEvent never hit a null reference when no mode matches.
            _i_sFormMode = "";
            _i_sSelect = "";
            _i_sSelectPohladavky25a = "";
            _i_sSelectZavazky53b = "";

            // This must come before the two query loads below, because CALLAZA_p_Bussiness reaches
            // the business object through CALLAZA_p_AddOn, which returns this field.
            callaza_i_clsAddOn = callaza_a_clsAddOn;
            
            // The period, branch and mode come only from a CALLAZA_FVPNPSK parent, matched by full
            // type name. With any other parent _i_sFormMode stays empty.
            if (this.CALLAZA_p_ParentObject != null && this.CALLAZA_p_ParentObject.GetType().FullName == "CALLAZA.LEGVYKAZY.CALLAZA_FVPNPSK")  
            {
                // The parent reference is kept so the load handler can later read the period and
                // branch from it.
                callaza_i_clsFVPNPSK = (CALLAZA_FVPNPSK)this.CALLAZA_p_ParentObject;                
                _i_sFormMode = callaza_i_clsFVPNPSK.CALLAZA_p_FormMode;
            }

            // Index 1 is the receivables query, used by mode "P".
            _i_sSelectPohladavky25a = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 1);
            // Index 2 is the payables query, used by mode "Z".
            _i_sSelectZavazky53b = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 2);
        }
        #endregion

        #region "Property - His one"
        #region  "CALLAZA_p_AddOn" 
        /// <summary>
        /// Returns the add-on stored by the constructor. It is null only if read before that
        /// assignment.
        /// </summary>
        public  CALLAZA.LEGVYKAZY.CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get
            {
                return this.callaza_i_clsAddOn;
            }
        }
        #endregion  

        #region "CALLAZA_p_Bussiness"
        /// <summary>
        /// Passes through to the add-on's business object, which supplies the SQL texts from XML.
        /// </summary>
        public CALLAZA.LEGVYKAZY.CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get
            {
                return this.CALLAZA_p_AddOn.CALLAZA_p_Bussiness;
            }
        }
        #endregion
        #endregion

        #region "Procedures for handling events: - events of the <Form>"
        
        /// <summary>
        /// Prepares the grid and query for the chosen mode, then fills the grid. Any failure here
        /// is swallowed, and the base load handler still runs afterwards.
        /// </summary>
        protected override void CALLAZA_m_FormLoadEvent()
        {
            try
            {
                // Only "P" and "Z" are handled. Any other value leaves the pane, the grid UID and
                // the query unset.
                switch (this._i_sFormMode)
                {
                    case "P":
                        // The title text comes from the language resource, keyed by this form's
                        // name and an identifier for each mode.
                        this.CALLAZA_p_SboForm.Title = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_FormLoadEvent_01");
                        // The pane level chosen here is read again in CALLAZA_m_LoadForm to choose
                        // the linked object type, so the pane and the grid must agree.
                        this.CALLAZA_p_SboForm.PaneLevel = 1;

                        this._i_sGrid = "CALLAZA_GPOHL";
                        // This makes the grid the form's settings target for this mode.
                        this.CALLAZA_p_SboForm.Settings.MatrixUID = this._i_sGrid;
                        // Only the placeholders are filled in this field. Alias renaming is
                        // applied later to a copy in m_RefreshGrid.
                        this._i_sSelect = _i_sSelectPohladavky25a;                        
                        break;
                    case "Z":
                        this.CALLAZA_p_SboForm.Title = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_FormLoadEvent_02");
                        this.CALLAZA_p_SboForm.PaneLevel = 2;

                        this._i_sGrid = "CALLAZA_GZAV";
                        this.CALLAZA_p_SboForm.Settings.MatrixUID = this._i_sGrid;
                        this._i_sSelect = _i_sSelectZavazky53b;
                        break;
                }


                // Each placeholder in the query text is replaced by plain string substitution,
                // with single quotes doubled so a value cannot end an SQL literal early. A null
                // date or branch becomes an empty string. If no mode matched above, _i_sSelect is
                // still empty and these replacements do nothing. callaza_i_clsFVPNPSK is only set
                // when the parent is CALLAZA_FVPNPSK; with any other parent this throws, the empty
                // catch swallows it, and the form loads with no grid.
                _i_sSelect = _i_sSelect.Replace("callaza_paramDenOd", (callaza_i_clsFVPNPSK.CALLAZA_p_DatumOd ?? "").Replace("'", "''"));
                _i_sSelect = _i_sSelect.Replace("callaza_paramDenDo", (callaza_i_clsFVPNPSK.CALLAZA_p_DatumDo ?? "").Replace("'", "''"));
                _i_sSelect = _i_sSelect.Replace("callaza_paramPobocka", (callaza_i_clsFVPNPSK.CALLAZA_p_Pobocka ?? "").Replace("'", "''"));

                // Caches the grid control for this form.
                this._i_sboGrid = (Grid)this.CALLAZA_p_SboForm.Items.Item(this._i_sGrid).Specific;
                // Adds a form data table with the same UID as the grid. m_RefreshGrid runs the
                // query into it through the ref parameter.
                this._i_sboDataTable = this.CALLAZA_p_SboForm.DataSources.DataTables.Add(this._i_sGrid);

                
                // This runs only after the query text and the data table are ready, because the
                // refresh reads both.
                this.CALLAZA_m_LoadForm();
                                 
            }
            catch
            {
            }
            // Runs after the try/catch, so the base handler is called whether or not loading
            // succeeded.
            base.CALLAZA_m_FormLoadEvent();
        }
      #endregion
      #region "Procedures"
        /// <summary>
        /// Fills the grid for the current pane, then sets the document column's link target, with
        /// the form frozen while it works.
        /// </summary>
        private void CALLAZA_m_LoadForm() 
        {
            // The flag makes the finally block unfreeze only if Freeze(true) succeeded.
            bool bSetLockDisplay = false;
         
            try
            {
                this.CALLAZA_p_SboForm.Freeze(true);
                bSetLockDisplay = true;

                // Index 1 selects the mapping_grid entry with uid "1" under this grid in the XML
                // data source. The refresh replaces the data table, mapping and parameter fields
                // through ref.
                this.m_RefreshGrid(this.CALLAZA_p_SboForm, 
                    this._i_sGrid,
                    1, 
                    ref this._i_sboDataTable,
                    ref this._i_dtDataTable,
                    ref this._i_htGridMapping,
                    ref this._i_drcGridParam );


                // The document number column is found through its SQL alias "S_CALLAZA_DOCE", so
                // that alias must be in the grid mapping. Object type 13 links to A/R invoices and
                // 18 to A/P invoices, matching the receivables and payables panes.
                EditTextColumn sboEditTextColumn = (EditTextColumn)this._i_sboGrid.Columns.Item(this._i_htGridMapping["S_CALLAZA_DOCE"].ToString());
                    
                // Pane 1 was set for mode "P" and pane 2 for mode "Z". Any other pane leaves the
                // column without a link.
                switch (this.CALLAZA_p_SboForm.PaneLevel)
                {
                    case 1://Pohledávky
                        sboEditTextColumn.LinkedObjectType = "13";
                        break;
                    case 2://Závazky
                        sboEditTextColumn.LinkedObjectType = "18";
                        break;
                }

                this.CALLAZA_m_ModeOk();
                
             }
             catch(Exception ex)
             {
                 // Passes the failure to the caller after the finally block has unfrozen the form.
                 throw ex;
             }
             finally
             {
                if (bSetLockDisplay == true)
                {
                     this.CALLAZA_p_SboForm.Freeze(false);
                     // Update redraws the form after it is unfrozen, so the refreshed grid becomes
                     // visible.
                     this.CALLAZA_p_SboForm.Update();
                }
                // The status bar is cleared whether or not loading succeeded.
                this.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
             }
        }		
		#endregion

        /// <summary>
        /// <c>m_GridSettingBefore</c> definition of grid setting before row data loading 
        /// </summary>
        /// <param name ="callaza_a_sXmlFilePath" >Xml file source </param>
        /// <param name ="callaza_a_sboForm" >Form owner </param>
        /// <param name ="callaza_a_sGrid" >Grid SBO </param>
          
        public Hashtable m_GridSettingBefore(string callaza_a_sXmlFilePath ,  SAPbouiCOM.Form callaza_a_sboForm , string callaza_a_sGrid  , int callaza_a_iIndex, ref string callaza_a_sSelect  , ref DataRow[] callaza_a_drcGridParam )
        {
            // The mapping goes from SQL alias to grid alias. It stays empty or partly filled when
            // reading fails, and callers use an empty mapping to skip the query.
            Hashtable htGridMapping = new Hashtable();
            
            DataSet formDataSource = new DataSet();
            try
            {                
                // If the file is missing or malformed, control goes to the outer catch, which
                // shows message _01 with the file path.
                formDataSource.ReadXml(callaza_a_sXmlFilePath);
                try
                {
                    bool bIndexExists = false;

                    // Finds the grid's item_grid row by UID. The UID is placed directly into the
                    // filter expression.
                    DataRow[] drsItemGrid = formDataSource.Tables["item_grid"].Select("uid='" + callaza_a_sGrid + "'");
                    DataRow[] drsGridColumn = null;
                    if (drsItemGrid.Length > 0)
                    {
                        // The child rows come through the relation that ReadXml builds from the
                        // nested XML elements.
                        DataRow[] drsItemGridMappingGrid = drsItemGrid[0].GetChildRows("item_grid_mapping_grid");

                        if (drsItemGridMappingGrid.Length > 0)
                        {
                            foreach (DataRow drsItemGridMappingGridNo in drsItemGridMappingGrid)
                            {
                                // Matches the entry by text. For example, index 1 matches an entry
                                // whose uid is "1".
                                if (drsItemGridMappingGridNo["uid"].ToString() == callaza_a_iIndex.ToString())
                                {
                                    drsGridColumn = drsItemGridMappingGridNo.GetChildRows("mapping_grid_gridcolumn");

                                    foreach (DataRow drsGridColumnNo in drsGridColumn)
                                    {
                                        // In a column row, "uid" holds the alias used in the SQL
                                        // text and "alias" holds the grid column name.
                                        string sAlias_SQL = drsGridColumnNo["uid"].ToString().Trim();
                                        string sAlias_GRID = drsGridColumnNo["alias"].ToString().Trim();

                                        // Grid aliases longer than 20 characters are cut to their
                                        // first 20. The cut value is written back to the row so
                                        // that m_GridSettingAfter, which reads "alias", finds the
                                        // same column name.
                                        if (sAlias_GRID.Length > 20)
                                        {
                                            sAlias_GRID = sAlias_GRID.Substring(0, 20);
                                            drsGridColumnNo["alias"] = sAlias_GRID;
                                        }

                                        // This is a plain substring replace over the whole query,
                                        // so every occurrence of the SQL alias text is renamed,
                                        // wherever it appears.
                                        callaza_a_sSelect = callaza_a_sSelect.Replace(sAlias_SQL, sAlias_GRID);

                                        // Hashtable.Add throws on a duplicate SQL alias. The inner
                                        // catch then shows message _02, and the mapping returned
                                        // holds only the entries added before it.
                                        htGridMapping.Add(sAlias_SQL, sAlias_GRID);
                                    }

                                    // The parameter rows are replaced only when the index is
                                    // found. Otherwise the caller's previous value stays.
                                    callaza_a_drcGridParam = drsGridColumn;
                                    bIndexExists = true;
                                    // Only the first entry with a matching index is used.
                                    break;
                                }
                            }
                        }
                    }

                    // Reached when the grid UID or the index has no entry. The user gets message
                    // _02 with the grid UID, and the returned mapping is empty.
                    if (bIndexExists == false)
                    {
                        this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "m_GridSettingBefore_02");
                        this.callaza_i_sErrMsg = this.callaza_i_sErrMsg.Replace("%par1%", callaza_a_sGrid.ToString());
                        this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, "", "", "");
                    }

                }
                catch
                {
                    this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "m_GridSettingBefore_02");
                    this.callaza_i_sErrMsg = this.callaza_i_sErrMsg.Replace("%par1%", callaza_a_sGrid.ToString());
                    this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, "", "", "");
                }
            }
            catch
            {
                this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "m_GridSettingBefore_01");
                this.callaza_i_sErrMsg = this.callaza_i_sErrMsg.Replace("%par1%", callaza_a_sXmlFilePath);
                this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, "", "", "");
            }
            finally            
            {
                if ( formDataSource != null)
                {
                    formDataSource.Dispose();                    
                }               
            }

            // The mapping is returned even after an error, so callers must check Count.
            return htGridMapping;
        }


        /// <summary>
        /// <c>m_GridSettingAfter</c> definition of grid setting after row data loading
        /// </summary>
        /// <param name ="callaza_a_sboForm" >Form owner </param>
        /// <param name ="callaza_a_sGrid" >Grid SBO </param>
        /// <param name ="callaza_a_drcGridParam" >DataRow[] Grid parameter </param>

        public void m_GridSettingAfter(SAPbouiCOM.Form callaza_a_sboForm , string callaza_a_sGrid , DataRow[] callaza_a_drcGridParam )
        {
            try
            {
                // The column settings apply to the grid found by UID on the given form.
                SAPbouiCOM.Grid quoteGrid = (SAPbouiCOM.Grid)callaza_a_sboForm.Items.Item(callaza_a_sGrid).Specific;

                if (callaza_a_drcGridParam.Length > 0)
                {
                    foreach (DataRow callaza_a_drsdrGridParamNo in callaza_a_drcGridParam)
                    {
                        // Each column is addressed by its grid alias, which may have been cut to
                        // 20 characters by m_GridSettingBefore. An alias with no matching query
                        // column throws, and the columns after it keep their default settings.
                        string sAlias = callaza_a_drsdrGridParamNo["alias"].ToString();
                        string sColumnType = callaza_a_drsdrGridParamNo["columntype"].ToString();
                        string sWidth = callaza_a_drsdrGridParamNo["width"].ToString();
                        string sEditable = callaza_a_drsdrGridParamNo["editable"].ToString();
                        string sVisible = callaza_a_drsdrGridParamNo["visible"].ToString();
                        string sSortable = callaza_a_drsdrGridParamNo["sortable"].ToString();
                        string sRightJustified = callaza_a_drsdrGridParamNo["rightjustified"].ToString();
                        string sAffectsformmode = callaza_a_drsdrGridParamNo["affectsformmode"].ToString();
                        string sForecolor = callaza_a_drsdrGridParamNo["forecolor"].ToString();

                        // Any type name not listed, including an empty one, gives an edit-text
                        // column.
                        switch (sColumnType)
                        {
                            case "gct_CheckBox":
                                quoteGrid.Columns.Item(sAlias).Type = SAPbouiCOM.BoGridColumnType.gct_CheckBox;
                                break;
                            case "gct_ComboBox":
                                quoteGrid.Columns.Item(sAlias).Type = SAPbouiCOM.BoGridColumnType.gct_ComboBox;
                                break;
                            case "gct_Picture":
                                quoteGrid.Columns.Item(sAlias).Type = SAPbouiCOM.BoGridColumnType.gct_Picture;
                                break;
                            default:
                                quoteGrid.Columns.Item(sAlias).Type = SAPbouiCOM.BoGridColumnType.gct_EditText;
                                break;
                        }

                        // The width is set only when one is given. Otherwise the grid default
                        // stays until AutoResizeColumns runs in m_RefreshGrid.
                        if (sWidth != "")
                        {
                            quoteGrid.Columns.Item(sAlias).Width = CALLAZA_m_ParseInt(sWidth);
                        }
                        // Each flag is true only for the exact text "1". Values such as "true",
                        // "Y" or an empty string give false.
                        quoteGrid.Columns.Item(sAlias).Editable = (sEditable == "1" ? true : false);
                        quoteGrid.Columns.Item(sAlias).Visible = (sVisible == "1" ? true : false);


                        quoteGrid.Columns.Item(sAlias).TitleObject.Sortable = (sSortable == "1" ? true : false);
                        quoteGrid.Columns.Item(sAlias).RightJustified = (sRightJustified == "1" ? true : false);
                        quoteGrid.Columns.Item(sAlias).AffectsFormMode = (sAffectsformmode == "1" ? true : false);

                        // The fore color is set only when given, and is parsed as an integer color
                        // value.
                        if (sForecolor != "")
                        {
                            quoteGrid.Columns.Item(sAlias).ForeColor = CALLAZA_m_ParseInt(sForecolor);
                        }                                                                          
                    }
                }
            }
            catch
            {
                this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "m_GridSettingAfter_01");
                this.callaza_i_sErrMsg = this.callaza_i_sErrMsg.Replace("%par1%", callaza_a_sGrid.ToString());
                this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, "", "", "");
            }	
        }

       
        /// <summary>
        /// Rebuilds the grid from _i_sSelect, not from a parameter, so the query text must be set
        /// before the call. It returns the mapping, the parameter rows and a plain DataTable copy
        /// through ref. Errors are shown in a message box rather than thrown.
        /// </summary>
        public void m_RefreshGrid(SAPbouiCOM.Form a_sboForm , string a_sGrid , int a_iIndex , ref SAPbouiCOM.DataTable a_sboDataTable ,ref  System.Data.DataTable a_dtDataTable, ref Hashtable a_htGridMapping, ref DataRow[] a_drcGridParam)
        { 
                                                               
            // This freeze is released in the finally block here, inside any freeze the caller
            // already holds.
            a_sboForm.Freeze(true);
            try 
            {
                SAPbouiCOM.Item sboItem = a_sboForm.Items.Item(a_sGrid);                
                SAPbouiCOM.Grid sboGrid = (SAPbouiCOM.Grid)sboItem.Specific;
                // The grid stays hidden while it is rebuilt and is shown again once the columns
                // are resized.
                sboItem.Visible = false;               

                // Alias renaming is applied to this local copy. _i_sSelect keeps its SQL aliases,
                // so each refresh starts from the same text.
                string sSelect = this._i_sSelect;

                this.CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();

                // The XML path is the forms directory, then the form's TypeEx, then the
                // data-source extension.
                a_htGridMapping = this.m_GridSettingBefore(this.CALLAZA_p_AddOn.CALLAZA_p_FormsDirectoryPath + a_sboForm.TypeEx + this.CALLAZA_p_AddOn.CALLAZA_p_FormDataSourceExtension, a_sboForm, a_sGrid, a_iIndex, ref sSelect, ref a_drcGridParam);

                // An empty mapping means the XML was missing, malformed or had no entry for this
                // grid. The query is skipped and the grid is shown with no data. The caller then
                // reads "S_CALLAZA_DOCE" from the empty mapping and gets null, which makes
                // ToString throw.
                if (a_htGridMapping.Count > 0)
                {   
                    // The query runs only with a non-empty mapping, and by then sSelect uses the
                    // grid aliases.
                    a_sboDataTable.ExecuteQuery(sSelect);
                    sboGrid.DataTable = a_sboDataTable;
                  
                    
                    // Column settings are applied after binding, because the grid columns exist
                    // only once the data table is attached.
                    this.m_GridSettingAfter(a_sboForm, a_sGrid, a_drcGridParam);

                    // A new table replaces the caller's through ref, so the caller always gets the
                    // result of the latest refresh.
                    a_dtDataTable = new System.Data.DataTable();
                    
                    SAPbouiCOM.DataColumn dc;                   
                    
                    for (int iColumnNo = 0; iColumnNo < a_sboDataTable.Columns.Count; iColumnNo++)
                    {                                                                   
                        dc = a_sboDataTable.Columns.Item(iColumnNo);
                        
                        // Integer columns become int, float columns become decimal, date columns
                        // become DateTime, and every other type becomes string.
                        switch (dc.Type)
                        {
                            case SAPbouiCOM.BoFieldsType.ft_Integer:
                            {
                                a_dtDataTable.Columns.Add(dc.Name, typeof(int));                                
                                break;
                            }
                            case SAPbouiCOM.BoFieldsType.ft_Float:
                            {
                                a_dtDataTable.Columns.Add(dc.Name, typeof(decimal));                                
                                break;
                            }
                            case SAPbouiCOM.BoFieldsType.ft_Date:
                            {
                                a_dtDataTable.Columns.Add(dc.Name, typeof(DateTime));
                                break;
                            }
                            default:
                                {
                                    a_dtDataTable.Columns.Add(dc.Name, typeof(string));
                                    break;
                                }
                        }
                        
                    }


                    object objValue;
                    DataRow dr;                    
                    // Copies each SBO row into the plain table, converting each value by its
                    // column's .NET type.
                    for (int iRowNo = 0; iRowNo < a_sboDataTable.Rows.Count; iRowNo++)
                    {
                    
                        dr = a_dtDataTable.NewRow();                        

                        foreach (System.Data.DataColumn dcs in a_dtDataTable.Columns)
                        {                            
                            switch (dcs.DataType.FullName)
                            {
                                case "System.Int32":
                                    {
                                        dr[dcs.ColumnName] = this.CALLAZA_m_ParseInt(a_sboDataTable.GetValue(dcs.ColumnName, iRowNo).ToString());
                                        // continue moves to the next column of the same row. The
                                        // row is added only after every column is filled.
                                        continue;
                                    }
                                case  "System.Decimal":
                                    {
                                        dr[dcs.ColumnName] = this.CALLAZA_m_ParseDecimal(a_sboDataTable.GetValue(dcs.ColumnName, iRowNo).ToString());
                                        continue;
                                    }
                                case "System.DateTime":
                                    {
                                        objValue = a_sboDataTable.GetValue(dcs.ColumnName, iRowNo);
                                        // A null date is stored as DBNull. Other values go through
                                        // CALLAZA_m_ParseDateTime.
                                        if (objValue == null)
                                        {
                                            dr[dcs.ColumnName] = System.DBNull.Value;
                                            continue;
                                        }
                                        dr[dcs.ColumnName] = this.CALLAZA_m_ParseDateTime(objValue.ToString());
                                        continue;
                                    }
                                default: 
                                    {
                                        dr[dcs.ColumnName] = a_sboDataTable.GetValue(dcs.ColumnName, iRowNo).ToString();
                                        continue;
                                    }
                            }
                        }                  
                        a_dtDataTable.Rows.Add(dr);                                                                                                 

                    }


                    // Column 0 of both tables is overwritten with the row's position. For example,
                    // a three-row result gets 0, 1 and 2, which keeps the two tables in step row
                    // by row.
                    for (int iRowNo = 0; iRowNo < a_sboDataTable.Rows.Count; iRowNo++)
                    {
                       a_sboDataTable.SetValue(0, iRowNo, iRowNo);                        
                       a_dtDataTable.Rows[iRowNo][0] = iRowNo;                                            
                    }
                }
                // Columns are resized and the grid is shown even when the query was skipped and
                // the grid is empty.
                sboGrid.AutoResizeColumns();
                sboItem.Visible = true;       
                
           }
           catch (Exception ex)
           {
               // Every failure in the refresh ends here as a message box and is not passed to the
               // caller.
               this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
           }
           finally
           {                               
             // The freeze is released whether or not the refresh succeeded.
             a_sboForm.Freeze(false);            
           }            
        }
    }    
}

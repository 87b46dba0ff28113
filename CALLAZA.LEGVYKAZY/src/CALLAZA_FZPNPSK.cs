/*
 * Shows the receivables or payables rows for one period and branch in a grid. The constructor
 * keeps the parent CALLAZA_FVPNPSK and its mode, and reads two SQL texts from the form's SQL
 * source. The load event uses the mode to pick the pane, the grid UID and the SQL text, and fills
 * in the date and branch placeholders. CALLAZA_m_LoadForm then runs m_RefreshGrid. m_RefreshGrid
 * gets a column map from the form's XML data source through m_GridSettingBefore, runs the query
 * into an SBO data table and applies the column layout with m_GridSettingAfter. It then copies the
 * rows into a System.Data.DataTable. _i_sSelect, _i_sGrid and the grid objects are shared between
 * these methods, so the load event must set them before the refresh runs.
 */
using System;
using System.Data;
using System.Collections;

using CALLAZA.Base;
using CALLAZA.Base.Form;

using SAPbouiCOM;
using SAPbobsCOM;

namespace CALLAZA.LEGVYKAZY
{
    /// <summary>
    /// Shows receivables ("P") or payables ("Z") for the period and branch taken from a
    /// CALLAZA_FVPNPSK parent. The mode picks the pane, the grid and the SQL text.
    /// </summary>
    public class CALLAZA_FZPNPSK : CALLAZA_Form
    {
        /// <summary>
        /// Backs CALLAZA_p_AddOn, and so also CALLAZA_p_Bussiness, which reads the business object
        /// through it.
        /// </summary>
        private CALLAZA_AddOn callaza_i_clsAddOn;

        /// <summary>
        /// Key under which CALLAZA_Lang looks up this form's localized titles and messages.
        /// </summary>
        private string callaza_i_sFormName = "CALLAZA_FZPNPSK";
        /// <summary>
        /// Scratch buffer for the last built message. Each error path overwrites it before showing
        /// a message box.
        /// </summary>
        private string callaza_i_sErrMsg = String.Empty;

        //Identifikace formuláře
        //P-Pohledávky, Z-Závazky
        private string _i_sFormMode = "";

        //SQL selekty pro naètení dat do gridu
        private string _i_sSelect = "";
        /// <summary>
        /// Both texts are read in the constructor whatever the mode. The load event copies one of
        /// them into _i_sSelect, so these two keep their placeholders.
        /// </summary>
        private string _i_sSelectPohladavky25a = "";
        private string _i_sSelectZavazky53b = "";

        //Jednotlivé datagridy na datových panelech formuláøe
        private string _i_sGrid;

        /// <summary>
        /// Set once in the load event and used after the refresh to reach the link column.
        /// </summary>
        private Grid _i_sboGrid;
        /// <summary>
        /// Registered on the form under the grid UID and passed by ref into m_RefreshGrid, which
        /// runs the query into it.
        /// </summary>
        private SAPbouiCOM.DataTable _i_sboDataTable;
        /// <summary>
        /// Rebuilt from scratch on every refresh as a typed copy of the SBO table's rows.
        /// </summary>
        private System.Data.DataTable _i_dtDataTable;

        //Popis jednotlivých sloupcù gridové tabulky naplòující datagrid
        private System.Collections.Hashtable _i_htGridMapping;

        //Datová tabulka popisující automatickou úpravu šíøky sloupcù v gridu
        private System.Data.DataRow[] _i_drcGridParam;

        /// <summary>
        /// Source of the mode, the from and to dates and the branch. It stays null unless the
        /// parent has the exact expected type.
        /// </summary>
        private CALLAZA_FVPNPSK callaza_i_clsFVPNPSK;

        /// <summary>
        /// The base constructor runs first and sets CALLAZA_p_ParentObject, which the check below
        /// reads.
        /// </summary>
        public CALLAZA_FZPNPSK(CALLAZA_AddOn callaza_a_clsAddOn,
                           string callaza_a_sFormName,
                           object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            // Must be assigned before the selects are read, because CALLAZA_p_Bussiness reaches
            // the business object through this field.
            callaza_i_clsAddOn = callaza_a_clsAddOn;

            //Globální parametry pøebrané do form pro výpoèet
            if (CALLAZA_p_ParentObject != null)
            {
                // The parent is matched by full type name. With any other parent, or none, the
                // mode stays empty and callaza_i_clsFVPNPSK stays null, so the load event fails
                // inside its silent catch.
                if (CALLAZA_p_ParentObject.GetType().FullName == "CALLAZA.LEGVYKAZY.CALLAZA_FVPNPSK")
                {
                    callaza_i_clsFVPNPSK = (CALLAZA_FVPNPSK)CALLAZA_p_ParentObject;

                    // The mode is copied once here. A later change of the parent's mode has no
                    // effect on this form.
                    _i_sFormMode = callaza_i_clsFVPNPSK.CALLAZA_p_FormMode;
                }
            }

            // Entry 1 of the SQL source is the receivables select and entry 2 the payables select.
            // This matches the P and Z branches of the load event.
            _i_sSelectPohladavky25a = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 1);
            _i_sSelectZavazky53b = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 2);
        }

        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get { return callaza_i_clsAddOn; }
        }

        /// <summary>
        /// Read through CALLAZA_p_AddOn on each access, so it returns the add-on's current business
        /// object.
        /// </summary>
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get { return CALLAZA_p_AddOn.CALLAZA_p_Bussiness; }
        }

        /// <summary>
        /// Any exception in the steps below is swallowed, so a failed load still reaches the base
        /// load event at the end.
        /// </summary>
        protected override void CALLAZA_m_FormLoadEvent()
        {
            try
            {
                // Mode P uses pane 1 and grid CALLAZA_GPOHL, and mode Z uses pane 2 and grid
                // CALLAZA_GZAV. The pane level set here later decides the link type in
                // CALLAZA_m_LoadForm.
                switch (_i_sFormMode)
                {
                    case "P":

                        //Nastavení názvu formuláøe
                        CALLAZA_p_SboForm.Title = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(
                                   callaza_i_clsAddOn.CALLAZA_p_AddOnCode,
                                   callaza_i_sFormName,
                                   "CALLAZA_m_FormLoadEvent_01");

                        //Nastavení 1. panelu formuláøe jako aktivního panelu
                        CALLAZA_p_SboForm.PaneLevel = 1;

                        //Naètení 1. matice formuláøe
                        _i_sGrid = "CALLAZA_GPOHL";
                        //Nastavení 1. matice formuláøe jako oznaèené na formuláøi
                        CALLAZA_p_SboForm.Settings.MatrixUID = _i_sGrid;

                        //Text 1. sql selektu pro 1. matici
                        _i_sSelect = _i_sSelectPohladavky25a;

                        // Marking the grid as the form's matrix and picking its SQL happen
                        // together, so the grid and the select always belong to the same mode.
                        break;
                    case "Z":

                        //Nastavení názvu formuláøe
                        CALLAZA_p_SboForm.Title = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(
                                   callaza_i_clsAddOn.CALLAZA_p_AddOnCode,
                                   callaza_i_sFormName,
                                   "CALLAZA_m_FormLoadEvent_02");

                        //Nastavení 2. panelu formuláøe jako aktivního panelu
                        CALLAZA_p_SboForm.PaneLevel = 2;

                        //Naètení 2. matice formuláøe
                        _i_sGrid = "CALLAZA_GZAV";
                        //Nastavení 2. matice formuláøe jako oznaèené na formuláøi
                        CALLAZA_p_SboForm.Settings.MatrixUID = _i_sGrid;

                        //Text 2. sql selektu pro 2. matici
                        _i_sSelect = _i_sSelectZavazky53b;

                        break;
                }

                //Podmínka pro selektování dat v datovém gridu
                _i_sSelect = _i_sSelect.Replace("callaza_paramDenOd", m_SqlLiteralText(callaza_i_clsFVPNPSK.CALLAZA_p_DatumOd));
                // Each placeholder is a plain text match, so every occurrence is replaced, with
                // quotes doubled by m_SqlLiteralText. A null parent value removes the placeholder,
                // because String.Replace treats a null replacement as empty.
                _i_sSelect = _i_sSelect.Replace("callaza_paramDenDo", m_SqlLiteralText(callaza_i_clsFVPNPSK.CALLAZA_p_DatumDo));
                // Branch example: a branch value A'B enters the SQL as A''B.
                _i_sSelect = _i_sSelect.Replace("callaza_paramPobocka", m_SqlLiteralText(callaza_i_clsFVPNPSK.CALLAZA_p_Pobocka));

                //Nastavení datového gridu
                _i_sboGrid = ((Grid)(CALLAZA_p_SboForm.Items.Item(_i_sGrid).Specific));
                // Registering the data table here, before the refresh, lets m_RefreshGrid execute
                // the query into it and bind it to the grid.
                _i_sboDataTable = CALLAZA_p_SboForm.DataSources.DataTables.Add(_i_sGrid);

                // Runs only after the grid, the data table and the filled-in SQL exist. An
                // exception from it ends up in the empty catch below.
                CALLAZA_m_LoadForm();
            }
            catch
            {
            }

            // Always reached, whether or not the steps above failed.
            base.CALLAZA_m_FormLoadEvent();
        }

        //Zdvojení apostrofù v hodnotì vkládané do textového literálu SQL
        private static string m_SqlLiteralText(string a_sValue)
        {
            // Null comes back unchanged. Otherwise each single quote is doubled, so It's becomes
            // It''s, and the value cannot end the SQL string literal it is placed into.
            return a_sValue == null ? a_sValue : a_sValue.Replace("'", "''");
        }

        //####################################################################################
        //NAÈÍTÁNÍ FORMULÁØE
        private void CALLAZA_m_LoadForm()
        {
            // Records whether Freeze(true) actually ran, so the finally block only unfreezes and
            // redraws a form it froze.
            bool _lFormFreezed = false;

            try
            {
                CALLAZA_p_SboForm.Freeze(true);
                _lFormFreezed = true;

                //Naplnìní datového gridu daty
                m_RefreshGrid(CALLAZA_p_SboForm, _i_sGrid, 1,
                               ref _i_sboDataTable, ref _i_dtDataTable, ref _i_htGridMapping, ref _i_drcGridParam);

                //Nastavení sloupce sql selektu jako hledáèku
                EditTextColumn SqlCol = ((EditTextColumn)(_i_sboGrid.Columns.Item(_i_htGridMapping["S_CALLAZA_DOCE"].ToString())));

                // The link column is looked up by mapping the UID S_CALLAZA_DOCE to its alias,
                // because the grid columns are named by alias. A missing key gives null from the
                // Hashtable, so ToString throws and the rethrow below is reached. Pane 1 gets link
                // type 13 and pane 2 gets 18. Any other pane level leaves the link unchanged.
                switch (CALLAZA_p_SboForm.PaneLevel)
                {
                    case 1:
                        SqlCol.LinkedObjectType = "13";
                        break;
                    case 2:
                        SqlCol.LinkedObjectType = "18";
                        break;
                }

                // Puts the form in OK mode after loading, so filling the grid is not treated as a
                // user edit.
                CALLAZA_m_ModeOk();
            }
            catch (System.Exception ex)
            {
                // Rethrown to the load event, whose catch ends the load quietly.
                throw ex;
            }
            finally
            {
                // Unfreezing is followed by Update so the grid filled while frozen is drawn.
                if (_lFormFreezed == true)
                {
                    CALLAZA_p_SboForm.Freeze(false);
                    CALLAZA_p_SboForm.Update();
                }

                // Runs even after a failure, so a status text left by the load does not stay on
                // screen.
                CALLAZA_p_SboApplication.StatusBar.SetText("",
                                         BoMessageTime.bmt_Short,
                                         BoStatusBarMessageType.smt_None);
            }
        }

        //#########################################################################################
        //NASTAVENÍ DATOVÉHO GRIDU NA FORMULÁØI 
        public System.Collections.Hashtable m_GridSettingBefore(string callaza_a_sXmlFilePath,
                                                                Form callaza_a_sboForm,
                                                                string callaza_a_sGrid,
                                                                int callaza_a_iIndex,
                                                                ref string callaza_a_sSelect,
                                                                ref System.Data.DataRow[] callaza_a_drcGridParam)
        {
            // Reads the form's XML data source and finds the item_grid row with this UID. It then
            // takes that row's mapping row whose uid equals the index, and each gridcolumn child
            // gives a UID and an alias. It returns a UID-to-alias map and rewrites the SQL through
            // the ref parameter. The map is empty when the file cannot be read or nothing matches,
            // and m_RefreshGrid then skips the query.
            System.Collections.Hashtable htGridMapping = new System.Collections.Hashtable();

            System.Data.DataSet DataSet = new System.Data.DataSet();

            try
            {
                DataSet.ReadXml(callaza_a_sXmlFilePath);

                try
                {
                    //Nastavení parametrù pro vykreslení datového gridu
                    bool _lExist = false;

                    // The grid UID is placed inside a DataTable.Select filter string. Only the
                    // first matching row is used below.
                    System.Data.DataRow[] drrItemGrid = (DataSet.Tables["item_grid"]).Select("uid='" + callaza_a_sGrid + "'");
                    System.Data.DataRow[] drrGridMapping = null;
                    System.Data.DataRow[] drrGridColumn = null;

                    if (drrItemGrid.Length > 0)
                    {
                        drrGridMapping = drrItemGrid[0].GetChildRows("item_grid_mapping_grid");

                        if (drrGridMapping.Length > 0)
                        {
                            foreach (System.Data.DataRow r in drrGridMapping)
                            {
                                // The index is compared as text, so index 1 matches a mapping uid
                                // of "1".
                                if (r["uid"].ToString() == callaza_a_iIndex.ToString())
                                {
                                    drrGridColumn = r.GetChildRows("mapping_grid_gridcolumn");

                                    string _sUid;
                                    string _sAlias;

                                    foreach (System.Data.DataRow l in drrGridColumn)
                                    {
                                        _sUid = l["uid"].ToString().Trim();

                                        _sAlias = l["alias"].ToString().Trim();

                                        // Aliases are cut to 20 characters and written back to the
                                        // row, so m_GridSettingAfter looks up the same shortened
                                        // name. For example, a 25-character alias keeps its first
                                        // 20 characters.
                                        if (_sAlias.Length > 20)
                                        {
                                            _sAlias = _sAlias.Substring(0, 20);
                                            l["alias"] = _sAlias;
                                        }

                                        // Each column UID in the SQL becomes a Unicode literal of
                                        // its alias, so UID S_X with alias Doc becomes N'Doc'. The
                                        // replacement is plain text over the whole SQL, column by
                                        // column in XML order.
                                        callaza_a_sSelect = callaza_a_sSelect.Replace(_sUid, "N'" + _sAlias + "'");

                                        // A repeated UID makes Hashtable.Add throw. The inner
                                        // catch then shows its message, and the map keeps the
                                        // columns added so far.
                                        htGridMapping.Add(_sUid, _sAlias);
                                    }

                                    // Only set when a matching mapping is found. Otherwise the
                                    // caller's array keeps whatever it held before.
                                    callaza_a_drcGridParam = drrGridColumn;

                                    _lExist = true;
                                    break;
                                }
                            }
                        }
                    }

                    // No matching grid or index produces a message only. The empty map is still
                    // returned.
                    if (_lExist == false)
                    {
                        callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode,
                                                                              this.callaza_i_sFormName,
                                                                              "m_GridSettingBefore_02");
                        callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", callaza_a_sGrid.ToString());
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                    }
                }
                catch
                {
                    // Any failure while walking the rows reports the same message as a missing
                    // mapping, naming the grid.
                    callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode,
                                                                          this.callaza_i_sFormName,
                                                                          "m_GridSettingBefore_02");
                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", callaza_a_sGrid.ToString());
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                }

            }
            catch
            {
                // Reached when the XML file cannot be read. The message names the file path
                // instead of the grid.
                callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode,
                                                                      this.callaza_i_sFormName,
                                                                      "m_GridSettingBefore_01");
                callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", callaza_a_sXmlFilePath);

                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
            }
            finally
            {
                // Runs after the rows have been read and the mapping has been built, on both
                // success and failure.
                if (DataSet != null)
                {
                    DataSet.Dispose();
                }
            }

            // The map is returned on every path, empty or partial when an error was reported
            // above.
            return htGridMapping;
        }

        public void m_GridSettingAfter(Form callaza_a_sboForm,
                                       string callaza_a_sGrid,
                                       System.Data.DataRow[] callaza_a_drcGridParam)
        {
            try
            {
                // Applies the per-column settings from the rows found by m_GridSettingBefore.
                // Columns are addressed by alias, because the aliases are the column names the
                // query produced. The first failing column ends the loop, and the later columns
                // keep their default settings.
                Grid _sboGrid = ((Grid)(callaza_a_sboForm.Items.Item(callaza_a_sGrid).Specific));

                // If the grid setup failed, callaza_a_drcGridParam can still be null here. Reading
                // Length then throws and is reported through the catch below.
                if (callaza_a_drcGridParam.Length > 0)
                {
                    string _sUid;
                    string _sAlias;
                    string _sColumnType;
                    string _sWidth;
                    string _sEditable;
                    string _sVisible;
                    string _sSortable;
                    string _sRightJustified;
                    string _sAffectsFormMode;
                    string _sForeColor;

                    foreach (System.Data.DataRow r in callaza_a_drcGridParam)
                    {
                        _sUid = r["uid"].ToString();

                        _sAlias = r["alias"].ToString();

                        _sColumnType = r["columntype"].ToString();

                        _sWidth = r["width"].ToString();

                        _sEditable = r["editable"].ToString();

                        _sVisible = r["visible"].ToString();

                        _sSortable = r["sortable"].ToString();

                        _sRightJustified = r["rightjustified"].ToString();

                        _sAffectsFormMode = r["affectsformmode"].ToString();

                        _sForeColor = r["forecolor"].ToString();

                        // Only the three listed type names change the type. Any other value,
                        // including empty, makes the column an edit text column.
                        switch (_sColumnType)
                        {
                            case "gct_CheckBox":
                                _sboGrid.Columns.Item(_sAlias).Type = BoGridColumnType.gct_CheckBox;
                                break;
                            case "gct_ComboBox":
                                _sboGrid.Columns.Item(_sAlias).Type = BoGridColumnType.gct_ComboBox;
                                break;
                            case "gct_Picture":
                                _sboGrid.Columns.Item(_sAlias).Type = BoGridColumnType.gct_Picture;
                                break;
                            default:
                                _sboGrid.Columns.Item(_sAlias).Type = BoGridColumnType.gct_EditText;
                                break;
                        }

                        // Width and fore color are only applied when the XML gives a value. An
                        // empty value keeps the grid's current setting.
                        if (_sWidth != "")
                        {
                            _sboGrid.Columns.Item(_sAlias).Width = CALLAZA_m_ParseInt(_sWidth);
                        }

                        // Each flag is true only for the exact text "1". Empty, "0" or any other
                        // text turns it off.
                        _sboGrid.Columns.Item(_sAlias).Editable = (_sEditable == "1") ? true : false;
                        _sboGrid.Columns.Item(_sAlias).Visible = (_sVisible == "1") ? true : false;
                        _sboGrid.Columns.Item(_sAlias).TitleObject.Sortable = (_sSortable == "1") ? true : false;
                        _sboGrid.Columns.Item(_sAlias).RightJustified = (_sRightJustified == "1") ? true : false;
                        _sboGrid.Columns.Item(_sAlias).AffectsFormMode = (_sAffectsFormMode == "1") ? true : false;

                        if (_sForeColor != "")
                        {
                            _sboGrid.Columns.Item(_sAlias).ForeColor = CALLAZA_m_ParseInt(_sForeColor);
                        }
                    }
                }
            }
            catch
            {
                // One message covers any failing column, naming only the grid.
                callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode,
                                                                      this.callaza_i_sFormName,
                                                                      "m_GridSettingAfter_01");
                callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", callaza_a_sGrid.ToString());

                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
            }
        }

        //Pøíprava dat pro datový grid
        public void m_RefreshGrid(Form a_sboForm,
                                  string a_sGrid,
                                  int a_iIndex, 
                                  ref SAPbouiCOM.DataTable a_sboDataTable,
                                  ref System.Data.DataTable a_dtDataTable,
                                  ref System.Collections.Hashtable a_htGridMapping,
                                  ref System.Data.DataRow[] a_drcGridParam)
        {
            // The form stays frozen until the finally block, and the grid item is also hidden
            // while it is rebuilt.
            a_sboForm.Freeze(true);

            try
            {
                Item _sboItem = a_sboForm.Items.Item(a_sGrid);

                Grid _sboGrid = (Grid)_sboItem.Specific;

                _sboItem.Visible = false;

                // Works on a copy, so _i_sSelect keeps the column UIDs. Only the local text has
                // the alias literals.
                string _SqlSelect = _i_sSelect;

                // The add-on's culture is switched before the grid settings are read and the
                // values below are parsed.
                CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();

                //Nastavení sloupcù
                a_htGridMapping = m_GridSettingBefore(CALLAZA_p_AddOn.CALLAZA_p_FormsDirectoryPath + a_sboForm.TypeEx + CALLAZA_p_AddOn.CALLAZA_p_FormDataSourceExtension,
                                                      a_sboForm, a_sGrid, a_iIndex,
                                                      ref _SqlSelect, ref a_drcGridParam);

                // An empty map skips the query and the copy. The grid keeps its previous contents
                // but is still resized and shown again.
                if (a_htGridMapping.Count > 0)
                {
                    // The query runs into the registered SBO table, which is then bound so the
                    // grid columns exist for m_GridSettingAfter.
                    a_sboDataTable.ExecuteQuery(_SqlSelect);
                    _sboGrid.DataTable = a_sboDataTable;

                    // Called after binding, because the grid columns are only there once the data
                    // table is attached.
                    m_GridSettingAfter(a_sboForm, a_sGrid, a_drcGridParam);

                    //Nový formát pro datovou tabulku
                    a_dtDataTable = new System.Data.DataTable();

                    // Integer columns become Int32, float columns Decimal, date columns DateTime,
                    // and all others String. The names stay those of the SBO columns.
                    for (int i = 0; i < a_sboDataTable.Columns.Count; i++)
                    {
                        SAPbouiCOM.DataColumn _sboDataColumn = a_sboDataTable.Columns.Item(i);

                        switch (_sboDataColumn.Type)
                        {
                            case BoFieldsType.ft_Integer:
                                a_dtDataTable.Columns.Add(_sboDataColumn.Name, typeof(System.Int32));
                                break;
                            case BoFieldsType.ft_Float:
                                a_dtDataTable.Columns.Add(_sboDataColumn.Name, typeof(System.Decimal));
                                break;
                            case BoFieldsType.ft_Date:
                                a_dtDataTable.Columns.Add(_sboDataColumn.Name, typeof(System.DateTime));
                                break;
                            default:
                                a_dtDataTable.Columns.Add(_sboDataColumn.Name, typeof(System.String));
                                break;
                        }
                    }

                    // Each cell is read back as text and parsed with the add-on's parse helpers
                    // according to the column's .NET type.
                    for (int i = 0; i < a_sboDataTable.Rows.Count; i++)
                    {
                        System.Data.DataRow drrData = a_dtDataTable.NewRow();

                        foreach (System.Data.DataColumn _dtcColumn in a_dtDataTable.Columns)
                        {
                            switch (_dtcColumn.DataType.FullName)
                            {
                                case "System.Int32":
                                    drrData[_dtcColumn.ColumnName] = CALLAZA_m_ParseInt(a_sboDataTable.GetValue(_dtcColumn.ColumnName, i).ToString());
                                    break;
                                case "System.Decimal":
                                    drrData[_dtcColumn.ColumnName] = CALLAZA_m_ParseDecimal(a_sboDataTable.GetValue(_dtcColumn.ColumnName, i).ToString());
                                    break;
                                case "System.DateTime":
                                    object _oDateValue = a_sboDataTable.GetValue(_dtcColumn.ColumnName, i);
                                    // A null date is stored as DBNull. Any other value is parsed
                                    // from its text.
                                    if (_oDateValue != null)
                                    {
                                        drrData[_dtcColumn.ColumnName] = CALLAZA_m_ParseDateTime(_oDateValue.ToString());
                                    }
                                    else
                                    {
                                        drrData[_dtcColumn.ColumnName] = DBNull.Value;
                                    }
                                    break;
                                default:
                                    drrData[_dtcColumn.ColumnName] = a_sboDataTable.GetValue(_dtcColumn.ColumnName, i).ToString();
                                    break;
                            }
                        }

                        a_dtDataTable.Rows.Add(drrData);
                    }

                    // Column 0 of both tables is overwritten with the row position, so the third
                    // row gets 2. Whatever the query returned in that column is replaced.
                    for (int i = 0; i < a_sboDataTable.Rows.Count; i++)
                    {
                        a_sboDataTable.SetValue(0, i, i);
                        a_dtDataTable.Rows[i][0] = i;
                    }
                }

                // Resizing and showing the item also run when no query was run.
                _sboGrid.AutoResizeColumns();

                _sboItem.Visible = true;
            }
            catch (System.Exception ex)
            {
                // Any failure here is shown to the user and not passed on, so CALLAZA_m_LoadForm
                // continues to the link column setup.
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
            }
            finally
            {
                // Always unfreezes, even when the item was left hidden by a failure.
                a_sboForm.Freeze(false);
            }
        }
    }
}

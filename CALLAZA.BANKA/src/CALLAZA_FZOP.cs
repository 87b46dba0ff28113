/*
 * Fills a grid on an SAP Business One form from a SQL select, with column settings taken from an
 * XML layout file. The constructor takes the form mode from a CALLAZA_SAPMENU parent and reads
 * select 1 from the form's SQL source file. On load, mode "AD" chooses the grid uid and the
 * select. CALLAZA_m_LoadForm then calls m_RefreshGrid, which gets the uid-to-alias mapping from
 * m_GridSettingBefore, runs the rewritten select, styles the columns in m_GridSettingAfter and
 * copies the rows into a typed System.Data.DataTable. The grid uid, select, data tables, mapping
 * and column rows live in the fields below and pass between these steps.
 */
using System;
using System.Collections;
using System.Data;
using SAPbouiCOM;
using CALLAZA.Base;
using CALLAZA.Base.Form;

namespace CALLAZA.BANKA
{
    public partial class CALLAZA_FZOP: CALLAZA_Form
    {
        // Fields of the form (the state its constructor and event handlers keep).
        private CALLAZA_AddOn callaza_i_clsAddOn;
        private CALLAZA_SAPMENU _clsSAPMENU;
        private System.Data.DataRow[] _drcGridParam;
        private System.Data.DataTable _dtDataTable;
        private Hashtable _htGridMapping;
        private SAPbouiCOM.DataTable _sboDataTable;
        private SAPbouiCOM.Grid _sboGrid;
        private string _sFormMode, _sGrid, _sSelect, _sSelectAktDodavatelia;

        /// <summary>
        /// The form mode comes from the parent only when the parent is a CALLAZA_SAPMENU. With any
        /// other parent, or none, the mode stays empty.
        /// </summary>
        public CALLAZA_FZOP(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            // Set after the base constructor has run; it is the key for every message looked up
            // through CALLAZA_Lang in this class.
            callaza_i_sFormName = "CALLAZA_FZOP";
            callaza_i_sErrMsg = string.Empty;

            _sFormMode = "";
            _sSelect = "";
            _sSelectAktDodavatelia = "";

            // Must be assigned before the select is read below, because CALLAZA_p_Bussiness goes
            // through this field.
            callaza_i_clsAddOn = callaza_a_clsAddOn;

            // The check compares the full type name as a string, so a subclass of CALLAZA_SAPMENU
            // does not match and leaves the mode empty.
            if (base.CALLAZA_p_ParentObject != null && base.CALLAZA_p_ParentObject.GetType().FullName == "CALLAZA.BANKA.CALLAZA_SAPMENU")
            {
                _clsSAPMENU = (CALLAZA_SAPMENU)base.CALLAZA_p_ParentObject;
                _sFormMode = _clsSAPMENU.CALLAZA_p_KodCiselnika;
            }


            // Select number 1 from the SQL source file; it becomes the working select only in mode
            // "AD".
            _sSelectAktDodavatelia = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 1);

        }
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
                return CALLAZA_p_AddOn.CALLAZA_p_Bussiness;
            }
        }
        /// <summary>
        /// _sGrid and _sSelect are set only inside the "AD" branch. The empty catch lets the base
        /// load event run even when any step before it throws.
        /// </summary>
        protected override void CALLAZA_m_FormLoadEvent()
        {
            try
            {
                if (_sFormMode == "AD")
                {
                    base.CALLAZA_p_SboForm.Title = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_FormLoadEvent_01");
                    base.CALLAZA_p_SboForm.PaneLevel = 1;
                    _sGrid = "CALLAZA_G1";
                    // Points the form's settings at the grid, which is named by the same uid.
                    base.CALLAZA_p_SboForm.Settings.MatrixUID = _sGrid;
                    _sSelect = _sSelectAktDodavatelia;
                }
                _sboGrid = (SAPbouiCOM.Grid)base.CALLAZA_p_SboForm.Items.Item(_sGrid).Specific;
                // The form data table gets the grid's uid as its own uid; m_RefreshGrid fills it
                // and binds it to the grid.
                _sboDataTable = base.CALLAZA_p_SboForm.DataSources.DataTables.Add(_sGrid);
                CALLAZA_m_LoadForm();
            }
            catch
            {
            }
            base.CALLAZA_m_FormLoadEvent();
        }

        private void CALLAZA_m_LoadForm()
        {
            // Records whether Freeze(true) succeeded, so the finally block unfreezes and updates
            // the form only in that case.
            bool Freeze = false;
            try
            {
                base.CALLAZA_p_SboForm.Freeze(true);
                Freeze = true;

                // Index 1 selects the mapping_grid entry whose uid is "1" in the layout file. All
                // four ref fields are replaced by the results of this call.
                m_RefreshGrid(base.CALLAZA_p_SboForm, _sGrid, 1, ref _sboDataTable, ref _dtDataTable, ref _htGridMapping, ref _drcGridParam);

                // The link is set only on pane 1. The grid column is found through the mapping, so
                // "S_CALLAZA_CC" must exist as a column uid in the layout file or the lookup
                // throws.
                if (base.CALLAZA_p_SboForm.PaneLevel == 1)
                {
                    ((SAPbouiCOM.EditTextColumn)_sboGrid.Columns.Item(_htGridMapping["S_CALLAZA_CC"].ToString())).LinkedObjectType = "2";
                }

                base.CALLAZA_m_ModeOk();
            }
            catch (System.Exception ex)
            {
                // The exception goes to CALLAZA_m_FormLoadEvent, whose catch swallows it; the
                // finally block below still runs first.
                throw ex;
            }
            finally
            {
                if (Freeze)
                {
                    base.CALLAZA_p_SboForm.Freeze(false);
                    base.CALLAZA_p_SboForm.Update();
                }
                // Clears the status bar whether or not loading succeeded.
                base.CALLAZA_p_SboApplication.StatusBar.SetText("", SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_None);
            }
        }
        /// <summary>
        /// Reads the layout XML and finds the item_grid row whose uid equals the grid. Under it, it
        /// takes the mapping_grid child whose uid equals the index and walks that child's
        /// gridcolumn rows in order. Each uid in the select is replaced by its alias, and the pair
        /// is stored as uid to alias. For example, with uid "S_X" and alias "A", "SELECT S_X FROM
        /// T" becomes "SELECT A FROM T". If nothing matches, an empty table is returned and a
        /// message is shown.
        /// </summary>
        public Hashtable m_GridSettingBefore(string callaza_a_sXmlFilePath, SAPbouiCOM.Form callaza_a_sboForm, string callaza_a_sGrid, int callaza_a_iIndex, ref string callaza_a_sSelect, ref DataRow[] callaza_a_drcGridParam)
        {
            Hashtable m_htGridMapping = new Hashtable();
            DataSet dsXml = new DataSet();
            try
            {
                dsXml.ReadXml(callaza_a_sXmlFilePath);
                try
                {
                    bool vBool = false;
                    // The grid uid is placed inside quotes to build a DataTable.Select filter
                    // expression.
                    DataRow[] vDataRow1 = dsXml.Tables["item_grid"].Select("uid='" + callaza_a_sGrid + "'");
                    DataRow[] vDataRow2 = null;
                    if (vDataRow1.Length > 0)
                    {
                        DataRow[] vDataRow3 = vDataRow1[0].GetChildRows("item_grid_mapping_grid");
                        if (vDataRow3.Length > 0)
                        {
                            foreach (DataRow dr in vDataRow3)
                            {
                                if (dr["uid"].ToString() == callaza_a_iIndex.ToString())
                                {
                                    vDataRow2 = dr.GetChildRows("mapping_grid_gridcolumn");
                                    foreach (DataRow dr1 in vDataRow2)
                                    {
                                        string column_uid_value = dr1["uid"].ToString().Trim();
                                        string column_alias_value = dr1["alias"].ToString().Trim();
                                        // Plain substring replacement: a uid that also occurs
                                        // inside another uid, or anywhere else in the select text,
                                        // is replaced there as well.
                                        callaza_a_sSelect = callaza_a_sSelect.Replace(column_uid_value, column_alias_value);
                                        // A repeated uid makes Hashtable.Add throw. The inner
                                        // catch then shows the grid message, and the mapping and
                                        // select are returned only partly built.
                                        m_htGridMapping.Add(column_uid_value, column_alias_value);
                                    }
                                    // These column rows carry the remaining attributes that
                                    // m_GridSettingAfter applies after the query has run.
                                    callaza_a_drcGridParam = vDataRow2;
                                    vBool = true;
                                    break;
                                }
                            }
                        }
                    }
                    // An empty result from here makes m_RefreshGrid skip the query entirely.
                    if (!vBool)
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "m_GridSettingBefore_02");
                        callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", callaza_a_sGrid.ToString());
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                    }
                }
                catch
                {
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "m_GridSettingBefore_02");
                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", callaza_a_sGrid.ToString());
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                }
            }
            catch
            {
                // Reached when the XML file cannot be read, so this message names the file path
                // instead of the grid.
                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "m_GridSettingBefore_01");
                callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", callaza_a_sXmlFilePath);
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
            }
            finally
            {
                if (dsXml != null)
                {
                    dsXml.Dispose();
                }
            }
            return m_htGridMapping;
        }
        /// <summary>
        /// Applies each column row to the grid column named by its alias, so the select must
        /// already have run with the rewritten aliases. A row whose alias is missing from the
        /// result, or a missing attribute, throws. The catch then shows one message, and later rows
        /// are not applied.
        /// </summary>
        public void m_GridSettingAfter(SAPbouiCOM.Form callaza_a_sboForm, string callaza_a_sGrid, DataRow[] callaza_a_drcGridParam)
        {
            try
            {
                var item = (dynamic)callaza_a_sboForm.Items.Item(callaza_a_sGrid);
                SAPbouiCOM.Grid vGrid = (SAPbouiCOM.Grid)item.Specific;
                DataRow[] vDataRows = callaza_a_drcGridParam;
                // Only called after a mapping was found, so these are the rows stored by
                // m_GridSettingBefore.
                if (vDataRows.Length > 0)
                {
                    string column_uid_value = "";
                    string column_alias_value = "";
                    string column_columntype_value = "";
                    string column_width_value = "";
                    string column_editable_value = "";
                    string column_visible_value = "";
                    string column_sortable_value = "";
                    string column_rightjustified_value = "";
                    string column_affectsformmode_value = "";
                    string column_forecolor_value = "";
                    foreach (DataRow dr1 in vDataRows)
                    {
                        column_uid_value = dr1["uid"].ToString();
                        column_alias_value = dr1["alias"].ToString();
                        column_columntype_value = dr1["columntype"].ToString();
                        column_width_value = dr1["width"].ToString();
                        column_editable_value = dr1["editable"].ToString();
                        column_visible_value = dr1["visible"].ToString();
                        column_sortable_value = dr1["sortable"].ToString();
                        column_rightjustified_value = dr1["rightjustified"].ToString();
                        column_affectsformmode_value = dr1["affectsformmode"].ToString();
                        column_forecolor_value = dr1["forecolor"].ToString();
                        // Any type string other than these three, including an empty one, gives an
                        // edit-text column.
                        switch (column_columntype_value)
                        {
                            case "gct_CheckBox":
                                vGrid.Columns.Item(column_alias_value).Type = SAPbouiCOM.BoGridColumnType.gct_CheckBox;
                                break;
                            case "gct_ComboBox":
                                vGrid.Columns.Item(column_alias_value).Type = SAPbouiCOM.BoGridColumnType.gct_ComboBox;
                                break;
                            case "gct_Picture":
                                vGrid.Columns.Item(column_alias_value).Type = SAPbouiCOM.BoGridColumnType.gct_Picture;
                                break;
                            default:
                                vGrid.Columns.Item(column_alias_value).Type = SAPbouiCOM.BoGridColumnType.gct_EditText;
                                break;
                        }
                        // Width and fore colour are set only when the attribute has text;
                        // otherwise the grid keeps its current value.
                        if (column_width_value != "")
                        {
                            vGrid.Columns.Item(column_alias_value).Width = base.CALLAZA_m_ParseInt(column_width_value);
                        }
                        // Each flag is true only for the exact text "1", so "true", "0" or an
                        // empty value all give false.
                        vGrid.Columns.Item(column_alias_value).Editable = (column_editable_value == "1") ? true : false;
                        vGrid.Columns.Item(column_alias_value).Visible = (column_visible_value == "1") ? true : false;
                        vGrid.Columns.Item(column_alias_value).TitleObject.Sortable = (column_sortable_value == "1") ? true : false;
                        vGrid.Columns.Item(column_alias_value).RightJustified = (column_rightjustified_value == "1") ? true : false;
                        vGrid.Columns.Item(column_alias_value).AffectsFormMode = (column_affectsformmode_value == "1") ? true : false;
                        if (column_forecolor_value != "")
                        {
                            vGrid.Columns.Item(column_alias_value).ForeColor = base.CALLAZA_m_ParseInt(column_forecolor_value);
                        }
                    }
                }
            }
            catch
            {
                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "m_GridSettingAfter_01");
                callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", callaza_a_sGrid.ToString());
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
            }
        }
        /// <summary>
        /// Rebuilds the grid from the layout file named by the form's TypeEx in the forms
        /// directory. It runs the select, styles the columns and mirrors the result into a new
        /// System.Data.DataTable. Errors are shown in a message box and not rethrown, so the caller
        /// goes on to its pane-1 link step.
        /// </summary>
        public void
        m_RefreshGrid(SAPbouiCOM.Form a_sboForm, string a_sGrid, int a_iIndex, ref SAPbouiCOM.DataTable a_sboDataTable, ref System.Data.DataTable a_dtDataTable, ref System.Collections.Hashtable a_htGridMapping, ref DataRow[] a_drcGridParam)
        {
            a_sboForm.Freeze(true);
            try
            {
                SAPbouiCOM.Item item = a_sboForm.Items.Item(a_sGrid);
                SAPbouiCOM.Grid vGrid = (SAPbouiCOM.Grid)item.Specific;
                // The grid is hidden while it is rebuilt and shown again only at the end of the
                // try block, so after an exception it stays hidden.
                item.Visible = false;

                // A local copy keeps _sSelect in its uid form, so each refresh rewrites the
                // original text again.
                string vSelect = _sSelect;

                // Set before the query and the parsing below, which read every value through its
                // string form.
                CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();
                a_htGridMapping = this.m_GridSettingBefore(CALLAZA_p_AddOn.CALLAZA_p_FormsDirectoryPath + a_sboForm.TypeEx + CALLAZA_p_AddOn.CALLAZA_p_FormDataSourceExtension, a_sboForm, a_sGrid, a_iIndex, ref vSelect, ref a_drcGridParam);
                // An empty mapping means no query runs; the grid is only resized and shown again.
                if (a_htGridMapping.Count > 0)
                {
                    a_sboDataTable.ExecuteQuery(vSelect);
                    vGrid.DataTable = a_sboDataTable;
                    this.m_GridSettingAfter(a_sboForm, a_sGrid, a_drcGridParam);

                    // A new table is built on every refresh. Integer columns map to Int32, float
                    // to Decimal, date to DateTime, and all other types to String.
                    a_dtDataTable = new System.Data.DataTable();
                    SAPbouiCOM.DataColumn oCol;
                    for (int i = 0; i < a_sboDataTable.Columns.Count; i++)
                    {
                        oCol = a_sboDataTable.Columns.Item(i);
                        switch (oCol.Type)
                        {
                            case BoFieldsType.ft_Integer:
                                a_dtDataTable.Columns.Add(oCol.Name, typeof(System.Int32));
                                break;
                            case BoFieldsType.ft_Float:
                                a_dtDataTable.Columns.Add(oCol.Name, typeof(System.Decimal));
                                break;
                            case BoFieldsType.ft_Date:
                                a_dtDataTable.Columns.Add(oCol.Name, typeof(System.DateTime));
                                break;
                            default:
                                a_dtDataTable.Columns.Add(oCol.Name, typeof(System.String));
                                break;
                        }
                    }

                    for (int i = 0; i < a_sboDataTable.Rows.Count; i++)
                    {
                        DataRow dtRow = a_dtDataTable.NewRow();
                        foreach (System.Data.DataColumn col in a_dtDataTable.Columns)
                        {
                            switch (col.DataType.FullName)
                            {
                                case "System.Int32":
                                    // Values are read as strings and converted with the base parse
                                    // helpers, so they depend on the culture set above.
                                    dtRow[col.ColumnName] = CALLAZA_m_ParseInt(a_sboDataTable.GetValue(col.ColumnName, i).ToString());
                                    break;
                                case "System.Decimal":
                                    dtRow[col.ColumnName] = CALLAZA_m_ParseDecimal(a_sboDataTable.GetValue(col.ColumnName, i).ToString());
                                    break;
                                case "System.DateTime":
                                    object val = a_sboDataTable.GetValue(col.ColumnName, i);
                                    // A null date is stored as DBNull.Value; other dates go
                                    // through the parse helper.
                                    if (val == null)
                                        dtRow[col.ColumnName] = DBNull.Value;
                                    else
                                        dtRow[col.ColumnName] = base.CALLAZA_m_ParseDateTime(val.ToString());
                                    break;
                                default:
                                    dtRow[col.ColumnName] = a_sboDataTable.GetValue(col.ColumnName, i).ToString();
                                    break;
                            }
                        }
                        a_dtDataTable.Rows.Add(dtRow);
                    }

                    // Overwrites the first column in both tables with the row position. With three
                    // rows, for example, it holds 0, 1 and 2. The first selected column therefore
                    // has to accept an integer, and a date column there would throw.
                    for (int i = 0; i < a_sboDataTable.Rows.Count; i++)
                    {
                        a_sboDataTable.SetValue(0, i, i);
                        a_dtDataTable.Rows[i][0] = i;
                    }
                }
                vGrid.AutoResizeColumns();
                item.Visible = true;
            }
            catch (System.Exception ex)
            {
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
            }
            finally
            {
                // Undoes the Freeze(true) at the start of this method, whether or not the try
                // block completed.
                a_sboForm.Freeze(false);
            }
        }
    }
}

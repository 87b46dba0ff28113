/*
 * Shows a read-only grid of results for a CALLAZA_FDSUVE parent form. On load it reads numbered
 * SQL texts from the form's XML source, choosing the set by whether the template description
 * contains QUAMEZO. It fills their callaza_ placeholders from the parent's template, output type
 * and timestamp, the message language and the add-on's CLC value. The output query chosen by the
 * parent's output type runs into the Nastavenia data table, which is bound to grid CALLAZA_G1. The
 * query strings and the parent reference are shared between loading and closing, and the delete
 * query prepared while loading is executed when the form closes.
 */
using System;
using System.Data;
using CALLAZA.Base;
using CALLAZA.Base.Form;
using SAPbouiCOM;

namespace CALLAZA.LEGVYKAZY
{
    /// <summary>
    /// CALLAZA Trieda Formulára
    /// </summary>
    public partial class CALLAZA_FDSUVE1 : CALLAZA_Form
    {
        /// <summary>
        /// Konštruktor triedy
        /// </summary>
        public CALLAZA_FDSUVE1(CALLAZA_LEGVYKAZY.CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject) :
                          base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            // All query fields start as empty strings, so the Replace calls in CALLAZA_m_NaplnGrid
            // work on a query the chosen branch never loads. For example,
            // callaza_i_sSelectNastavenia2 stays "" for a QUAMEZO template, and "".Replace(...)
            // returns "" instead of throwing on null.
            callaza_i_sErrMsg = string.Empty;


            callaza_i_sSelectNastavenia = "";
            callaza_i_sSelectVJMV = "";
            callaza_i_sSelectNastavenia1 = "";
            callaza_i_sSelectNastavenia2 = "";
            callaza_i_sSelectNastavenia3 = "";
            callaza_i_sSelectDelete = "";
            callaza_i_sSelectNastavenia4 = "";

            // Kept so CALLAZA_p_AddOn, and through it CALLAZA_p_Bussiness, can reach the add-on's
            // database helper.
            callaza_i_clsAddOn = callaza_a_clsAddOn;
            // The cast happens only when the parent's runtime type is exactly CALLAZA_FDSUVE. For
            // any other parent callaza_i_clsFDSUVE is left null, and loading then does nothing.
            if (callaza_a_ParentObject != null &&
                CALLAZA_p_ParentObject.GetType().FullName == "CALLAZA.LEGVYKAZY.CALLAZA_FDSUVE")
            {
                callaza_i_clsFDSUVE = (CALLAZA_LEGVYKAZY.CALLAZA_FDSUVE)CALLAZA_p_ParentObject;
            }
           
           
        }

        /// <summary>
        /// AddOn
        /// </summary>
        public CALLAZA_LEGVYKAZY.CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get
            {
                return callaza_i_clsAddOn;
            }
        }

        /// <summary>
        /// Databázové operácie
        /// </summary>
        public CALLAZA_LEGVYKAZY.CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get
            {
                // Every SQL call in this form goes through the add-on's shared business object
                // returned here.
                return CALLAZA_p_AddOn.CALLAZA_p_Bussiness;
            }
        }


        /// <summary>
        /// FormLoad udalosť
        /// </summary>
        protected override void CALLAZA_m_FormLoadEvent()
        {
            
            // The grid is filled before the base load handler runs, so the base handler sees a
            // form whose queries and grid are already set up.
            CALLAZA_m_LoadForm();
            base.CALLAZA_m_FormLoadEvent();
        }


        /// <summary>
        /// Udalosť pri zatváraní formulára
        /// </summary>
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            
            // Runs the delete query built in CALLAZA_m_NaplnGrid, whose callaza_Znacka placeholder
            // was replaced there with the timestamp. If the grid was never filled (no parent
            // form), callaza_i_sSelectDelete is still the empty string set in the constructor, and
            // that empty string is what gets executed.
            CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(callaza_i_sSelectDelete);
            // The delete statement runs before the base close handling.
            base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        #region Private procedúry

        /// <summary>
        /// Načítanie formulára
        /// </summary>
        private void CALLAZA_m_LoadForm()
        {
            try
            {
                // With no CALLAZA_FDSUVE parent the form stays empty, and none of the queries are
                // loaded.
                if (callaza_i_clsFDSUVE != null)
                {
                    // All six toolbar icons are switched off, because the form only displays data.
                    CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

                    // The template description is shown in CALLAZA_ESAB, and the query choice
                    // below tests that item's value rather than the parent property directly.
                    CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value = callaza_i_clsFDSUVE.CALLAZA_p_TemplateDescription;
                    // The template description chooses the query set. QUAMEZO uses queries 11, 2, 31,
                    // 5, 71 and 6, and the other templates use 1 to 6. Queries 2, 5 and 6 are the
                    // same in both sets.
                    if(CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value.Contains("QUAMEZO"))
                    {
                        callaza_i_sSelectNastavenia = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 11);
                        callaza_i_sSelectVJMV = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 2);
                        callaza_i_sSelectNastavenia1 = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 31);
                        callaza_i_sSelectNastavenia3 = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 5);
                        callaza_i_sSelectNastavenia4 = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 71);
                        callaza_i_sSelectDelete = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 6);
                    }
                    else
                    {
                        callaza_i_sSelectNastavenia = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 1);
                        callaza_i_sSelectVJMV = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 2);
                        callaza_i_sSelectNastavenia1 = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 3);
                        callaza_i_sSelectNastavenia2 = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 4);
                        callaza_i_sSelectNastavenia3 = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 5);
                        callaza_i_sSelectDelete = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 6);
                    }
                    // Freezing the form stops it from redrawing while the grid's data table and
                    // columns are rebuilt, and it is unfrozen once filling ends.
                    CALLAZA_p_SboForm.Freeze(true);
                    // Naplnenie gridu
                    CALLAZA_m_NaplnGrid();
                    
                    CALLAZA_p_SboForm.Freeze(false);
                }
            }
            catch (Exception e)
            {
                // Any failure while loading is rethrown to the caller of the form load event.
                throw e;
            }
        }

        /// <summary>
        /// Naplnenie gridu
        /// </summary>
        private void CALLAZA_m_NaplnGrid()
        {
            Item callaza_z_Item;
            // Starts as null and is filled through the ref argument of CALLAZA_m_GetDataTable with
            // the heading lookup rows.
            DataTable callaza_z_DataTable = null;
            GridColumn callaza_z_Column;

            try
            {
                callaza_z_Item = CALLAZA_p_SboForm.Items.Item("CALLAZA_G1");
                callaza_i_sboGridSK = (Grid)callaza_z_Item.Specific;
                // Placeholders are plain text substitutions into the SQL. An empty output type
                // becomes "0". In that case none of the switch cases below matches, so no output
                // query runs and the grid is bound to an empty Nastavenia table.
                callaza_i_sSelectNastavenia = callaza_i_sSelectNastavenia.Replace("callaza_Sablona", callaza_i_clsFDSUVE.CALLAZA_p_TemplateSuvaha);
                callaza_i_sSelectNastavenia = callaza_i_sSelectNastavenia.Replace("callaza_Vystup", callaza_i_clsFDSUVE.CALLAZA_p_Vystup != "" ? callaza_i_clsFDSUVE.CALLAZA_p_Vystup : "0");
                callaza_i_sSelectNastavenia = callaza_i_sSelectNastavenia.Replace("callaza_Lng", CALLAZA_Lang.CALLAZA_p_MessagesLng);
                callaza_i_sSelectNastavenia = callaza_i_sSelectNastavenia.Replace("callaza_CLC", CALLAZA_p_AddOn.CALLAZA_p_CLCEx);
                // The Nastavenia data table has to exist before the switch below runs ExecuteQuery
                // on it and before it is bound to the grid.
                CALLAZA_p_SboForm.DataSources.DataTables.Add("Nastavenia");
                callaza_i_sSelectNastavenia = callaza_i_sSelectNastavenia.Replace("callaza_Znacka", callaza_i_clsFDSUVE.CALLAZA_p_CasovaZnacka);

                callaza_i_sSelectVJMV = callaza_i_sSelectVJMV.Replace("callaza_Lng", CALLAZA_Lang.CALLAZA_p_MessagesLng);

                // The heading lookup query, localised through callaza_Lng, returns one row per
                // heading. A row with U_CALLAZA_COL "A1" turns every "callaza_A1" in the active
                // output query into that row's U_CALLAZA_OBS text.
                CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectVJMV, ref callaza_z_DataTable, false);
                foreach (DataRow callaza_w_DR in callaza_z_DataTable.Rows)
                {
                    switch (callaza_i_clsFDSUVE.CALLAZA_p_Vystup)
                    {
                        case "1":
                            // Column headings come from the U_CALLAZA_COL and U_CALLAZA_OBS
                            // columns: every "callaza_" + COL token in the output query is
                            // replaced with its OBS text. Only the query for the current output
                            // type gets these replacements.
                            callaza_i_sSelectNastavenia1 = callaza_i_sSelectNastavenia1.Replace("callaza_" + callaza_w_DR["U_CALLAZA_COL"].ToString(), callaza_w_DR["U_CALLAZA_OBS"].ToString());
                            break;
                        case "2":
                            callaza_i_sSelectNastavenia2 = callaza_i_sSelectNastavenia2.Replace("callaza_" + callaza_w_DR["U_CALLAZA_COL"].ToString(), callaza_w_DR["U_CALLAZA_OBS"].ToString());
                            break;
                        case "3":
                            callaza_i_sSelectNastavenia3 = callaza_i_sSelectNastavenia3.Replace("callaza_" + callaza_w_DR["U_CALLAZA_COL"].ToString(), callaza_w_DR["U_CALLAZA_OBS"].ToString());
                            break;
                        case "4":
                            callaza_i_sSelectNastavenia4 = callaza_i_sSelectNastavenia4.Replace("callaza_" + callaza_w_DR["U_CALLAZA_COL"].ToString(), callaza_w_DR["U_CALLAZA_OBS"].ToString());
                            break;
                    }
                }

                // The delete query gets the same timestamp as the output queries, so the statement
                // executed on close refers to the same marker value.
                callaza_i_sSelectDelete = callaza_i_sSelectDelete.Replace("callaza_Znacka", callaza_i_clsFDSUVE.CALLAZA_p_CasovaZnacka);

                    // The timestamp has to go in after the heading replacements above. Output type
                    // "2" uses callaza_i_sSelectNastavenia2, which only the non-QUAMEZO branch loads,
                    // so with an QUAMEZO template it stays empty. Likewise query 4 is loaded only for
                    // QUAMEZO.
                    switch (callaza_i_clsFDSUVE.CALLAZA_p_Vystup)
                    {
                        // In each case the settings query, with template, output, language, CLC
                        // and timestamp already substituted, runs first. Only after it does the
                        // output query fill Nastavenia. An output type outside "1" to "4" runs
                        // neither.
                        case "1":
                            callaza_i_sSelectNastavenia1 = callaza_i_sSelectNastavenia1.Replace("callaza_Znacka", callaza_i_clsFDSUVE.CALLAZA_p_CasovaZnacka);
                            CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectNastavenia);
                            CALLAZA_p_SboForm.DataSources.DataTables.Item("Nastavenia").ExecuteQuery(callaza_i_sSelectNastavenia1);
                            break;
                        case "2":
                            callaza_i_sSelectNastavenia2 = callaza_i_sSelectNastavenia2.Replace("callaza_Znacka", callaza_i_clsFDSUVE.CALLAZA_p_CasovaZnacka);
                            CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectNastavenia);
                            CALLAZA_p_SboForm.DataSources.DataTables.Item("Nastavenia").ExecuteQuery(callaza_i_sSelectNastavenia2);
                            break;
                        case "3":
                            callaza_i_sSelectNastavenia3 = callaza_i_sSelectNastavenia3.Replace("callaza_Znacka", callaza_i_clsFDSUVE.CALLAZA_p_CasovaZnacka);
                            CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectNastavenia);
                            CALLAZA_p_SboForm.DataSources.DataTables.Item("Nastavenia").ExecuteQuery(callaza_i_sSelectNastavenia3);
                            break;
                        case "4":
                            callaza_i_sSelectNastavenia4 = callaza_i_sSelectNastavenia4.Replace("callaza_Znacka", callaza_i_clsFDSUVE.CALLAZA_p_CasovaZnacka);
                            CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectNastavenia);
                            CALLAZA_p_SboForm.DataSources.DataTables.Item("Nastavenia").ExecuteQuery(callaza_i_sSelectNastavenia4);
                            break;
                    }
                // The grid displays whatever the Nastavenia table holds after the switch,
                // including an empty table when no case ran.
                callaza_i_sboGridSK.DataTable = CALLAZA_p_SboForm.DataSources.DataTables.Item("Nastavenia");

                // Any grouped rows in the grid are expanded, so every row is visible without
                // clicking.
                callaza_i_sboGridSK.Rows.ExpandAll();

                // Every column is made read-only. For output types other than "1", the first
                // column also gets LinkedObjectType "1", which needs that column to be an
                // EditTextColumn; otherwise the cast throws and the exception is rethrown.
                callaza_z_Column = null;
                for (int i = 0; i < callaza_i_sboGridSK.Columns.Count; i++)
                {
                    callaza_z_Column = callaza_i_sboGridSK.Columns.Item(i);
                    if (i == 0 && callaza_i_clsFDSUVE.CALLAZA_p_Vystup != "1") { ((EditTextColumn)callaza_z_Column).LinkedObjectType = "1"; }
                    callaza_z_Column.Editable = false;
                }
                
            }
            catch (Exception e)
            {
                // Errors from building or running the queries or binding the grid propagate to
                // CALLAZA_m_LoadForm, which rethrows them again.
                throw e;
            }
        }

        #endregion Private procedúry
    }

}

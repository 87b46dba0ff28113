/*
 * Shows a read-only history grid for the template chosen on a parent CALLAZA_FDVZSE form. On load,
 * when that parent was kept, the form reads numbered SQL entries from its XML source. One set is
 * used for templates whose description contains "QUAMEZO" and another for the rest. Filling the
 * grid substitutes the parent's template, output type, timestamp, message language and CLC value
 * into those queries. It then runs a setup query and loads the query for the current output type
 * into the "Nastavenia" data table shown in the grid. On close, the delete query prepared during
 * load is run before the base close handling.
 */
using CALLAZA.Base;
using System;
using System.Data;
using System.Windows.Forms;
using SapB1i = SAPbouiCOM;

namespace CALLAZA.LEGVYKAZY
{
    /// <summary>
    /// History List
    /// </summary>
    public partial class CALLAZA_FDVZSE1 : Base.Form.CALLAZA_Form
    {
        public CALLAZA_FDVZSE1(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, Object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            // All seven query fields start empty. CALLAZA_m_LoadForm fills them from the XML
            // source only when a parent form was kept. The QUAMEZO branch leaves
            // callaza_i_sSelectNastavenia2 empty, and the other branch leaves
            // callaza_i_sSelectNastavenia4 empty.
            callaza_i_sErrMsg = String.Empty;
            callaza_i_sSelectNastavenia = "";
            callaza_i_sSelectVJMV = "";
            callaza_i_sSelectNastavenia1 = "";
            callaza_i_sSelectNastavenia2 = "";
            callaza_i_sSelectNastavenia3 = "";
            callaza_i_sSelectDelete = "";
            callaza_i_sSelectNastavenia4 = "";

            callaza_i_clsAddOn = callaza_a_clsAddOn;

            // The parent is matched by its full type name, so only a CALLAZA_FDVZSE parent is
            // kept. With any other parent, or none, callaza_i_clsFDVZSE stays null and
            // CALLAZA_m_LoadForm leaves the form empty.
            if (callaza_a_ParentObject != null && CALLAZA_p_ParentObject.GetType().FullName == "CALLAZA.LEGVYKAZY.CALLAZA_FDVZSE")
            {
                callaza_i_clsFDVZSE = (CALLAZA_FDVZSE)CALLAZA_p_ParentObject;
            }
        }

        #region Object definition
        /// <summary>
        /// ADD-ON Class object
        /// </summary>
        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get { return callaza_i_clsAddOn; }
        }

        /// <summary>
        /// Buessiness class
        /// </summary>
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            // Reached through the add-on, so it depends on callaza_i_clsAddOn being set in the
            // constructor.
            get { return CALLAZA_p_AddOn.CALLAZA_p_Bussiness; }
        }
        #endregion

        /// <summary>
        /// This event is for handling Form Load
        /// </summary>
        protected override void CALLAZA_m_FormLoadEvent()
        {
            // The form is filled before the event is passed on to the base class.
            CALLAZA_m_LoadForm();
            base.CALLAZA_m_FormLoadEvent();
        }

        /// <summary>
        /// This event is for handling Form Close
        /// </summary>
        /// <param name="pVal"></param>
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref SapB1i.ItemEvent pVal, out bool BubbleEvent)
        {
            // Runs the delete query when the form closes. Its timestamp placeholder was replaced
            // in CALLAZA_m_NaplnGrid, and the table it returns is not used.
            CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectDelete);

            base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        #region Load Form
        /// <summary>
        /// Load From
        /// </summary>
        private void CALLAZA_m_LoadForm()
        {
            try
            {
                if (callaza_i_clsFDVZSE != null)
                {
                    // All six toolbar switches are turned off while this read-only history is
                    // shown.
                    CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

                    // The description is written to CALLAZA_ESAB and then read back from that item
                    // to choose the query set below.
                    CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value = callaza_i_clsFDVZSE.CALLAZA_p_TemplateDescription;

                    // Templates whose description contains "QUAMEZO" use query entries 11, 31, 5, 71
                    // and 6. All other templates use entries 1, 3, 4, 5 and 6. Entry 2, the
                    // column-name mapping, is the same for both.
                    if (CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value.Contains("QUAMEZO"))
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

                    // Freezing stops the form from redrawing while the data table is added,
                    // queried and bound to the grid.
                    CALLAZA_p_SboForm.Freeze(true);

                    CALLAZA_m_NaplnGrid();

                    CALLAZA_p_SboForm.Freeze(false);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion

        #region Grid
        /// <summary>
        /// Add values to Grid
        /// </summary>
        private void CALLAZA_m_NaplnGrid()
        {
            try
            {
                // The grid item CALLAZA_G1 is kept in a field so it can be bound and its columns
                // set after the query runs.
                callaza_i_sboGridSK = (SapB1i.Grid)CALLAZA_p_SboForm.Items.Item("CALLAZA_G1").Specific;

                // The setup query gets the parent's template, output type, message language, CLC
                // value and timestamp. An empty output type is written as "0", so output "" turns
                // callaza_Vystup into "0", while output "3" turns it into "3".
                callaza_i_sSelectNastavenia = callaza_i_sSelectNastavenia.Replace("callaza_Sablona", callaza_i_clsFDVZSE.CALLAZA_p_TemplateVZS);
                callaza_i_sSelectNastavenia = callaza_i_sSelectNastavenia.Replace("callaza_Vystup", callaza_i_clsFDVZSE.CALLAZA_p_Vystup != "" ? callaza_i_clsFDVZSE.CALLAZA_p_Vystup : "0");
                callaza_i_sSelectNastavenia = callaza_i_sSelectNastavenia.Replace("callaza_Lng", Base.CALLAZA_Lang.CALLAZA_p_MessagesLng);
                callaza_i_sSelectNastavenia = callaza_i_sSelectNastavenia.Replace("callaza_CLC", CALLAZA_p_AddOn.CALLAZA_p_CLCEx);
                // The data table is added under the name "Nastavenia". The later ExecuteQuery and
                // the grid binding both look it up by that name.
                CALLAZA_p_SboForm.DataSources.DataTables.Add("Nastavenia"); //Question + Answer
                callaza_i_sSelectNastavenia = callaza_i_sSelectNastavenia.Replace("callaza_Znacka", callaza_i_clsFDVZSE.CALLAZA_p_CasovaZnacka);

                // Only the language placeholder is replaced in the mapping query before its rows
                // are read.
                callaza_i_sSelectVJMV = callaza_i_sSelectVJMV.Replace("callaza_Lng", Base.CALLAZA_Lang.CALLAZA_p_MessagesLng);
                // Each mapping row replaces the placeholder "callaza_" plus U_CALLAZA_COL with the
                // U_CALLAZA_OBS value. Only the query for the current output type is changed. For
                // example, a row with COL "A" and OBS "x" turns every "callaza_A" into "x". This
                // runs before "callaza_Znacka" is replaced, and an output type outside 1 to 4
                // changes nothing.
                foreach (DataRow row in CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectVJMV).Rows)
                {
                    // Replacements build on each other across rows, so a later row also acts on
                    // any text an earlier row inserted.
                    switch (callaza_i_clsFDVZSE.CALLAZA_p_Vystup)
                    {
                        case "1":
                            callaza_i_sSelectNastavenia1 = callaza_i_sSelectNastavenia1.Replace("callaza_" + row["U_CALLAZA_COL"], row["U_CALLAZA_OBS"].ToString());
                            break;
                        case "2":
                            callaza_i_sSelectNastavenia2 = callaza_i_sSelectNastavenia2.Replace("callaza_" + row["U_CALLAZA_COL"], row["U_CALLAZA_OBS"].ToString());
                            break;
                        case "3":
                            callaza_i_sSelectNastavenia3 = callaza_i_sSelectNastavenia3.Replace("callaza_" + row["U_CALLAZA_COL"], row["U_CALLAZA_OBS"].ToString());
                            break;
                        case "4":
                            callaza_i_sSelectNastavenia4 = callaza_i_sSelectNastavenia4.Replace("callaza_" + row["U_CALLAZA_COL"], row["U_CALLAZA_OBS"].ToString());
                            break;
                    }
                }

                // The delete query gets the parent's timestamp here and is kept for the form-close
                // handler.
                callaza_i_sSelectDelete = callaza_i_sSelectDelete.Replace("callaza_Znacka", callaza_i_clsFDVZSE.CALLAZA_p_CasovaZnacka);

                // For output types 1 to 4, the setup query runs first and its returned table is
                // discarded. Only after that does the chosen query fill "Nastavenia". For any
                // other output type, neither query runs and the grid is bound to the table as it
                // was added.
                switch (callaza_i_clsFDVZSE.CALLAZA_p_Vystup)
                {
                    case "1":
                        callaza_i_sSelectNastavenia1 = callaza_i_sSelectNastavenia1.Replace("callaza_Znacka", callaza_i_clsFDVZSE.CALLAZA_p_CasovaZnacka);
                        CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectNastavenia);
                        CALLAZA_p_SboForm.DataSources.DataTables.Item("Nastavenia").ExecuteQuery(callaza_i_sSelectNastavenia1);
                        break;
                    case "2":
                        callaza_i_sSelectNastavenia2 = callaza_i_sSelectNastavenia2.Replace("callaza_Znacka", callaza_i_clsFDVZSE.CALLAZA_p_CasovaZnacka);
                        CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectNastavenia);
                        CALLAZA_p_SboForm.DataSources.DataTables.Item("Nastavenia").ExecuteQuery(callaza_i_sSelectNastavenia2);
                        break;
                    case "3":
                        callaza_i_sSelectNastavenia3 = callaza_i_sSelectNastavenia3.Replace("callaza_Znacka", callaza_i_clsFDVZSE.CALLAZA_p_CasovaZnacka);
                        CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectNastavenia);
                        CALLAZA_p_SboForm.DataSources.DataTables.Item("Nastavenia").ExecuteQuery(callaza_i_sSelectNastavenia3);
                        break;
                    case "4":
                        callaza_i_sSelectNastavenia4 = callaza_i_sSelectNastavenia4.Replace("callaza_Znacka", callaza_i_clsFDVZSE.CALLAZA_p_CasovaZnacka);
                        CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectNastavenia);
                        CALLAZA_p_SboForm.DataSources.DataTables.Item("Nastavenia").ExecuteQuery(callaza_i_sSelectNastavenia4);
                        break;
                }
                 
                callaza_i_sboGridSK.DataTable = CALLAZA_p_SboForm.DataSources.DataTables.Item("Nastavenia");
                callaza_i_sboGridSK.Rows.ExpandAll();

                SapB1i.GridColumn Column = null;

                // Every column is made read-only, whatever the output type.
                for (int i = 0; i < callaza_i_sboGridSK.Columns.Count; i++)
                {
                    Column = callaza_i_sboGridSK.Columns.Item(i);

                    // For output types other than "1", the first column is cast to an edit-text
                    // column and given linked object type "1". If that column is not an edit-text
                    // column, the cast throws InvalidCastException.
                    if(i == 0 && callaza_i_clsFDVZSE.CALLAZA_p_Vystup != "1")
                    {
                        ((SapB1i.EditTextColumn)Column).LinkedObjectType = "1";
                    }
                    Column.Editable = false;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion
    }
}

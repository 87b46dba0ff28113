/*
 * Shows, in a read-only grid, the settings of the template selected on a parent CALLAZA_FDSUVE
 * form. On form load it copies the parent's template description into CALLAZA_ESAB and uses that
 * text to choose a query from the form's SQL source file. It then fills the query's placeholders
 * from the parent's template and output values, the message language and the add-on's CLC value.
 * The result goes into a form data table that is bound to grid CALLAZA_G1. The query text is kept
 * in a field between the load step and the grid step, so the query must be chosen before the grid
 * is filled.
 */
using CALLAZA.Base;
using CALLAZA.Base.AddOn;
using SAPbouiCOM;
using System;
using CALLAZA.Base.Form;

namespace CALLAZA.LEGVYKAZY
{
    /// <summary>
    /// Read-only window listing the settings of the template chosen in a parent CALLAZA_FDSUVE
    /// form; without such a parent, loading does nothing.
    /// </summary>
    public class CALLAZA_FDSUVE1 : CALLAZA_Form
    {
        CALLAZA_AddOn callaza_i_clsAddOn;
        SAPbouiCOM.Grid callaza_i_sboGridSK = null;
        CALLAZA_FDSUVE callaza_i_clsFDSUVE = null;
        string callaza_i_sErrMsg = string.Empty;
        /// <summary>
        /// Query text chosen in CALLAZA_m_LoadForm and then rewritten in place by
        /// CALLAZA_m_NaplnGrid; it starts empty until a parent template is known.
        /// </summary>
        string callaza_i_sSelectNastavenia = "";

        /// <summary>
        /// Only records the add-on and, when the parent has the expected type, the parent form; no
        /// UI work happens until the load event.
        /// </summary>
        public CALLAZA_FDSUVE1(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
           : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            callaza_i_clsAddOn = callaza_a_clsAddOn;
            if (callaza_a_ParentObject != null)
            {
                string callaza_sTypName = CALLAZA_p_ParentObject.GetType().FullName;
                // The parent is matched by its exact full type name, so a subclass or any other
                // parent type leaves callaza_i_clsFDSUVE null and the grid unfilled.
                if (callaza_sTypName == "CALLAZA.LEGVYKAZY.CALLAZA_FDSUVE")
                {
                    callaza_i_clsFDSUVE = (CALLAZA_FDSUVE)CALLAZA_p_ParentObject;
                }
            }     
        }


        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get { return callaza_i_clsAddOn; }
        }

        /// <summary>
        /// Business layer reached through the add-on; it supplies the query text read from the XML
        /// source.
        /// </summary>
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get { return CALLAZA_p_AddOn.CALLAZA_p_Bussiness; }
        }

        //SAP_FormLoadEvent
        //**************************************************************************************************************************
        protected override void CALLAZA_m_FormLoadEvent()
        {
            // The grid is filled before the base load handler runs.
            CALLAZA_m_LoadForm();
            base.CALLAZA_m_FormLoadEvent();
        }
        //**************************************************************************************************************************

        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
           
            base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
            
        }

        //**************************************************************************************************************************

        private void CALLAZA_m_LoadForm()
        {
            try
            {
                if (callaza_i_clsFDSUVE != null)
                {
                    // All six toolbar flags are passed as false, so this settings view offers none
                    // of those toolbar actions.
                    CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

                  

                    CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = callaza_i_clsFDSUVE.CALLAZA_p_TemplateDescription;

                    // Descriptions containing "QUAMEZO" take query 11 from the SQL source file; every
                    // other template takes query 1.
                    if (CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value.Contains("QUAMEZO"))
                    {
                        callaza_i_sSelectNastavenia = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 11);
                    }
                    else
                    {
                        callaza_i_sSelectNastavenia = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 1);
                    }
              

                    // Freezing the form during the fill avoids repainting the grid while its data
                    // and columns change.
                    CALLAZA_p_SboForm.Freeze(true);

                    CALLAZA_m_NaplnGrid();

                    CALLAZA_p_SboForm.Freeze(false);


                }
            }
            catch (Exception)
            {

                // Exceptions are passed to the caller unchanged.
                throw;
            }
        }
            //**************************************************************************************************************************

            //FILL GRIDS
            //*************************************************************************************************************************
           

        private void CALLAZA_m_NaplnGrid()
        {
            try
            {

                SAPbouiCOM.Item item;

                //inicialize grid
                item = CALLAZA_p_SboForm.Items.Item("CALLAZA_G1");
                // Assumes CALLAZA_G1 is a grid item; any other item type makes this cast throw.
                callaza_i_sboGridSK = (SAPbouiCOM.Grid)item.Specific;

                // Replace swaps every occurrence of each placeholder for literal text, so the
                // values end up inside the SQL exactly as the parent gives them.
                callaza_i_sSelectNastavenia = callaza_i_sSelectNastavenia.Replace("callaza_Sablona", callaza_i_clsFDSUVE.CALLAZA_p_TemplateSuvaha);
                // An empty output value becomes "0"; for example, a parent with CALLAZA_p_Vystup
                // "" yields a query containing 0 where callaza_Vystup stood.
                callaza_i_sSelectNastavenia = callaza_i_sSelectNastavenia.Replace("callaza_Vystup", (callaza_i_clsFDSUVE.CALLAZA_p_Vystup != "") ? callaza_i_clsFDSUVE.CALLAZA_p_Vystup : "0");
                callaza_i_sSelectNastavenia = callaza_i_sSelectNastavenia.Replace("callaza_Lng", CALLAZA_Lang.CALLAZA_p_MessagesLng);
                callaza_i_sSelectNastavenia = callaza_i_sSelectNastavenia.Replace("callaza_CLC", CALLAZA_p_AddOn.CALLAZA_p_CLCEx);

                // The data table is created on the form under the fixed name "Nastavenia", which
                // is also used to run the query and bind the grid.
                CALLAZA_p_SboForm.DataSources.DataTables.Add("Nastavenia");
                CALLAZA_p_SboForm.DataSources.DataTables.Item("Nastavenia").ExecuteQuery(callaza_i_sSelectNastavenia);

                callaza_i_sboGridSK.DataTable = CALLAZA_p_SboForm.DataSources.DataTables.Item("Nastavenia");

                // Expands any grouped rows, so every settings row is visible without the user
                // opening groups.
                callaza_i_sboGridSK.Rows.ExpandAll();
                SAPbouiCOM.GridColumn callaza_Column = null;
                for (int cnt = 0; cnt < callaza_i_sboGridSK.Columns.Count; cnt++)
                {
                    callaza_Column = callaza_i_sboGridSK.Columns.Item(cnt);

                    // Unless the output is "1", the first column becomes a link to object type
                    // "1". This casts the column to an edit-text column, so the query's first
                    // column must be of that kind.
                    if (cnt == 0 && callaza_i_clsFDSUVE.CALLAZA_p_Vystup != "1")
                    {
                        ((EditTextColumn)callaza_Column).LinkedObjectType = "1";
                    }

                    // Every column is made non-editable, which keeps the whole grid read-only.
                    callaza_Column.Editable = false;

                }
            }
            catch (Exception)
            {

                throw;
            }
        }

        //***************************************************************************************************************************


    }


}

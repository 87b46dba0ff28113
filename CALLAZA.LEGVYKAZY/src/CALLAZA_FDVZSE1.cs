using System;
using System.Linq;
using System.Windows.Forms;
using System.Data;
using CALLAZA.Base;

namespace CALLAZA.LEGVYKAZY
{   /// <summary>			        Form: Nastaveni dialogu k zakladnimu soupisu
    /// <para>		                ==============================================</para>
    /// <para>	Create	    12.05.2020	==============================================</para>
    /// <para>	Change	    28.01.2022	</para>
    /// <para>	Release	    9.1.5.1	</para>
    /// <para>		                ==============================================</para>
    /// </summary>
    public class CALLAZA_FDVZSE1 : Base.Form.CALLAZA_Form
    {
        #region CALLAZA_p_AddOn

        /// <summary>			    AddOn
        /// <para>		            ==============================================</para>
        /// </summary>
        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get { return callaza_i_clsAddOn; }
        }
        #endregion
        #region CALLAZA_p_Bussiness

        /// <summary>			    Business
        /// <para>		            ==============================================</para>
        /// </summary>
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get { return CALLAZA_p_AddOn.CALLAZA_p_Bussiness; }
        }
        #endregion
        #region CALLAZA_m_FormLoadEvent

        /// <summary>			    FormLoadEvent
        /// <para>		            ==============================================</para>
        /// </summary>
        protected override void CALLAZA_m_FormLoadEvent()
        {
            // The form content is loaded before the base load handling runs.
            CALLAZA_m_LoadForm();
            base.CALLAZA_m_FormLoadEvent();
        }
        #endregion
        #region CALLAZA_m_FORM_CLOSE_BeforeActionFALSE

        /// <summary>			    FORM_CLOSE before action item event
        /// <para>		            ==============================================</para>
        /// </summary>
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        #endregion
        #region ConstructorDestructor

        /// <summary>				AddOn
        /// <para>			        ==============================================</para>
        /// </summary>
        private CALLAZA_AddOn callaza_i_clsAddOn;
        /// <summary>			    SAP Grid
        /// <para>		            ==============================================</para>
        /// </summary>
        private SAPbouiCOM.Grid callaza_i_sboGridSK;
        /// <summary>				CALLAZA_FDVZSE class
        /// <para>				    ==============================================</para>
        /// </summary>
        private CALLAZA_FDVZSE callaza_i_clsFDVZSE;
        /// <summary>			    Chybove hlaseni
        /// <para>		            ==============================================</para>
        /// </summary>
        private string callaza_i_sErrMsg = string.Empty;
        /// <summary>			    Select database
        /// <para>		            ==============================================</para>
        /// </summary>
        private string callaza_i_sSelectNastavenia = "";

        /// <summary>			    CALLAZA_FDVZSE1
        /// <para>		            ==============================================</para>
        /// </summary>
        public CALLAZA_FDVZSE1(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName,
                          object callaza_a_ParentObject)
            :
            base((Base.AddOn.CALLAZA_AddOn)callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            callaza_i_clsAddOn = callaza_a_clsAddOn;
            if (callaza_a_ParentObject != null)
            {
                string sType = CALLAZA_p_ParentObject.GetType().FullName;
                switch (sType)
                {
                    // The parent is matched by its full type name. A subclass or a renamed type
                    // leaves callaza_i_clsFDVZSE null, and the form then loads nothing.
                    case "CALLAZA.LEGVYKAZY.CALLAZA_FDVZSE":
                        callaza_i_clsFDVZSE = (CALLAZA_FDVZSE)CALLAZA_p_ParentObject;
                        break;
                }
            }
        }
        #endregion ConstructorDestructor
        

        /// <summary>				CALLAZA_m_LoadForm
        /// <para>				    ==============================================</para>
        /// </summary>
        private void CALLAZA_m_LoadForm()
        {
            try
            {
                // The settings are loaded only when the form was opened from a CALLAZA_FDVZSE
                // parent. Otherwise the form stays empty.
                if (callaza_i_clsFDVZSE != null)
                {
                    // All toolbar actions are turned off because this dialog only shows data.
                    CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

                    CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = callaza_i_clsFDVZSE.CALLAZA_p_TemplateDescription;
                    // Templates whose description contains QUAMEZO use query 11 from the form's SQL
                    // source file. All other templates use query 1.
                    if (CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value.Contains("QUAMEZO"))
                    {
                        callaza_i_sSelectNastavenia = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 11);
                    }
                    else
                    {
                        callaza_i_sSelectNastavenia = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 1);
                    }
  
                    // Freezing stops the form redrawing while the grid is filled. If filling
                    // throws, the freeze is not released here.
                    CALLAZA_p_SboForm.Freeze(true);
                    CALLAZA_m_NaplnGrid();
                    CALLAZA_p_SboForm.Freeze(false);
                }
            }
            catch (Exception callaza_l_e)
            {
                // Rethrowing with throw callaza_l_e resets the stack trace to this method.
                throw callaza_l_e;
            }
        }

        /// <summary>				CALLAZA_m_NaplnGrid
        /// <para>				    ==============================================</para>
        /// </summary>
        private void CALLAZA_m_NaplnGrid()
        {
            try
            {
                callaza_i_sboGridSK = (SAPbouiCOM.Grid)CALLAZA_p_SboForm.Items.Item("CALLAZA_G1").Specific;

                // Each placeholder is replaced by plain text substitution into the SQL. Single
                // quotes are doubled so the template code and output values stay inside their
                // string literals. A null template becomes an empty string, so the placeholder is
                // never left in the query.
                callaza_i_sSelectNastavenia = callaza_i_sSelectNastavenia.Replace("callaza_Sablona", (callaza_i_clsFDVZSE.CALLAZA_p_TemplateVZS ?? "").Replace("'", "''"));
                // An empty output value is substituted as 0, which keeps the query valid where the
                // placeholder stands. A null value becomes an empty string after the outer
                // comparison, because null is not equal to "".
                callaza_i_sSelectNastavenia = callaza_i_sSelectNastavenia.Replace("callaza_Vystup", callaza_i_clsFDVZSE.CALLAZA_p_Vystup != "" ? (callaza_i_clsFDVZSE.CALLAZA_p_Vystup ?? "").Replace("'", "''") : "0");
                // The language and locale values are inserted without quote doubling, so they must
                // already be valid where the placeholders stand in the SQL.
                callaza_i_sSelectNastavenia = callaza_i_sSelectNastavenia.Replace("callaza_Lng", CALLAZA.Base.CALLAZA_Lang.CALLAZA_p_MessagesLng);
                callaza_i_sSelectNastavenia = callaza_i_sSelectNastavenia.Replace("callaza_CLC", this.CALLAZA_p_AddOn.CALLAZA_p_CLCEx);

                // The data table named Nastavenia is added on every call. This method therefore
                // runs only once per form instance, since a second add under the same name would
                // conflict.
                CALLAZA_p_SboForm.DataSources.DataTables.Add("Nastavenia");
                CALLAZA_p_SboForm.DataSources.DataTables.Item("Nastavenia").ExecuteQuery(callaza_i_sSelectNastavenia);
                callaza_i_sboGridSK.DataTable = CALLAZA_p_SboForm.DataSources.DataTables.Item("Nastavenia");

                callaza_i_sboGridSK.Rows.ExpandAll();

                SAPbouiCOM.GridColumn callaza_l_sboGridColumn = null;
                for (int index = 0; index < callaza_i_sboGridSK.Columns.Count; index++)
                {
                    callaza_l_sboGridColumn = callaza_i_sboGridSK.Columns.Item(index);

                    // Only the first column gets a link arrow to business partner object type 1,
                    // and only when the output is not 1. For output 1 the first column holds
                    // values that are not business partner codes.
                    if (index == 0 && callaza_i_clsFDVZSE.CALLAZA_p_Vystup != "1")
                    {
                        ((SAPbouiCOM.EditTextColumn)callaza_l_sboGridColumn).LinkedObjectType = "1";
                    }

                    // Every column is set read-only, so the grid only displays the template
                    // settings.
                    callaza_l_sboGridColumn.Editable = false;
                }
            }
            catch (Exception callaza_l_e)
            {
                throw callaza_l_e;
            }
        }
    }
}

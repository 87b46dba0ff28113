using System;
using SAPbouiCOM;
using CALLAZA.Base.Form;

namespace CALLAZA.LEGVYKAZY
{
    /// <summary>
    /// Register of SK VAT payers' bank accounts, as loaded by CALLAZA_m_LoadBankAccounts: the IBAN
    /// list ("I"), the OUD accounts ("O") or the overview of the partners' accounts ("P"). The menu
    /// item that opens it sets the mode in CALLAZA_SAPMENU.CALLAZA_p_KodCiselnika; each mode has its
    /// own pane, grid and SQL text (1, 2, 3 of the form's SQL source file). Read only.
    /// </summary>
    public class CALLAZA_FZOBU : CALLAZA_Form
    {
        private CALLAZA_AddOn callaza_i_clsAddOn;
        private string callaza_i_sFormName = "CALLAZA_FZOBU";
        private string callaza_i_sFormMode = "";

        public CALLAZA_FZOBU(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            callaza_i_clsAddOn = callaza_a_clsAddOn;
            if (CALLAZA_p_ParentObject is CALLAZA_SAPMENU)
            {
                callaza_i_sFormMode = ((CALLAZA_SAPMENU)CALLAZA_p_ParentObject).CALLAZA_p_KodCiselnika;
            }
        }

        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get { return callaza_i_clsAddOn; }
        }

        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get { return CALLAZA_p_AddOn.CALLAZA_p_Bussiness; }
        }

        protected override void CALLAZA_m_FormLoadEvent()
        {
            // Mode I, O, P is pane and SQL text 1, 2, 3; any other mode opens the form empty.
            int callaza_l_iMode = (callaza_i_sFormMode.Length == 1) ? "IOP".IndexOf(callaza_i_sFormMode) + 1 : 0;
            if (callaza_l_iMode > 0)
            {
                string callaza_l_sGrid = new string[] { "CALLAZA_GIBAN", "CALLAZA_GOUD", "CALLAZA_GOCRB" }[callaza_l_iMode - 1];
                CALLAZA_p_SboForm.Freeze(true);
                try
                {
                    CALLAZA_p_SboForm.Title = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_FormLoadEvent_0" + callaza_l_iMode);
                    CALLAZA_p_SboForm.PaneLevel = callaza_l_iMode;
                    CALLAZA_p_SboForm.Settings.MatrixUID = callaza_l_sGrid;
                    SAPbouiCOM.DataTable callaza_l_sboDataTable = CALLAZA_p_SboForm.DataSources.DataTables.Add(callaza_l_sGrid);
                    callaza_l_sboDataTable.ExecuteQuery(CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, callaza_l_iMode));
                    ((Grid)CALLAZA_p_SboForm.Items.Item(callaza_l_sGrid).Specific).DataTable = callaza_l_sboDataTable;
                    CALLAZA_m_ModeOk();
                }
                catch (Exception callaza_l_e)
                {
                    CALLAZA_p_SboApplication.MessageBox(callaza_i_sFormName + ".CALLAZA_m_FormLoadEvent :: " + callaza_l_e.Message, 1, "", "", "");
                }
                finally
                {
                    CALLAZA_p_SboForm.Freeze(false);
                }
            }
            base.CALLAZA_m_FormLoadEvent();
        }
    }
}

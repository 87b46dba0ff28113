/*
 * Shows a help form whose title and CALLAZA_THLP text come from CALLAZA_GlobalVars, and closes it
 * when item 3 is clicked. The load event fills the form before the base load handler runs.
 */
namespace CALLAZA.LEGVYKAZY
{
    public partial class CALLAZA_FDHLP : CALLAZA.Base.Form.CALLAZA_Form
    {
        public CALLAZA_FDHLP(CALLAZA.LEGVYKAZY.CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject) : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            // The form name is fixed here because CALLAZA_m_LoadForm uses it as the key for the
            // localized title text.
            this.callaza_i_sFormName = "CALLAZA_FDHLP";
            this.callaza_i_sErrMsg = string.Empty;
            this.callaza_i_clsAddOn = callaza_a_clsAddOn;
        }

        /// <summary>
        /// p_AddOn
        /// </summary>
        public CALLAZA.LEGVYKAZY.CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get { return this.callaza_i_clsAddOn; }
        }

        /// <summary>
        /// p_Bussiness
        /// </summary>
        public CALLAZA.LEGVYKAZY.CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get { return this.CALLAZA_p_AddOn.CALLAZA_p_Bussiness; }
        }

        /// <summary>
        /// inicializacia formulara
        /// event FormLoad
        /// </summary>
        protected override void CALLAZA_m_FormLoadEvent()
        {
            this.CALLAZA_m_LoadForm();
            base.CALLAZA_m_FormLoadEvent();
        }

        /// <summary>
        /// Before event click
        /// After user action "false"
        /// </summary>
        /// <param name="pVal"></param>
        /// <param name="BubbleEvent"></param>
        protected override void CALLAZA_m_CLICK_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            if (pVal.ItemUID == "3") //zatvorit
            {
                // The form closes in the after-action phase, and the base handler still runs
                // afterwards.
                base.CALLAZA_p_SboForm.Close();
            }

            base.CALLAZA_m_CLICK_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        #region metody triedy

        private void CALLAZA_m_LoadForm()
        {
            try
            {
                base.CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);
                // The title is the localized text for key CALLAZA_m_LoadForm_01 of this form,
                // followed directly by the global help description with no separator added.
                this.callaza_i_sErrMsg = global::CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_LoadForm_01");
                base.CALLAZA_p_SboForm.Title = this.callaza_i_sErrMsg + CALLAZA.LEGVYKAZY.CALLAZA_GlobalVars.callaza_glo_FDHLPDescription;
                // The help text goes into item CALLAZA_THLP through the business layer, not
                // through the form's item collection.
                this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(base.CALLAZA_p_SboForm, "CALLAZA_THLP", CALLAZA.LEGVYKAZY.CALLAZA_GlobalVars.callaza_glo_FDHLPHelp);
            }
            catch (System.Exception callaza_Error)
            {
                throw callaza_Error;
            }
        }

        #endregion
    }
}
